/*
 * Represents one item held in a save: the Item table gives the asset row, the save record
 * overrides it, and the count lives in a shared dictionary owned by the caller. The asset id comes
 * from the record's column 999 when present, and otherwise from the record key. Items with id
 * 10000 are combined insects; their name and level come from two Cricket rows, chosen by columns
 * 2002 and 2003 and ordered by each row's column 2. Book pages are written into record column 33
 * as a ten-part string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class Goods : TaiwuRealWrapper, IGoods, ITaiwu
  {
    #region . Private Fields .

    /// <summary>
    /// Owned by the caller and keyed by asset id; entries are only updated here, never added.
    /// </summary>
    private Dictionary<int, int> ItemsDic;

    #endregion

    #region . Public Propertys .

    public int Level => GetLevel();
    /// <summary>
    /// Read from column 999, falling back to the id the constructor gave (the record key) when it
    /// is absent.
    /// </summary>
    public override int Id => GetInt(999, base.Id);
    public override string Name => GetGoodsName();
    public string Description => GetValue(99);
    public TwItemType2 ItemType
    {
      get
      {
        return new TwItemType2(
          GetInt(4),
          GetInt(5),
          GetInt(98));
      }
    }

    public int RecordKey { get; private set; }
    /// <summary>
    /// Reads 0 when the dictionary is null or lacks the id. The setter only changes an existing
    /// entry, but it raises the change either way.
    /// </summary>
    public int Amount
    {
      get => ItemsDic?.ContainsKey(Id) ?? false ? ItemsDic[Id] : 0;

      set
      {
        if (ItemsDic != null && ItemsDic.ContainsKey(Id))
          ItemsDic[Id] = value;

        Raise();
      }
    }
    /// <summary>
    /// Stored in column 901 of the record, while MaxDurability comes from column 902.
    /// </summary>
    public int Durability
    {
      get { return GetInt(901); }
      set { SetInt(901, value); }
    }
    public int MaxDurability => GetInt(902);
    #endregion

    #region . Goods Methods .

    /// <summary>
    /// 获取物品的名称，注意蛐蛐
    /// </summary>
    public string GetGoodsName()
    {
      // Non-insect items use column 0 as it is.
      if (Id != 10000)
        return this.GetValue(0);
      else
      {
        DataShop first = null, second = null;
        try
        {
          var dt = TaiwuAssets.GetAssets(TaiwuAssets.Names.Cricket);
          //首
          if (dt.ContainsKey(V2002)) first = dt[V2002];

          if (dt.ContainsKey(V2003) && V2003 != 0) second = dt[V2003];

          // With only one row found, its column 0 is the whole name, bar included.
          if (first == null || second == null)
            return (first ?? second)[0];


          // The row with the larger column 2 leads. A leading name containing '|' contributes its
          // part before the bar, and a trailing one its part after the bar. For example, leader
          // "A|B" followed by "C" gives "AC", while "C" leading before "A|B" gives "CB".
          if (first.GetInt(2) > second.GetInt(2))
          {
            if (first[0].Contains("|"))
              return $"{first[0].Split('|')[0]}{second[0].Split('|').Last()}";
            else
              return $"{first[0]}{second[0].Split('|').Last()}";
          }
          else
          {
            if (first[0].Contains("|"))
              return $"{second[0].Split('|')[0]}{first[0].Split('|')[1]}";
            else
              return $"{second[0].Split('|')[0]}{first[0]}";
          }
        }
        catch (Exception ex)
        {
          // Any lookup failure, such as a missing table or row, yields an empty name.
          return "";
        }
      }
    }

    #endregion

    #region . Item Methods .

    public int GetLevel()
    {
      if (Id != 10000)
        return GetInt(8);
      else
      {
        // The pair is looked up once and kept; if nothing was found, it is looked up again on the
        // next call.
        if (First == null)
          InitCricket();

        // For insects, the level is column 1 of the trailing row when there are two rows,
        // otherwise of the only row, and otherwise 0.
        if (Second == null)
          return First?.GetInt(1) ?? 0;
        else
          return Second.GetInt(1);
      }
    }

    #endregion

    #region . Book Methods .

    private DataShop First { get; set; }
    private DataShop Second { get; set; }
    private int V2002 => GetInt(2002);
    private int V2003 => GetInt(2003);

    /// <summary>
    /// Uses the same ordering rule as GetGoodsName: First holds the row with the larger column 2
    /// and Second the other. With only one row found, either one, just First is set, and an
    /// exception leaves both unchanged.
    /// </summary>
    private void InitCricket()
    {
      DataShop first = null, second = null;
      try
      {
        var dt = TaiwuAssets.GetAssets(TaiwuAssets.Names.Cricket);
        //首
        if (dt.ContainsKey(V2002)) first = dt[V2002];
        if (dt.ContainsKey(V2003) && V2003 != 0) second = dt[V2003];

        if (first == null || second == null)
        {
          First = first ?? second;
          return;
        }

        if (first.GetInt(2) > second.GetInt(2))
        {
          First = first;
          Second = second;
        }
        else
        {
          First = second;
          Second = first;
        }
      }
      catch (Exception ex)
      {
      }
    }
    /// <summary>
    /// Exactly ten flags are required and any other length is ignored, while null resets all ten
    /// pages to 1. The string goes straight into the record with no notification.
    /// </summary>
    public void SetBookPages(Int32[] pages)
    {
      if (pages != null && pages.Length != 10) return;

      if (pages == null)
        this.RealData[33] = "1|1|1|1|1|1|1|1|1|1";
      else
        this.RealData[33] = string.Join("|", pages);
    }
    /// <summary>
    /// Missing pages become 0 and present ones 1; e.g. a missing third page gives
    /// 1|1|0|1|1|1|1|1|1|1.
    /// </summary>
    internal void SetBookPages(BookPage[] pages)
    {
      if (pages != null && pages.Length != 10) return;

      if (pages == null)
        this.RealData[33] = "1|1|1|1|1|1|1|1|1|1";
      else
        this.RealData[33] = string.Join("|", pages.Select(x => x.IsMissing ? 0 : 1));
    }

    #endregion

    #region . DebugMethod .

    /// <summary>
    /// Empty when the id is not in the Item table. Otherwise it holds every record entry keyed by
    /// its number, plus C1 to C7 for insects, taken from the row chosen by column 2002 or else from
    /// the second row.
    /// </summary>
    public virtual Dictionary<string, string> DebugInfo
    {
      get
      {
        Dictionary<string, string> hash = new Dictionary<string, string>();
        var assets = TaiwuAssets.GetAssets(TaiwuAssets.Names.Item);
        if (assets == null || !assets.ContainsKey(Id))
          return hash;

        if (this.RealData != null)
        {
          foreach (var item in this.RealData)
          {
            hash.Add($"{item.Key}", item.Value);
          }
        }

        if (Id == 10000)
        {
          DataShop first = null, second = null;
          var dt = TaiwuAssets.GetAssets(TaiwuAssets.Names.Cricket);
          if (dt.ContainsKey(V2002)) first = dt[V2002];

          if (dt.ContainsKey(V2003) && V2003 != 0) second = dt[V2003];
          for (int i = 1; i < 8; i++)
          {
            hash.Add("C" + i, $"{first?.GetInt(i) ?? second?.GetInt(i) ?? 0}");
          }


        }

        return hash;
      }
    }

    /// <summary>
    /// Returns the record dictionary itself, so callers see later edits and can change it.
    /// </summary>
    public Dictionary<int, string> GetSaveInfo()
    {
      return RealData;
    }

    #endregion

    #region . Constructor .

    /// <summary>
    /// Parses column 999 of the record, falling back to the record key when the value is missing or
    /// not numeric.
    /// </summary>
    private static int GetId(int key, Dictionary<int, string> itemReal)
    {
      if (itemReal != null && itemReal.ContainsKey(999))
      {
        if (int.TryParse(itemReal[999], out int result))
          return result;
      }

      return key;
    }

    /// <summary>
    /// 加载物品数据
    /// </summary>
    /// <param name="key">ItemsDic的键</param>
    /// <param name="itemDic">保存物品数量引用的字典</param>
    /// <param name="itemReal">保存物品数据</param>
    public Goods(int key, Dictionary<int, int> itemDic, Dictionary<int, string> itemReal = null)
      : base(TaiwuAssets.Names.Item, GetId(key, itemReal), itemReal)
    {
      RecordKey = key;
      ItemsDic = itemDic;
    }

    #endregion

  }
}
