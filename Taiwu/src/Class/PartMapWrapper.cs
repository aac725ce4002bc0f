/*
 * Combines a PartWorldMap asset row with a ten-slot int array from the save; slots 0, 2 and 3 are
 * edited through change-notifying properties.
 */
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class PartMapWrapper : TaiwuAssetsWrapper
  {
    #region . Public Propertys . JsonProperty .

    public int MapId => GetInt(95);
    public int SideLength => GetInt(98);
    public bool Reachable
    {
      get { return InfoArray[0] > 0; }
      // Stored as 1 or 0, and any positive slot value reads back as reachable.
      set { SetProperty(ref InfoArray[0], (value?1:0)); }
    }
    public int Threatened
    {
      get { return InfoArray[2]; }
      set { SetProperty(ref InfoArray[2], value); }
    }
    public int Gratitude
    {
      get { return InfoArray[3]; }
      set { SetProperty(ref InfoArray[3], value); }
    }
    /// <summary>
    /// Shared with the caller when a ten-element array was given, so edits land in that array. Any
    /// other length, or null, gets a fresh zeroed array instead.
    /// </summary>
    public int[] InfoArray { get; private set; }
    #endregion

    #region . Constructor .

    public PartMapWrapper(int id, int[] real)
      : base(TaiwuAssets.Names.PartWorldMap, id)
    {
      if (real != null && real.Length == 10)
        InfoArray = real;
      else
        InfoArray = new int[10];
    }

    #endregion
  }
}
