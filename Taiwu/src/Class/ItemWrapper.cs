/*
 * Read-only views of Item and ItemPower asset rows. ItemWrapper adds the three-part item type from
 * columns 4, 5 and 98, the level from column 8, and a debug listing of the row.
 */
using System.Collections.Generic;
using Taiwu.Assets;

namespace Taiwu.Class
{/// <summary>
 /// Assets物品信息
 /// </summary>
  public class ItemWrapper : TaiwuAssetsWrapper
  {
    #region . Public Propertys .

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
    public int Level
    {
      get
      {
        return GetInt(8);
      }
    }

    #endregion

    #region . DebugMethod .

    /// <summary>
    /// Lists every row entry whose text is not "0", keyed by column number; the result is empty
    /// when the id is not in the Item table.
    /// </summary>
    public virtual Dictionary<string, string> DebugInfo
    {
      get
      {
        Dictionary<string, string> hash = new Dictionary<string, string>();
        var assets = TaiwuAssets.GetAssets(TaiwuAssets.Names.Item);
        if (assets == null || !assets.ContainsKey(Id))
          return hash;

        if (this.RawData != null)
        {
          foreach (var item in this.RawData)
          {
            if (item.Value != "0")
              hash.Add($"{item.Key}", item.Value);
          }
        }

        return hash;
      }
    }

    #endregion

    #region . Constructor .

    public ItemWrapper(int id)
      : base(TaiwuAssets.Names.Item, id)
    {

    }

    #endregion
  }

  /// <summary>
  /// Offers only the base class's id, name, description and column access for an ItemPower row.
  /// </summary>
  public class ItemPower : TaiwuAssetsWrapper
  {
    public ItemPower(int id)
      : base(TaiwuAssets.Names.ItemPower, id)
    {

    }
  }
}
