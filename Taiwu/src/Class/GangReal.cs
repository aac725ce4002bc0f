/*
 * Editable faction record built on a PresetGang asset row, identified and compared by Id alone.
 * Its Location is built once from columns 3 and 4 at construction, so later writes to those
 * columns do not move it.
 */
using System.Collections.Generic;
using Taiwu.Assets;

namespace Taiwu.Class
{
  /// <summary>
  /// 可写的势力类
  /// </summary>
  public class GangReal : TaiwuRealWrapper, System.IEquatable<GangReal>
  {
    public int PartId => GetInt(3);
    public int PlaceId => GetInt(4);
    public Location Location { get; private set; }

    /// <summary>
    /// PresetGang.csv -> 999
    /// </summary>
    public int TypeId => GetInt(999, Id);

    public GangReal(int id, Dictionary<int, string> real = null)
      : base(TaiwuAssets.Names.PresetGang, id, real)
    {
      Location = new Location
      {
        PartId = GetInt(3),
        PlaceId = GetInt(4)
      };

    }

    public override bool Equals(object obj)
    {
      return Equals(obj as GangReal);
    }
    /// <summary>
    /// Two instances with the same Id are equal even if their records differ, which matches
    /// GetHashCode.
    /// </summary>
    public bool Equals(GangReal other)
    {
      return other != null && other.Id == Id;
    }
    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }
  }
}
