/*
 * What the tests share: the game's tables, loaded once per process as TaiwuAssets requires (after
 * a first Init on a data folder whose sharedassets0.assets is no serialized file), and a writer of
 * save folders with three actors, their items, arts, skills, gangs, places and the home.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Taiwu.Assets;
using Taiwu.SaveFile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Taiwu.Tests
{
    /// <summary>
    /// Builds the shared game state once. A first TaiwuAssets.Init runs on a folder whose
    /// sharedassets0.assets is plain text, and the result is kept in BadFolderAvailable. A second
    /// Init then loads a version 17 serialized file of Tables, with Data files layered over it, and
    /// GameAssets.Load follows. NewF0 and WriteSave make a fresh save folder on each call, writing
    /// section n to SF.FileNames[n], so tests that edit a save never share files. GameCollection
    /// gives this one instance to every class in the "game" collection, and the assembly attribute
    /// runs tests one at a time.
    /// </summary>
    public class GameFixture
    {
        /// <summary>
        /// Each value is a table dump: the line after # gives the column numbers, and each later
        /// line gives a row key, then its cells. For example, Item_Date's row 201 has 铁剑 in column
        /// 0 and 1|2 in column 7; tests drop the _Date suffix when they ask for a table.
        /// </summary>
        public static readonly Dictionary<string, string> Tables = new Dictionary<string, string>
        {
            ["ActorSurname_Date"] = "#,0\n1,张\n2,李",
            ["Item_Date"] = "#,0,4,5,98,6,7,8,999\n3,米,9,91,0,1,,1,\n101,剑谱,2,21,211,0,,3,101\n201,铁剑,1,11,111,0,1|2,4,201\n301,护符,1,13,131,0,,2,301\n5001,太吾剑,1,11,112,0,1,9,5001\n10000,促织,3,31,0,0,,0,10000",
            ["AttackTyp_Date"] = "#,0\n1,刺\n2,砍",
            ["ItemPower_Date"] = "#,0\n1,锋利\n101,坚固",
            ["Cricket_Date"] = "#,0,1,2\n11,黄头,9,5\n12,青|青背,7,3\n201,金翅|金翅将军,8,9",
            ["GongFa_Date"] = "#,0,2,61\n10101,长拳,1,1\n20402,太极剑,5,2",
            ["BaseSkill_Date"] = "#,0\n1,拳掌\n2,剑法\n3,琴艺",
            ["Skill_Date"] = "#,0\n5,琴谱\n6,棋谱",
            ["PresetGang_Date"] = "#,0,3,4,110\n1,少林派,10,1,1\n2,武当派,20,3,1",
            ["GangGroup_Date"] = "#,2\n1,7",
            ["GangGroupValue_Date"] = "#,1001\n7,掌门",
            ["ActorFace_Date"] = "#,0\n1,圆脸",
            ["MakeItem_Date"] = "#,0\n1,锻造",
            ["ActorFeature_Date"] = "#,0,50010,50020,50030,50040\n12,豪爽,5,-3,4,7",
            ["BuffAttr_Date"] = "#,0,2,6\n50010,力道,%,\n50020,体质,,50030\n50030,根骨,,0",
            ["PartWorldMap_Date"] = "#,0,95\n10,北地,1\n20,南地,2",
            ["PalceWorld_Date"] = "#,0\n1,村庄",
            ["HomePlace_Date"] = "#,0\n2001,茅屋\n2101,书院",
        };

        public bool BadFolderAvailable { get; }

        public GameFixture()
        {
            var root = NewFolder();
            var bad = Directory.CreateDirectory(Path.Combine(root, "bad")).FullName;
            File.WriteAllText(Path.Combine(bad, "sharedassets0.assets"), "no serialized file");
            // Runs before the real Init; whether the tables count as available after it is kept
            // for the tests.
            TaiwuAssets.Init(bad);
            BadFolderAvailable = TaiwuAssets.IsAvaliable;

            // game is root/game with its Data folder inside it, while root/Data, made below, sits
            // beside it.
            var game = Directory.CreateDirectory(Path.Combine(root, "game", "Data")).Parent.FullName;
            File.WriteAllBytes(Path.Combine(game, "sharedassets0.assets"),
                SerializedFileWriter.Write(17, false, true, 5, Tables.ToList()));
            Directory.CreateDirectory(Path.Combine(root, "Data"));
            // The beside file gives row 3 糙米 and column 99. The inner extra file then overrides
            // column 0 with 白米 but leaves column 99, so Item row 3 ends as 白米 with beside.
            File.WriteAllText(Path.Combine(root, "Data", "Item_Date.txt"), "#,0,99\n3,糙米,beside");
            File.WriteAllText(Path.Combine(game, "Data", "Item_Date_extra.txt"), "#,0\n3,白米");
            File.WriteAllText(Path.Combine(root, "Data", "MakeItem_Date.txt"), "#,0\n2,淬火");
            File.WriteAllText(Path.Combine(game, "Data", "MakeItem_Date_extra.txt"), "#,0\n4,研磨");
            // A Data file can also carry a table's plain name: ActorFace gains row 2 next to the
            // dump's row 1.
            File.WriteAllText(Path.Combine(game, "Data", "ActorFace_Date.txt"), "#,0\n2,方脸");
            TaiwuAssets.Init(game);
            // Runs after the last Init, so the catalogues are read from the merged tables.
            GameAssets.Load();
        }

        public static string NewFolder()
        {
            // A new folder under the temp path, named by a GUID's 32 hex digits; nothing here
            // removes it.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "taiwu-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        public static F0 NewF0()
        {
            // _newItemId 1002 is the highest record below, and AddGoods continues from it, so the
            // first goods added get 1003. Actor 1 is the main actor, and field 29 picks
            // ActorSurname row 1, 张, for 张三.
            var f0 = new F0 { _mainActorId = 1, _mainActorName = "张三", _playTime = "1", _playerSeatName = "", _killActorName = "", _partId = 10, _placeId = 1, _newItemId = 1002 };
            f0.FillData();
            // Field 19 is the gang id, which ChangeGang sets to 1 for actor 2. Field 12 is "0"
            // only for actor 3, the actor that Learn and Treat refuse. Actor 2 carries its surname
            // as text in field 5, giving 王四.
            f0._actorsData.Add(1, new Dictionary<int, string> { { 0, "三" }, { 29, "1" }, { 11, "20" }, { 12, "50" }, { 13, "100" }, { 19, "1" }, { 101, "0|12" }, { 995, "1|2|3|4|5|6|7|8" }, { 996, "0|1|2|3|4|5|6|7" }, { 997, "1" }, { 61, "50" } });
            f0._actorsData.Add(2, new Dictionary<int, string> { { 0, "四" }, { 5, "王" }, { 11, "30" }, { 12, "60" }, { 13, "80" }, { 19, "2" } });
            f0._actorsData.Add(3, new Dictionary<int, string> { { 0, "五" }, { 29, "2" }, { 12, "0" }, { 19, "1" } });
            // Actor 1 holds item 3 as a stack of 10 keyed by its item id, and record 1001, whose
            // field 999 names item 201.
            f0._actorItemsData.Add(1, new Dictionary<int, int> { { 3, 10 }, { 1001, 1 } });
            f0._actorItemsData.Add(2, new Dictionary<int, int> { { 1002, 1 } });
            f0._itemsData.Add(1001, new Dictionary<int, string> { { 999, "201" }, { 901, "50" }, { 902, "80" } });
            f0._itemsData.Add(1002, new Dictionary<int, string> { { 999, "301" } });
            f0._actorGongFas.Add(1, new SortedDictionary<int, int[]> { { 10101, new[] { 50, 3, 0 } } });
            f0._actorGongFas.Add(2, new SortedDictionary<int, int[]> { { 20402, new[] { 10, 1, 0 } } });
            f0._gongFaBookPages.Add(10101, new[] { 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 });
            f0._actorSkills.Add(5, new[] { 20, 1 });
            f0._skillBookPages.Add(5, new int[10]);
            // Social record 100 links actors 1 and 2; F8's _actorLife lists it under key 5 for
            // both, and BreakOff empties those lists.
            f0._actorSocialData.Add(100, new List<int> { 1, 2 });
            f0._actorInjuryData.Add(1, new Dictionary<int, int> { { 1, 5 } });
            f0._gangData.Add(1, new Dictionary<int, string>());
            f0._gangData.Add(2, new Dictionary<int, string>());
            // Gang 1's group sits at part 10, place 1, and gang 2's at part 20, place 3, matching
            // PresetGang's columns 3 and 4; key 2 of each lists one member.
            f0._gangGroupData.Add(10, new Dictionary<int, Dictionary<int, List<int>>> { { 1, new Dictionary<int, List<int>> { { 2, new List<int> { 1 } } } } });
            f0._gangGroupData.Add(20, new Dictionary<int, Dictionary<int, List<int>>> { { 3, new Dictionary<int, List<int>> { { 2, new List<int> { 2 } } } } });
            f0._baseWorldData.Add(0, new Dictionary<int, int[]> { { 10, new[] { 1, 1, 0, 0, 0, 0, 0, 0, 0, 0 } }, { 20, new[] { 0, 3, 0, 0, 0, 0, 0, 0, 0, 0 } } });
            // Slot 1 of the home at part 10, place 1 has actor 2 working, which makes actor 2 that
            // building's Worker.
            f0._manpowerHomeUpList.Add(10, new Dictionary<int, Dictionary<int, int>> { { 1, new Dictionary<int, int> { { 0, 1 } } } });
            f0._actorsWorkingData.Add(10, new Dictionary<int, Dictionary<int, int>> { { 1, new Dictionary<int, int> { { 1, 2 } } } });
            return f0;
        }

        /// <summary>
        /// A save folder holding every section; sections left out are not written.
        /// </summary>
        public static string WriteSave(params int[] leaveOut)
        {
            var folder = NewFolder();
            var f8 = new F8();
            f8.FillData();
            f8._actorLife.Add(1, new Dictionary<int, List<int>> { { 5, new List<int> { 100 } } });
            f8._actorLife.Add(2, new Dictionary<int, List<int>> { { 5, new List<int> { 100 } } });
            var sections = new object[]
            {
                NewF0().SaveV1(),
                new F1 { _xxLevel = 3 },
                new F2 { _homeBuildingsData = { { 10, new Dictionary<int, Dictionary<int, int[]>> { { 1, new Dictionary<int, int[]> { { 0, new[] { 2001, 2 } }, { 1, new[] { 2001, 1 } }, { 2, new[] { 0, 0 } } } } } } } },
                new F3 { PlaceResource = new Dictionary<int, Dictionary<int, int[]>> { { 10, new Dictionary<int, int[]> { { 1, new int[6] }, { 2, new int[6] } } } } },
                new F4 { NewWorldDate = new Dictionary<int, Dictionary<int, Dictionary<int, string>>> { { 10, new Dictionary<int, Dictionary<int, string>> { { 1, new Dictionary<int, string> { { 0, "50" }, { 1, "50" } } }, { 2, new Dictionary<int, string> { { 0, "10" } } } } }, { 20, new Dictionary<int, Dictionary<int, string>>() } } },
                new F5 { WorldMapState = new Dictionary<int, Dictionary<int, int[]>>() },
                new F6 { MapPlaceShowData = new Dictionary<int, Dictionary<int, int>> { { 10, new Dictionary<int, int> { { 0, 1 }, { 3, 1 } } } } },
                new F7 { WorldMapActorData = { { 10, new Dictionary<int, List<int>> { { 2, new List<int> { 3 } } } }, { 20, new Dictionary<int, List<int>> { { 3, new List<int> { 2 } } } } } },
                f8.SaveV1(),
            };
            // Nine sections, 0 to 8, each written to the SF.FileNames entry at the same index. F0
            // and F8 are already bytes from SaveV1, and the rest go through JSON.
            for (int n = 0; n < 9; n++)
            {
                if (leaveOut.Contains(n)) continue;
                var bytes = sections[n] as byte[] ?? System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sections[n]));
                File.WriteAllBytes(Path.Combine(folder, SF.FileNames[n]), bytes);
            }
            return folder;
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
