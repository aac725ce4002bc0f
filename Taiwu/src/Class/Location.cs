/*
 * A place on the world map: the part (region) and the place inside it. Two locations are equal
 * when both ids are, and == and != compare them so.
 */
namespace Taiwu.Class
{
  public class Location : System.IEquatable<Location>
  {
    public int PartId { get; set; }
    public int PlaceId { get; set; }

    public bool Equals(Location other)
    {
      return !(other is null) && other.PartId == PartId && other.PlaceId == PlaceId;
    }
    public override bool Equals(object obj)
    {
      return Equals(obj as Location);
    }
    public override int GetHashCode()
    {
      return PartId * 397 ^ PlaceId;
    }

    public static bool operator ==(Location a, Location b)
    {
      return a is null ? b is null : a.Equals(b);
    }
    public static bool operator !=(Location a, Location b)
    {
      return !(a == b);
    }
  }
}
