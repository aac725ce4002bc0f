/*
 * One row of a game table: the row's cells keyed by column number, as TaiwuAssets reads them.
 * GetInt reads a cell as a number, giving 0 for a missing cell or one that is not a number.
 */
using System.Collections.Generic;

namespace Taiwu.Assets
{
    public class DataShop : Dictionary<int, string>
    {
        public int GetInt(int key)
        {
            if (TryGetValue(key, out var value) && int.TryParse(value, out int result))
                return result;
            return 0;
        }
    }
}
