/*
 * Editable counterpart of the asset wrapper: the asset row supplies defaults, and a save-record
 * dictionary overrides it and receives the writes. With a null record the object is still
 * writable, but writes then go into the dictionary returned for the asset row, or into an empty
 * one when the row is missing.
 */
using System.Collections.Generic;
using Taiwu.Assets;

namespace Taiwu.Class
{
  /// <summary>
  /// 仅供获取/设置值的非实体类
  /// </summary>
  public class TaiwuRealWrapper : DataWrapper
  {
    #region . Static methods .

    private static Dictionary<int, string> Init(string name, int id)
    {
      var assets = TaiwuAssets.GetAssets(name);
      if (assets == null || !assets.ContainsKey(id))
        return null;

      return assets[id];
    }

    #endregion

    #region . Public Propertys .

    /// <summary>
    /// Virtual so that a subclass can take the id from the record instead of from the constructor
    /// argument.
    /// </summary>
    public virtual int Id { get; private set; }
    public virtual string Name => GetValue(0);

    #endregion

    #region . Constructor .

    public TaiwuRealWrapper(string name, int id, Dictionary<int, string> real)
      : base(Init(name, id), true, real)
    {
      Id = id;
    }

    #endregion

    #region . Protected methods .

    /// <summary>
    /// 根据选择器返回数据字典
    /// </summary>
    protected Dictionary<int, int> GetDictionary(System.Func<int, bool> keySelecter)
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

    #endregion

  }
}
