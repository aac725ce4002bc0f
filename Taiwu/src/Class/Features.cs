/*
 * Turns a trait row from the ActorFeature table into display data. Effects collects the numeric
 * columns above 50000 that have nonzero values. FeatureEffect renders those as text lines, using
 * names and units from the BuffAttr table. FeatureStars counts star digits in columns 1 to 3. Each
 * result is computed on first access and kept in a private field, so later changes to the row are
 * not picked up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Taiwu.Assets;

namespace Taiwu.Class
{
  /// <summary>
  /// One star of a trait rating: the group it belongs to and its colour.
  /// </summary>
  public class FeatureStar
  {
    public FeatureStarType Type { get; set; }
    public FeatureStarColor Color { get; set; }
  }

  /// <summary>
  /// 特性
  /// </summary>
  public class ActorFeature : TaiwuAssetsWrapper
  {
    #region . Private Fields .

    private FeatureStar[] _FeatureStars;
    private Dictionary<int, int> _Effects;
    private string _FeatureEffect;

    #endregion

    #region . Public Propertys .

    /// <summary>
    /// Keys are visited in ascending order, and each line shows the BuffAttr name with the key in
    /// parentheses, followed by the value. The value gets a % suffix when BuffAttr column 2 is "%",
    /// e.g. key 50010 with value 5 gives "&lt;name&gt;(50010):    5%". When BuffAttr column 6 holds
    /// another key that also appears in Effects and already has its line, the value is appended to
    /// that line with an explicit sign instead of getting its own line. A key missing from BuffAttr
    /// gets its own line as None(key). Any exception is logged and leaves the text empty, so the
    /// next read tries again.
    /// </summary>
    public string FeatureEffect
    {
      get
      {
        if (string.IsNullOrWhiteSpace(_FeatureEffect))
          try
          {
            Dictionary<int, string> hashDescribes = new Dictionary<int, string>();
            int[] sortKeys = Effects.Keys.OrderBy(x => x).ToArray();
            foreach (int key in sortKeys)
            {
              string name = $"None({key})";
              Dictionary<int, DataShop> assets = TaiwuAssets.GetAssets(TaiwuAssets.Names.BuffAttr);
              if (assets.ContainsKey(key)) name = $"{assets[key][0]}({key})";

              string value;
              if (assets.ContainsKey(key) && assets[key][2] == "%") value = $"{Effects[key]}%";
              else value = $"{Effects[key]}";

              if (!assets.ContainsKey(key) || !assets[key].ContainsKey(6))
              {
                hashDescribes.Add(key, $"{name}:    {value}");
              }
              else
              {
                int linkedKey;
                if (int.TryParse(assets[key][6], out linkedKey))//另有基础属性加成
                {
                  if (Effects.ContainsKey(linkedKey) && hashDescribes.ContainsKey(linkedKey))
                    hashDescribes[linkedKey] += value.StartsWith("-") ? value : $"+{value}";
                  else
                    hashDescribes.Add(key, $"{name}:    {value}");
                }
                else
                  // A column 6 that is no number, such as an empty cell, links nothing.
                  hashDescribes.Add(key, $"{name}:    {value}");
              }
            }

            // The first line always shows the trait id, e.g. "Id:12".
            _FeatureEffect = $"Id:{Id}\n" + string.Join("\n", hashDescribes.Select(x => x.Value));
          }
          catch (System.Exception ex)
          {
            Logger.Write("FeatureEffect", ex);
          }

        return _FeatureEffect;
      }
    }
    /// <summary>
    /// 返回效果字典 {key:BuffAttr.Id, value:effect}
    /// </summary>
    public Dictionary<int, int> Effects
    {
      get
      {
        if (_Effects == null)
        {
          // Only columns above 50000 whose text is not "0" count; non-numeric values are dropped
          // by GetDictionary.
          _Effects = GetDictionary(x => x > 50000, y => y != "0");
        }

        return _Effects;
      }
    }
    public int CategoryId => GetInt(5, 0);
    public int Degree => GetInt(4, 0);
    /// <summary>
    /// Columns 1, 2 and 3 (attack, defend, wisdom) are each scanned for the digits 1, 2 and 3,
    /// which give blue, red and white stars respectively, one star per occurrence. For example, an
    /// attack column of "1|1|2" yields two blue attack stars and one red one. The stars end up
    /// ordered by group, then by colour.
    /// </summary>
    public FeatureStar[] FeatureStars
    {
      get
      {
        if (_FeatureStars == null)
        {
          //攻击的星级
          List<FeatureStar> Stars = new List<FeatureStar>();
          string sAttack = GetValue(1);
          string sDefend = GetValue(2);
          string sWisdom = GetValue(3);

          int count = Regex.Matches(sAttack, "1").Count;

          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Attack, Color = FeatureStarColor.Blue });
          }

          count = Regex.Matches(sAttack, "2").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Attack, Color = FeatureStarColor.Red });
          }

          count = Regex.Matches(sAttack, "3").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Attack, Color = FeatureStarColor.White });
          }


          //防御的星级
          count = Regex.Matches(sDefend, "1").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Defend, Color = FeatureStarColor.Blue });
          }

          count = Regex.Matches(sDefend, "2").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Defend, Color = FeatureStarColor.Red });
          }

          count = Regex.Matches(sDefend, "3").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Defend, Color = FeatureStarColor.White });
          }


          //提升的星级
          count = Regex.Matches(sWisdom, "1").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Wisdom, Color = FeatureStarColor.Blue });
          }

          count = Regex.Matches(sWisdom, "2").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Wisdom, Color = FeatureStarColor.Red });
          }

          count = Regex.Matches(sWisdom, "3").Count;
          for (int i = 0; i < count; i++)
          {
            Stars.Add(new FeatureStar { Type = FeatureStarType.Wisdom, Color = FeatureStarColor.White });
          }

          _FeatureStars = Stars.ToArray();
        }

        return _FeatureStars;
      }
    }

    #endregion

    #region . Constructor .

    public ActorFeature(int id)
      : base(TaiwuAssets.Names.ActorFeature, id)
    {

    }

    #endregion
  }
}
