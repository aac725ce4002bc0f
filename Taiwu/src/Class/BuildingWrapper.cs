/*
 * Describes buildings from the HomePlace table. BuildingWrapper classifies the id and reads the
 * static columns. Building adds a level stored in a save int array, an assigned worker and an
 * expansion flag, each of which raises change notification.
 */
using System;
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class BuildingWrapper : TaiwuAssetsWrapper
  {
    #region .  Propertys  .

    public int Category { get; set; }
    public bool NeedWorker => GetInt(3) == 1;
    /// <summary>
    /// Uses a wider range (1–999) than the resource case of BuildingType (1–110).
    /// </summary>
    public bool IsResource => Id > 0 && Id < 1000;

    #endregion

    #region .  Constructor  .

    public BuildingWrapper(int id)
      : base(TaiwuAssets.Names.HomePlace, id)
    {

    }

    #endregion

    #region . Read Only .
    public string Usage => this[100];
    /// <summary>
    /// Chosen by id range, e.g. 50 gives 0, 15000 gives 1, 1005 gives 2, 2350 gives
    /// (2350-2000)/100+3 = 6, and 1500 gives -1. The checks run in this order, so ids 2001 to 2099
    /// give 3.
    /// </summary>
    public int BuildingType
    {
      get
      {
        if (Id <= 110 && Id > 0)//资源建筑
          return 0;
        else if (Id > 10000 && Id < 20000)//场所建筑
          return 1;
        else if (Id >= 1002 && Id <= 1007)//藏经指令
          return 2;
        else if (Id > 2000)//技艺建筑
          return (Id - 2000) / 100 + 3;
        else
          return -1;
      }
    }
    #endregion
  }

  public class Building : BuildingWrapper
  {
    #region . Private fields .

    private Actor _Worker;
    private bool _IsExpending;

    #endregion

    #region .  Propertys  .

    /// <summary>
    /// Building.csv 的 Index:1
    /// </summary>
    private int[] RealData { get; set; }
    public int Level
    {
      get { return RealData[1]; }
      set { SetProperty(ref RealData[1], value); }
    }

    public Actor Worker
    {
      get { return _Worker; }
      set { SetProperty(ref _Worker, value); }
    }
    public int WorkerType => GetInt(33);
    /// <summary>
    /// 是否正在扩建
    /// </summary>
    public bool IsExpending
    {
      get { return _IsExpending; }
      set { SetProperty(ref _IsExpending, value); }
    }
    #endregion

    #region .  Constructor  .

    public Building(int id, int[] real)
      : base(id)
    {
      // A null or shorter array is replaced by a zeroed two-slot array, so Level reads 0 and edits
      // are not shared with the caller.
      if (real == null || real.Length < 2)
        RealData = new int[2];
      else
        RealData = real;
    }

    #endregion
  }
}
