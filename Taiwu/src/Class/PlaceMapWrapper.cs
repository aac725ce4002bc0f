/*
 * Read-only wrapper around one row of the PalceWorld asset table, loaded by id.
 */
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class PlaceMapWrapper : TaiwuAssetsWrapper
  {
    /// <summary>
    /// 从数据包加载
    /// </summary>
    public PlaceMapWrapper(int id)
      : base(TaiwuAssets.Names.PalceWorld, id)
    { }
  }
}
