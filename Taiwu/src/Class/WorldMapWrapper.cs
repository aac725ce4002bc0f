/*
 * Wraps one row of the AllWorldMap asset table by id and exposes the map id kept in column 101.
 */
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class WorldMapWrapper : TaiwuAssetsWrapper
  {
    #region . Public Propertys .

    public int MapId => GetInt(101);

    #endregion

    #region . Constructor .

    public WorldMapWrapper(int id)
      : base(TaiwuAssets.Names.AllWorldMap, id)
    {

    }

    #endregion
  }
}
