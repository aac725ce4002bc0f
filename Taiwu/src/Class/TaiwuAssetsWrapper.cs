/*
 * Gives a read-only view of one row of a named game asset table, selected by id. When the table or
 * the id is missing, the row is empty, so Name, Description and the indexer return null and GetInt
 * returns its default. Subclasses pull numeric columns out of the row with GetDictionary.
 */
using System;
using System.Collections.Generic;
using Taiwu.Assets;

namespace Taiwu.Class
{
  /// <summary>
  /// 仅供获取值的非实体类
  /// </summary>
  public class TaiwuAssetsWrapper : DataWrapper
  {
    #region . Static methods .

    /// <summary>
    /// Returns null for a missing table or id; the base constructor turns that into an empty
    /// dictionary.
    /// </summary>
    private static Dictionary<int, string> Init(string name, int id)
    {
      var assets = TaiwuAssets.GetAssets(name);
      if (assets == null || !assets.ContainsKey(id))
        return null;

      return assets[id];
    }

    #endregion

    #region . Public Propertys .

    public string this[int id] => GetValue(id);
    public int Id { get; private set; }
    public virtual string Name => GetValue(0);
    public virtual string Description => GetValue(99);

    #endregion

    #region . Constructor .

    /// <summary>
    /// Passes false for writable, so SetInt and SetValue always throw on these objects.
    /// </summary>
    public TaiwuAssetsWrapper(string name, int id)
      : base(Init(name, id), false)
    {
      Id = id;
    }

    #endregion

    #region . Protected methods .

    /// <summary>
    /// 根据选择器返回数据字典
    /// </summary>
    protected Dictionary<int, int> GetDictionary(Func<int, bool> keySelecter)
    {
      var source = RawData;
      if (source == null)
        return null;

      var dictionary = new Dictionary<int, int>();
      foreach (var pair in source)
      {
        if (keySelecter(pair.Key))
        {
          int result = 0;
          if (int.TryParse(pair.Value, out result))
            dictionary.Add(pair.Key, result);
        }
      }

      return dictionary;
    }
    /// <summary>
    /// A null selector accepts every entry. Entries whose value is not an int are always skipped,
    /// so the result can be empty even when entries matched.
    /// </summary>
    protected Dictionary<int, int> GetDictionary(Func<int, bool> keySelecter, Func<string, bool> valueSelecter)
    {
      var source = RawData;
      if (source == null)
        return null;

      var dictionary = new Dictionary<int, int>();
      foreach (var pair in source)
      {
        //key不匹配则跳过
        if (keySelecter != null && !keySelecter(pair.Key))
          continue;

        //value不匹配则跳过
        if (valueSelecter != null && !valueSelecter(pair.Value))
          continue;        

        //产生结果
        int result = 0;
        if(int.TryParse(pair.Value, out result))
          dictionary.Add(pair.Key, result);
      }

      return dictionary;
    }

    #endregion
  }
}
