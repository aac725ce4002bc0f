/*
 * Turns the game's packed data into in-memory tables, keyed first by table name, then by row id,
 * then by column id. Init drives the whole load. DumpAssets extracts the text assets into a local
 * Assets folder and reads every file whose name ends in _Date. Extra .txt tables are then read
 * from a Data folder beside the game data folder, and after that from one under it, into the same
 * tables. All tables live in the shared GameAssetsStore and are read back through GetAssets, and
 * Init finally builds GAActorSurname from the ActorSurname table. Init must run only once per
 * process, since a second dump would add table names that already exist and throw.
 */
using AssetStudio;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Taiwu.Assets
{
    public static class TaiwuAssets
    {
        /// <summary>
        /// True only when the data file was found and its text assets were dumped without an
        /// exception. When false, no dumped tables are loaded, but both extra Data folders are
        /// still read.
        /// </summary>
        public static bool IsAvaliable { get; private set; }
        /// <summary>
        /// Maps each ActorSurname row id to that row's column-0 text, and stays null when no
        /// ActorSurname table was loaded.
        /// </summary>
        public static DataShop GAActorSurname { get; private set; }
        /// <summary>
        /// 初始化读取太吾原件
        /// </summary>
        /// <param name="taiwuDataFolder">数据文件夹</param>
        public static void Init(string taiwuDataFolder)
        {
            Logger.WritePerformance("LoadAssets Start");
            // Order matters here: dumped tables come first, then the Data folder beside the game
            // data folder, then the one inside it. LoadFile overwrites existing cells, so for the
            // same row and column the last source wins.
            DumpAssets(taiwuDataFolder);
            LoadAdditional2(taiwuDataFolder);
            LoadAdditional(taiwuDataFolder);

            if (GameAssetsStore.ContainsKey(Names.ActorSurname))
            {
                GAActorSurname = new DataShop();
                foreach (KeyValuePair<int, DataShop> item in GameAssetsStore[Names.ActorSurname])
                {
                    // Any exception while copying a row is swallowed, so that row is left out and
                    // the rest of the lookup still fills.
                    try
                    {
                        GAActorSurname.Add(item.Key, item.Value[0]);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // Forces a full collection and waits for finalizers, so the garbage left by reading
            // every table is reclaimed before the finish time is logged.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Logger.WritePerformance("LoadAssets Finish");
        }

        public static void DumpAssets(string datadir)
        {
            // A relative path, so the Assets folder is resolved against the process's current
            // directory, not the game folder.
            var dir = new DirectoryInfo("Assets");
            IsAvaliable = UnityAssetsHelper.DumpText(datadir, dir.FullName);
            // LoadAll reads every file now in the folder, so files left there by an earlier run
            // are loaded too, not only those just written.
            if (IsAvaliable)
                LoadAll(dir.GetFiles());
        }

        private static void LoadAll(FileInfo[] fileInfo)
        {
            foreach (var file in fileInfo)
            {
                // Only files whose name ends with _Date are tables, and anything else in the
                // folder is ignored.
                if (!file.Name.EndsWith("_Date"))
                {
                    continue;
                }
                // The table name is the file name with _Date removed, for example Ability_Date
                // becomes Ability, which matches the keys in Names.
                string name = file.Name.Replace("_Date", "");
                var asset = new Dictionary<int, DataShop>();
                // The table is registered before it is filled, so a file that fails to parse still
                // leaves an empty table under its name. Add throws if the name is already present.
                GameAssetsStore.Add(name, asset);
                LoadFile(file.FullName, asset);
            }
        }
        private static void LoadFile(string filepath, Dictionary<int, DataShop> asset)
        {
            using (var fs = new StreamReader(filepath))
            {
                // An empty file leaves asset unchanged.
                if (fs.EndOfStream) return;
                try
                {
                    var heads = fs.ReadLine().Split(',');
                    // A header with no column after the id cell leaves nothing to store.
                    if (heads.Length <= 1) return;
                    var headCount = heads.Length;
                    int[] numhead = new int[headCount];
                    for (int i = 1; i < headCount; i++)
                    {
                        int.TryParse(heads[i], out int result);
                        numhead[i] = result;
                    }

                    while (!fs.EndOfStream)
                    {
                        var values = fs.ReadLine().Split(',');
                        // Lines with fewer cells than the header are skipped, and cells beyond the
                        // header's width are ignored.
                        if (values.Length < headCount) continue;
                        // Lines whose first cell is not an integer, such as blank lines, are
                        // skipped.
                        if (!int.TryParse(values[0], out int index)) continue;
                        if (!asset.ContainsKey(index)) asset.Add(index, new DataShop());
                        var store = asset[index];
                        for (int i = 1; i < headCount; i++)
                        {
                            // Existing cells are overwritten, which is how later files replace
                            // earlier values for the same row and column.
                            if (store.ContainsKey(numhead[i])) store[numhead[i]] = values[i];
                            else store.Add(numhead[i], values[i]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure stops reading this file but keeps the rows already stored, and
                    // the message goes only to the debug output.
                    Debug.WriteLine(string.Format("TaiwuAssets-{0},{1},{2}", nameof(LoadFile), ex.GetType().Name, ex.Message));
                }
            }
        }

        /// <summary>
        /// Reads extra tables from a Data folder inside datadir, including its subfolders.
        /// CreateSubdirectory makes that folder when it is missing, so this method can create it on
        /// disk.
        /// </summary>
        private static void LoadAdditional(string datadir)
        {
            var dir = new DirectoryInfo(datadir);
            if (!dir.Exists) return;
            var subdir = dir.CreateSubdirectory("Data");
            var assetItems = typeof(Names).GetProperties();
            var files = subdir.GetFiles("*.txt", SearchOption.AllDirectories);

            foreach (var item in files)
            {
                // A file belongs to the longest Names property whose name followed by _Date occurs
                // anywhere in the file name, so Skill_Date.txt and Skill_Date_extra.txt both go to
                // Skill, and MakeItem_Date.txt to MakeItem, not Item. Files that match no property
                // are skipped. Matching and lookup use the property's declared name, not the string
                // it returns.
                var match = assetItems.Where(x => item.Name.Contains(x.Name + "_Date")).OrderByDescending(x => x.Name.Length).FirstOrDefault();
                if (match == null)
                {
                    continue;
                }

                // Rows merge into the stored table when that name was dumped. Otherwise GetAssets
                // hands back a fresh dictionary that is not added to the store.
                LoadFile(item.FullName, GetAssets(match.Name));
            }
        }

        /// <summary>
        /// Works like LoadAdditional, but reads the Data folder under the parent of datadir, and
        /// returns without creating anything when that folder is absent. Init runs it first, so
        /// tables under datadir win over these.
        /// </summary>
        private static void LoadAdditional2(string datadir)
        {
            var dir = new DirectoryInfo(datadir);
            if (!dir.Exists) return;
            var subdir = new DirectoryInfo(Path.Combine(dir.Parent.FullName, "Data"));
            if (!subdir.Exists) return;
            var assetItems = typeof(Names).GetProperties();
            var files = subdir.GetFiles("*.txt", SearchOption.AllDirectories);

            foreach (var item in files)
            {
                var match = assetItems.Where(x => item.Name.Contains(x.Name + "_Date")).OrderByDescending(x => x.Name.Length).FirstOrDefault();
                if (match == null)
                {
                    continue;
                }

                LoadFile(item.FullName, GetAssets(match.Name));
            }
        }

        /// <summary>
        /// Returns the live stored table, so a caller's changes alter the store. An unknown name
        /// yields a new empty dictionary that is not stored.
        /// </summary>
        public static Dictionary<int, DataShop> GetAssets(string name)
        {
            if (GameAssetsStore.ContainsKey(name))
                return GameAssetsStore[name];
            else return new Dictionary<int, DataShop>();
        }


        /// <summary>
        /// Shared by all methods of this class, mapping table name to row id to that row's cells.
        /// </summary>
        static Dictionary<string, Dictionary<int, DataShop>> GameAssetsStore { get; set; } = new Dictionary<string, Dictionary<int, DataShop>>();
        /// <summary>
        /// Table names, each property returning its own name as a string for use with GetAssets.
        /// LoadAdditional and LoadAdditional2 also match file names against these properties by
        /// reflection, so adding a property lets matching files load.
        /// </summary>
        public static class Names
        {
            public static string Ability { get { return nameof(Ability); } }
            public static string ActorAttr { get { return nameof(ActorAttr); } }
            public static string ActorFace { get { return nameof(ActorFace); } }
            public static string ActorFeature { get { return nameof(ActorFeature); } }
            public static string ActorMassage { get { return nameof(ActorMassage); } }
            public static string ActorName { get { return nameof(ActorName); } }
            public static string ActorSurname { get { return nameof(ActorSurname); } }
            public static string Age { get { return nameof(Age); } }
            public static string AIShoping { get { return nameof(AIShoping); } }
            public static string AllWorldMap { get { return nameof(AllWorldMap); } }
            public static string AttackTyp { get { return nameof(AttackTyp); } }
            public static string BaseMission { get { return nameof(BaseMission); } }
            public static string BaseSkill { get { return nameof(BaseSkill); } }
            public static string BaseTips { get { return nameof(BaseTips); } }
            public static string BattleMap { get { return nameof(BattleMap); } }
            public static string BattleRated { get { return nameof(BattleRated); } }
            public static string BattleState { get { return nameof(BattleState); } }
            public static string BattleTyp { get { return nameof(BattleTyp); } }
            public static string Body { get { return nameof(Body); } }
            public static string BuffAttr { get { return nameof(BuffAttr); } }
            public static string ChangeEquip { get { return nameof(ChangeEquip); } }
            public static string Cricket { get { return nameof(Cricket); } }
            public static string CricketBattle { get { return nameof(CricketBattle); } }
            public static string CricketPlace { get { return nameof(CricketPlace); } }
            public static string EnemyRand { get { return nameof(EnemyRand); } }
            public static string EnemyTeam { get { return nameof(EnemyTeam); } }
            public static string Event { get { return nameof(Event); } }
            public static string GameLevel { get { return nameof(GameLevel); } }
            public static string GangEquip { get { return nameof(GangEquip); } }
            public static string GangGroup { get { return nameof(GangGroup); } }
            public static string GangGroupValue { get { return nameof(GangGroupValue); } }
            public static string Generation { get { return nameof(Generation); } }
            public static string GongFa { get { return nameof(GongFa); } }
            public static string GongFaFPower { get { return nameof(GongFaFPower); } }
            public static string GongFaOtherFPower { get { return nameof(GongFaOtherFPower); } }
            public static string Goodness { get { return nameof(Goodness); } }
            public static string HomePlace { get { return nameof(HomePlace); } }
            public static string HomeShopEvent { get { return nameof(HomeShopEvent); } }
            public static string HomeShopEventTyp { get { return nameof(HomeShopEventTyp); } }
            public static string HomeTyp { get { return nameof(HomeTyp); } }
            public static string Identity { get { return nameof(Identity); } }
            public static string Injury { get { return nameof(Injury); } }
            public static string Item { get { return nameof(Item); } }
            public static string ItemPower { get { return nameof(ItemPower); } }
            public static string LoadingImage { get { return nameof(LoadingImage); } }
            public static string MakeItem { get { return nameof(MakeItem); } }
            public static string MoodTyp { get { return nameof(MoodTyp); } }
            public static string PalceWorld { get { return nameof(PalceWorld); } }
            public static string PartWorldMap { get { return nameof(PartWorldMap); } }
            public static string Poison { get { return nameof(Poison); } }
            public static string PresetActor { get { return nameof(PresetActor); } }
            public static string PresetGang { get { return nameof(PresetGang); } }
            public static string QiValueState { get { return nameof(QiValueState); } }
            public static string ReadBook { get { return nameof(ReadBook); } }
            public static string Resource { get { return nameof(Resource); } }
            public static string ScoreBooty { get { return nameof(ScoreBooty); } }
            public static string ScoreValue { get { return nameof(ScoreValue); } }
            public static string Skill { get { return nameof(Skill); } }
            public static string SolarTerms { get { return nameof(SolarTerms); } }
            public static string Story { get { return nameof(Story); } }
            public static string StoryEvent { get { return nameof(StoryEvent); } }
            public static string StoryShop { get { return nameof(StoryShop); } }
            public static string StoryTerrain { get { return nameof(StoryTerrain); } }
            public static string StudyDisk { get { return nameof(StudyDisk); } }
            public static string Talk { get { return nameof(Talk); } }
            public static string Teaching { get { return nameof(Teaching); } }
            public static string TimeWorkBooty { get { return nameof(TimeWorkBooty); } }
            public static string TipsMassage { get { return nameof(TipsMassage); } }
            public static string TrunEvent { get { return nameof(TrunEvent); } }
        }
    }
}
