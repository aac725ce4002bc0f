/*
 * Models one map place for editing. PlaceInfo reads the place's record with a type id and a name,
 * while PlaceResource and PlaceState wrap int arrays from the save. PlaceMap groups all three
 * under a Location and raises change notification when any of them is replaced.
 */
using System.Collections.Generic;
using System.Linq;

namespace Taiwu.Class
{
  #region .  Place  .

  /// <summary>
  /// 地点资源
  /// </summary>
  public class PlaceResource
  {
    private int[] RealResource { get; set; }
    /// <summary>
    /// Ids past the end of the array read as 0 and writes to them are ignored; a null array behaves
    /// the same way.
    /// </summary>
    public int this[int id]
    {
      get
      {
        if (RealResource != null && RealResource.Length > id)
          return RealResource[id];
        else
          return 0;
      }
      set
      {
        if (RealResource != null && RealResource.Length > id)
          RealResource[id] = value;

      }
    }

    public PlaceResource(int[] real)
    {
      RealResource = real;
    }
  }

  /// <summary>
  /// 地图信息
  /// </summary>
  public class PlaceInfo : DataWrapper
  {
    #region . Public Propertys .

    public string Name => GetValue(98);
    public int PlaceTypeId => GetInt(999);
    /// <summary>
    /// Buckets PlaceTypeId by magnitude: 0 gives 0, other values below 100 give 1, 100–999 give 2,
    /// 1000–9999 give 3, and anything larger gives 4; e.g. 150 gives 2.
    /// </summary>
    public int PlaceTypeType
    {
      get
      {
        if (PlaceTypeId == 0)
          return 0;
        else if (PlaceTypeId < 100)
          return 1;
        else if (PlaceTypeId < 1000)
          return 2;
        else if (PlaceTypeId < 10000)
          return 3;
        else
          return 4;
      }
    }

    public int this[int id]
    {
      get => GetInt(id);
      // Only keys 1 to 6 are written, and other keys are silently ignored. The change is raised
      // under "Item", the default name of a C# indexer, so bindings to the indexer refresh.
      set
      {
        if (id > 0 && id < 7)
          SetInt(id, value, "Item");
      }
    }

    /// <summary>
    /// False only for type ids from 20000 to 30000 inclusive.
    /// </summary>
    public bool HasResource => PlaceTypeId < 20000 || PlaceTypeId > 30000;

    /// <summary>
    /// Lists real-record entries with keys above 8, highest key first, one key:value pair per line;
    /// the result is empty when no real data was given.
    /// </summary>
    public string DebugInfo
    {
      get
      {
        return string.Join("\n", this.RealData.Where(x => x.Key > 8).OrderByDescending(x => x.Key)
            .Select(x => $"{x.Key}:{x.Value}"));
      }
    }
    /// <summary>
    /// Looks the type id up in the loaded place table, giving null if the table is null or no entry
    /// matches.
    /// </summary>
    public string PlaceTypeName
    {
      get
      {
        var types = Assets.GameAssets.PlaceWorldMap;
        return types?.FirstOrDefault(x => x.Id == PlaceTypeId)?.Name;
      }
    }
    #endregion

    #region . Constructor .

    /// <summary>
    /// 数据包加载
    /// </summary>
    public PlaceInfo(Dictionary<int, string> raw, bool writable = false, Dictionary<int, string> real = null)
      : base(raw, writable, real)
    {
    }

    #endregion
  }

  /// <summary>
  /// 地点的状态信息(潜在威胁、恩情等)
  /// </summary>
  public class PlaceState
  {
    private int[] RealState { get; set; }
    public PlaceState(int[] real)
    {
      RealState = real;
    }
  }

  public class PlaceMap : BindableBase
  {
    #region . Private Fields .

    private PlaceInfo _PlaceInfo;
    private PlaceResource _PlaceResource;
    private PlaceState _PlaceState;

    #endregion

    #region . Public Propertys . JsonProperty .

    public Location Location { get; private set; }
    public PlaceInfo PlaceInfo
    {
      get { return _PlaceInfo; }
      set { SetProperty(ref _PlaceInfo, value); }
    }
    public PlaceResource PlaceResource
    {
      get { return _PlaceResource; }
      set { SetProperty(ref _PlaceResource, value); }
    }
    public PlaceState PlaceState
    {
      get { return _PlaceState; }
      set { SetProperty(ref _PlaceState, value); }
    }
    #endregion

    #region . Constructor .

    public PlaceMap(Location location)
    {
      this.Location = location;
    }

    #endregion
  }

  #endregion
}
