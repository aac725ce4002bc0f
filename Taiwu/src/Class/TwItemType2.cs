/*
 * An item's three type codes, as the Item table holds them: column 4 (the kind), column 5 (the
 * sub-kind) and column 98 (the detail), read by level 0 to 2 through the indexer. The codes that
 * the Is* tests look for are named here, and GameAssets.TwItemTypes names them the same way.
 */
namespace Taiwu.Class
{
  public class TwItemType2
  {
    #region . Codes .

    /// <summary>
    /// Column 4: equipment, which alone can carry an item power.
    /// </summary>
    public const int Equipment = 1;
    /// <summary>
    /// Column 4: books, which carry ten pages.
    /// </summary>
    public const int Book = 2;
    /// <summary>
    /// Column 4: crickets.
    /// </summary>
    public const int Cricket = 3;
    /// <summary>
    /// Column 5: weapons, which carry attack types.
    /// </summary>
    public const int Weapon = 11;

    #endregion

    private readonly int[] codes;

    public int this[int level] => codes[level];

    public bool IsBook => codes[0] == Book;
    public bool IsCricket => codes[0] == Cricket;
    public bool IsWeapon => codes[1] == Weapon;
    public bool IsPowerable => codes[0] == Equipment;

    public TwItemType2(int type, int subType, int detail)
    {
      codes = new[] { type, subType, detail };
    }
  }
}
