/*
 * The catalogues that the model and the views read, built from TaiwuAssets' tables by Load, which
 * runs once after TaiwuAssets.Init: attack types, place types, martial arts and their kinds, the
 * items and item powers that can be added, and the item types found in the Item table with their
 * names. The face sheets are read by the net48 part of this class (GameAssets.Face.cs).
 */
using System.Collections.Generic;
using System.Linq;
using Taiwu.Class;

namespace Taiwu.Assets
{
    public static partial class GameAssets
    {
        public static Dictionary<int, AttackType> AttackType { get; private set; } = new Dictionary<int, AttackType>();
        public static List<PlaceMapWrapper> PlaceWorldMap { get; private set; } = new List<PlaceMapWrapper>();
        public static List<GongFaWrapper> GongFas { get; private set; } = new List<GongFaWrapper>();
        /// <summary>
        /// The BaseSkill rows that some martial art names as its type.
        /// </summary>
        public static List<BaseSkillWrapper> GongFaTypes { get; private set; } = new List<BaseSkillWrapper>();
        public static List<ItemWrapper> Items { get; private set; } = new List<ItemWrapper>();
        public static List<ItemPower> ItemPowers { get; private set; } = new List<ItemPower>();
        public static TwItemTypes TwItemTypes { get; private set; } = new TwItemTypes(new TwItemType2[0]);

        public static void Load()
        {
            AttackType = Ids(TaiwuAssets.Names.AttackTyp).ToDictionary(id => id, id => new AttackType(id));
            PlaceWorldMap = Ids(TaiwuAssets.Names.PalceWorld).Select(id => new PlaceMapWrapper(id)).ToList();
            GongFas = Ids(TaiwuAssets.Names.GongFa).Select(id => new GongFaWrapper(id)).ToList();
            var types = new HashSet<int>(GongFas.Select(x => x.TypeId));
            GongFaTypes = Ids(TaiwuAssets.Names.BaseSkill).Where(types.Contains).Select(id => new BaseSkillWrapper(id)).ToList();
            Items = Ids(TaiwuAssets.Names.Item).Select(id => new ItemWrapper(id)).ToList();
            ItemPowers = Ids(TaiwuAssets.Names.ItemPower).Select(id => new ItemPower(id)).ToList();
            TwItemTypes = new TwItemTypes(Items.Select(x => x.ItemType));
            LoadFaces();
        }

        static partial void LoadFaces();

        private static IEnumerable<int> Ids(string table)
        {
            return TaiwuAssets.GetAssets(table).Keys.OrderBy(x => x);
        }
    }

    /// <summary>
    /// All: each distinct type of the given items, and for each kind (kind, 0, 0) and for each
    /// sub-kind (kind, sub-kind, 0), which stand for all of that level; ordered by kind, sub-kind
    /// and detail, so 0 comes first at each level. TypesData[level][code]: the name of a code at
    /// level 0 to 2; 0 is all, the codes of TwItemType2 have their names, and any other code that All
    /// holds is named by its number.
    /// </summary>
    public class TwItemTypes
    {
        public TwItemType2[] All { get; private set; }
        public Dictionary<int, Dictionary<int, string>> TypesData { get; private set; }

        public TwItemTypes(IEnumerable<TwItemType2> types)
        {
            All = types.SelectMany(x => new[] { x, new TwItemType2(x[0], 0, 0), new TwItemType2(x[0], x[1], 0) })
                .GroupBy(x => (x[0], x[1], x[2])).Select(g => g.First())
                .OrderBy(x => x[0]).ThenBy(x => x[1]).ThenBy(x => x[2]).ToArray();
            TypesData = new Dictionary<int, Dictionary<int, string>>
            {
                { 0, new Dictionary<int, string> { { 0, "全部" }, { TwItemType2.Equipment, "装备" }, { TwItemType2.Book, "书籍" }, { TwItemType2.Cricket, "促织" } } },
                { 1, new Dictionary<int, string> { { 0, "全部" }, { TwItemType2.Weapon, "武器" } } },
                { 2, new Dictionary<int, string> { { 0, "全部" } } },
            };
            foreach (var type in All)
                for (int level = 0; level < 3; level++)
                    if (!TypesData[level].ContainsKey(type[level]))
                        TypesData[level].Add(type[level], type[level].ToString());
        }
    }
}
