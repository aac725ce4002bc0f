/*
 * Holds one record as an int-keyed string dictionary and lets properties read and write it as
 * strings or ints, raising PropertyChanged so WPF bindings refresh. Reads check the optional real
 * (save) dictionary first and then the raw (asset) one. When a real dictionary was given, writes
 * change only that dictionary; otherwise they change the raw one. Writes throw unless the object
 * was built writable. A separate string-keyed object cache lets subclasses keep computed values.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Taiwu.Class
{
  public class DataWrapper : System.ComponentModel.INotifyPropertyChanged
  {
    #region .  Propertys  .

    /// <summary>
    /// Never null after construction, because a null argument is replaced by an empty dictionary
    /// and lookups then just miss.
    /// </summary>
    protected Dictionary<int, string> RawData { get; set; }
    /// <summary>
    /// True only when a real dictionary was passed in; it decides which dictionary reads consult
    /// first and which one writes change.
    /// </summary>
    protected bool UseRealData { get; set; }
    protected bool IsWritable { get; set; }

    /// <summary>
    /// Starts as an empty dictionary, so subclasses that read it directly get no entries rather
    /// than a null reference when no real data was given.
    /// </summary>
    protected Dictionary<int, string> RealData { get; set; } = new Dictionary<int, string>();
    /// <summary>
    /// Holds the ints written through SetInt and is checked before either dictionary, so a written
    /// value comes back without being parsed again. SetValue drops the key's entry.
    /// </summary>
    private Dictionary<int, int> IntCache { get; set; } = new Dictionary<int, int>();
    private Dictionary<string, object> DataCache { get; set; } = new Dictionary<string, object>();

    #endregion

    #region .  Constructor  .

    public DataWrapper(Dictionary<int, string> raw, bool writable = false, Dictionary<int, string> real = null)
    {
      if (raw != null)
        RawData = raw;
      else
        RawData = new Dictionary<int, string>();
      IsWritable = writable;

      if (real != null)
      {
        UseRealData = true;
        RealData = real;
      }
    }

    #endregion

    #region .  Methods  .

    public int GetInt(int key, int defvalue = 0)
    {
      if (IntCache.ContainsKey(key))
        return IntCache[key];
      else
      {
        //查找 RealData
        if(UseRealData && RealData.ContainsKey(key))
        {
          var value = RealData[key];
          // A real entry that does not parse as an int falls through to the raw entry instead of
          // returning the default; e.g. real "abc" with raw "7" gives 7.
          if(int.TryParse(value, out int result))
            return result;
        }

        //查找 RawData
        if (RawData.ContainsKey(key))
        {
          var value = RawData[key];
          if (int.TryParse(value, out int result))
            return result;
        }

        //返回默认值
        return defvalue;
      }
    }
    /// <summary>
    /// The value is stored as its decimal string so that GetValue sees the same data, and the
    /// change is raised under the calling property's name through CallerMemberName.
    /// </summary>
    public void SetInt(int key, int value, [CallerMemberName]string propertyName = null)
    {
      if (!IsWritable)
        throw new System.IO.IOException("此对象不可写");

      var sValue = value.ToString();

      //更新 RealData
      if (UseRealData)
      {
        if (RealData.ContainsKey(key))
          RealData[key] = sValue;
        else
          RealData.Add(key, sValue);
      }
      else
      {
        //更新 RawData
        if (RawData.ContainsKey(key))
          RawData[key] = sValue;
        else
          RawData.Add(key, sValue);
      }

      //更新 IntCache
      if (IntCache.ContainsKey(key))
        IntCache[key] = value;
      else
        IntCache.Add(key, value);

      //通知属性值改变
      Raise(propertyName);
    }
    /// <summary>
    /// Unlike GetInt, this returns the real string even when it is empty or not numeric; the raw
    /// row is used only when the key is missing from the real data.
    /// </summary>
    public string GetValue(int key, string defvalue = null)
    {
      if (UseRealData && RealData.ContainsKey(key))
        return RealData[key];
      else if (RawData.ContainsKey(key))
        return RawData[key];
      else
        return defvalue;
    }
    public void SetValue(int key, string value, [CallerMemberName]string propertyName = null)
    {
      if (!IsWritable)
        throw new System.IO.IOException("此对象不可写");

      if (UseRealData)
      {
        if (RealData.ContainsKey(key))
          RealData[key] = value;
        else
          RealData.Add(key, value);
      }
      else
      {
        if (RawData.ContainsKey(key))
          RawData[key] = value;
        else
          RawData.Add(key, value);
      }
      IntCache.Remove(key);

      Raise(propertyName);
    }
    public bool HasCache(string key)
    {
      return DataCache.ContainsKey(key);
    }
    public object GetCache(string key)
    {
      if (DataCache.ContainsKey(key))
        return DataCache[key];
      else
        return null;
    }
    public void SetCache(string key, object value)
    {
      if (DataCache.ContainsKey(key))
        DataCache[key] = value;
      else
        DataCache.Add(key, value);
    }

    #endregion

    #region .  PropertyChanged  .

    /// <summary>
    /// Returns true only when the value changed and the event was raised; with no property name,
    /// nothing is stored at all.
    /// </summary>
    protected virtual bool SetProperty<T>(ref T storage, T value,
        [CallerMemberName]string propertyName = null)
    {
      if (string.IsNullOrEmpty(propertyName))
        return false;

      if (Equals(storage, value))
        return false;

      try
      {
        storage = value;
        Raise(propertyName);

        return true;
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Blank names are ignored, and nothing happens when no handler is attached.
    /// </summary>
    protected void Raise([CallerMemberName] string propertyName = null)
    {
      if (!string.IsNullOrWhiteSpace(propertyName))
        this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
