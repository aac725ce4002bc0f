/*
 * The editor's jobs: a save folder opened into TaiwuData, each edit of Mod and of an actor's
 * properties, and what Mod.Save leaves in the files.
 */
using System.Collections.Generic;
using System.Linq;
using Taiwu.Class;
using Taiwu.SaveFile;
using Xunit;

namespace Taiwu.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor writes a fresh save and opens
    /// it, and TaiwuData.Open makes that model TaiwuData.Current. A test edits through Mod or
    /// through an Actor's properties, then Saved writes with Mod.Save and reads the folder back as
    /// SF. Assertions therefore check the files as well as the model, against numbers from
    /// GameFixture's tables and save data.
    /// </summary>
    [Collection("game")]
    public class ModTests
    {
        private string folder;
        private readonly TaiwuData data;
        private readonly Actor major, wang;

        public ModTests(GameFixture game)
        {
            folder = GameFixture.WriteSave();
            data = TaiwuData.Open(folder);
            major = data.MajorActor;
            wang = data.FindActor(2);
        }

        private SF Saved()
        {
            Mod.Save();
            return new SF(folder);
        }

        [Fact]
        public void OpenBuildsTheModelAndSetsTheCurrentActor()
        {
            Assert.Same(data, TaiwuData.Current);
            Assert.Equal("张三", major.Name);
            Assert.Same(wang, Mod.FindActor(2));
            Mod.SetCurrentActor(wang);
            Assert.Same(wang, data.CurrentActor);

            // Actor 2's name uses the text surname in field 5, and its place comes from
            // WorldMapActorData: part 20, place 3.
            Assert.Equal("王四", wang.Name);
            Assert.True(wang.Location == new Location { PartId = 20, PlaceId = 3 });
            Assert.Equal((2, 2), (wang.Gang.Id, wang.GangPosition));
            // A gang's member without a position shows the number.
            Assert.Equal(("掌门", "-1"), (wang.Title, data.FindActor(3).Title));
            Assert.Equal("铁剑", major.OwnedItems.Single(x => x.RecordKey == 1001).Name);
            Assert.Equal(50, ((GongFaReal)major.OwnedGongFas.Single()).Proficiency);
            Assert.Equal("琴谱", data.MajorActorSkills.Single().Name);
            Assert.Equal(2, major.Socials.Single().ActorId);
            Assert.Equal(new Location { PartId = 10, PlaceId = 1 }, data.HomeLocation);
            Assert.Equal(new[] { true, false, false }, data.HomeBuildingMap.Select(x => x.IsExpending));
            Assert.Same(wang, data.HomeBuildingMap[1].Worker);
            Assert.Equal(new[] { 10, 20 }, data.PartMaps.Select(x => x.Id));
        }

        [Fact]
        public void LearnAndForgetMartialArts()
        {
            var taiji = new GongFaReal(20402, null, null) { Proficiency = 100 };
            Assert.True(Mod.Learn(major, taiji));
            Assert.True(Mod.Forget(major, (GongFaReal)major.OwnedGongFas.First(x => x.Id == 10101)));
            // Another actor learns too, in the save as in the model, and the dead learn nothing.
            Assert.True(Mod.Learn(wang, new GongFaReal(10101, null, null)));
            Assert.False(Mod.Learn(data.FindActor(3), new GongFaReal(10101, null, null)));

            var sf = Saved();
            Assert.Equal(new[] { 20402 }, sf.SF0._actorGongFas[1].Keys);
            Assert.Equal(new[] { 100, 0, 0 }, sf.SF0._actorGongFas[1][20402]);
            Assert.Equal(new int[10], sf.SF0._gongFaBookPages[10101]);
            // The save keeps an actor's arts in key order, while the model appends. So actor 2
            // reads 10101, 20402 in the file and 20402, 10101 in memory.
            Assert.Equal(new[] { 10101, 20402 }, sf.SF0._actorGongFas[2].Keys);
            Assert.Equal(new[] { 20402, 10101 }, wang.OwnedGongFas.Select(x => x.Id));
        }

        [Fact]
        public void LearnAndForgetSkills()
        {
            // Skills take no actor and belong to the main actor; the ten pages set here are kept.
            Mod.Learn(new SkillReal(6, null, new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }));
            Mod.Forget(data.MajorActorSkills.Single(x => x.Id == 5));

            var sf = Saved();
            Assert.Equal(new[] { 6 }, sf.SF0._actorSkills.Keys);
            Assert.Equal(10, sf.SF0._skillBookPages[6].Sum());
            // Forgetting skill 5 leaves its pages entry, now ten zeros.
            Assert.Equal(new int[10], sf.SF0._skillBookPages[5]);
            Assert.Equal(new[] { 6 }, data.MajorActorSkills.Select(x => x.Id));
        }

        [Fact]
        public void BreakOffClosesTheRecordForBoth()
        {
            // Actor 2's copy of social 100, taken before the break, is marked closed too.
            var mirror = wang.Socials.Single();
            Assert.True(Mod.BreakOff(major.Socials.Single()));
            Assert.True(mirror.IsClosed);

            var sf = Saved();
            Assert.False(sf.SF0._actorSocialData.ContainsKey(100));
            // Record 100 leaves both actors' _actorLife lists under key 5.
            Assert.Empty(sf.SF8._actorLife[1][5]);
            Assert.Empty(sf.SF8._actorLife[2][5]);
        }

        [Fact]
        public void MoveActorToAnActorAndToALocation()
        {
            // With no location given, actor 2 ends at part 10, place 1, where actor 1 stands.
            Mod.MoveActor(wang);
            Mod.MoveActor(major, new Location { PartId = 20, PlaceId = 3 });
            // A part that the map does not hold stops the move.
            Mod.MoveActor(data.FindActor(3), new Location { PartId = 30, PlaceId = 1 });

            Assert.Equal(new Location { PartId = 10, PlaceId = 1 }, wang.Location);
            Assert.Equal(new Location { PartId = 10, PlaceId = 2 }, data.FindActor(3).Location);
            var sf = Saved();
            Assert.Equal(new[] { 2 }, sf.SF7.WorldMapActorData[10][1]);
            // Actor 2 has left part 20, place 3, so the list there is empty.
            Assert.Empty(sf.SF7.WorldMapActorData[20][3]);
            // Moving the main actor rewrites F0's part and place, and _worldId becomes 2 from
            // PartWorldMap's column 95 for part 20.
            Assert.Equal((20, 3, 2), (sf.SF0._partId, sf.SF0._placeId, sf.SF0._worldId));
        }

        [Fact]
        public void TreatHealsTheLivingOnly()
        {
            Assert.True(Mod.Treat(major));
            Assert.False(Mod.Treat(data.FindActor(3)));

            var sf = Saved();
            Assert.Empty(sf.SF0._actorInjuryData[1]);
            // Treat empties actor 1's injuries and sets field 12 from 50 to 80.
            Assert.Equal("80", sf.SF0._actorsData[1][12]);
        }

        [Fact]
        public void MaxResourceFillsTheHomePart()
        {
            Mod.MaxResource();

            var sf = Saved();
            // Every NewWorldDate entry of the home part's places becomes 200, for places 1 and 2
            // alike.
            Assert.Equal(new[] { "200", "200" }, sf.SF4.NewWorldDate[10][1].Values);
            Assert.Equal(new[] { "200" }, sf.SF4.NewWorldDate[10][2].Values);
            // Only the first two of the six PlaceResource values are raised.
            Assert.Equal(new[] { 200, 200, 0, 0, 0, 0 }, sf.SF3.PlaceResource[10][1]);
        }

        [Fact]
        public void ShowAllMapOpensEveryPlaceAndPart()
        {
            Assert.True(Mod.ShowAllMap());

            var sf = Saved();
            // Places 1 and 2 join places 0 and 3, which were already shown in part 10.
            Assert.Equal(new[] { 0, 1, 2, 3 }, sf.SF6.MapPlaceShowData[10].Keys.OrderBy(x => x));
            Assert.Equal("1", sf.SF4.NewWorldDate[10][1][34]);
            // Part 20's first base-world value goes from 0 to 1.
            Assert.Equal(1, sf.SF0._baseWorldData[0][20][0]);
        }

        [Fact]
        public void AddGoodsOfEachKind()
        {
            // Builds the options from an item's own type codes, as the book, cricket, weapon and
            // charm need.
            AddGoodsInfo Info(int id) => new AddGoodsInfo { GoodsType = new ItemWrapper(id).ItemType };
            Assert.True(Mod.AddGoods(wang, new ItemWrapper(3), new AddGoodsInfo { Amount = 4 }));
            Assert.True(Mod.AddGoods(wang, new ItemWrapper(5001), new AddGoodsInfo()));
            var book = Info(101);
            // With page 2 missing, column 33 of the book record reads 1|1|0|1|1|1|1|1|1|1.
            book.BookPages[2].IsMissing = true;
            Assert.True(Mod.AddGoods(major, new ItemWrapper(101), book));
            Assert.True(Mod.AddGoods(major, new ItemWrapper(10000), Info(10000)));
            var weapon = Info(201);
            // Column 7 of item 201 is 1|2, and the weapon's attack list is six ids drawn from it.
            weapon.SetAttack(new ItemWrapper(201).GetValue(7));
            Assert.True(Mod.AddGoods(major, new ItemWrapper(201), weapon));
            var charm = Info(301);
            charm.ItemPower = new ItemPower(101);
            Assert.True(Mod.AddGoods(major, new ItemWrapper(301), charm));

            var sf = Saved();
            var items = sf.SF0._itemsData;
            Assert.Equal(4, sf.SF0._actorItemsData[2][3]);
            Assert.Equal(1, sf.SF0._actorItemsData[1][5001]);
            // Items 3 and 5001 are keyed by item id. The book, cricket, weapon and charm get
            // records 1003 to 1006 in that order, and _newItemId ends at the last of them.
            Assert.Equal(new[] { 3, 1001, 5001, 1003, 1004, 1005, 1006 }, sf.SF0._actorItemsData[1].Keys);
            Assert.Equal(("101", "1|1|0|1|1|1|1|1|1|1"), (items[1003][999], items[1003][33]));
            // The cricket's record holds 201 and 11, Cricket_Date rows, in fields 2002 and 2003.
            Assert.Equal(("201", "11"), (items[1004][2002], items[1004][2003]));
            Assert.All(items[1005][7].Split('|'), id => Assert.Contains(id, new[] { "1", "2" }));
            Assert.Equal(6, items[1005][7].Split('|').Length);
            Assert.Equal("101", items[1006][504]);
            // The charm carries its power, 101, in field 504 and has no attack list.
            Assert.False(items[1006].ContainsKey(7));
            Assert.Equal(1006, sf.SF0._newItemId);
            // A combined cricket: the leading row's name before its bar, the trailing row's after it.
            Assert.Equal("金翅青背", new Goods(1010, null, new Dictionary<int, string> { { 999, "10000" }, { 2002, "201" }, { 2003, "12" } }).Name);
        }

        [Fact]
        public void RepairSwordOnceAndRemoveGoods()
        {
            Mod.RepairSword();
            // The second call adds no second sword, so 5001 stays a single entry.
            Mod.RepairSword();
            Assert.True(Mod.RemoveGoods(major, major.OwnedItems.Single(x => x.Id == 3)));

            var sf = Saved();
            // Removing the stack of item 3 drops its key from actor 1.
            Assert.Equal(new[] { 1001, 5001 }, sf.SF0._actorItemsData[1].Keys);
            Assert.Single(major.OwnedItems, x => x.Id == 5001);
        }

        [Fact]
        public void MoveGoodsTakesTheEntryToTheActor()
        {
            var charm = wang.OwnedItems.Single();
            Assert.True(Mod.AddGoods(wang, new ItemWrapper(3), new AddGoodsInfo { Amount = 4 }));
            // As 偷窃 does: from its owner to the current actor.
            Mod.SetCurrentActor(major);
            // The charm's record 1002 moves whole: its key leaves actor 2 and joins actor 1, and
            // field 999 stays 301.
            Assert.True(Mod.MoveGoods(wang, data.CurrentActor, charm));
            // A stack joins the actor's stack of the same key; an item its owner lacks stays.
            Assert.True(Mod.MoveGoods(major, wang, major.OwnedItems.Single(x => x.Id == 3)));
            // Actor 2 no longer holds the charm, so this move fails.
            Assert.False(Mod.MoveGoods(wang, major, charm));

            var sf = Saved();
            Assert.Equal(new Dictionary<int, int> { { 1001, 1 }, { 1002, 1 } }, sf.SF0._actorItemsData[1]);
            // Actor 1's 10 of item 3 join actor 2's 4, making 14.
            Assert.Equal(new Dictionary<int, int> { { 3, 14 } }, sf.SF0._actorItemsData[2]);
            Assert.Equal("301", sf.SF0._itemsData[1002][999]);
            Assert.Equal("护符", major.OwnedItems.Single(x => x.RecordKey == 1002).Name);
            Assert.Equal(14, wang.OwnedItems.Single().Amount);
        }

        [Fact]
        public void ChangeGangMovesTheActorBetweenGroups()
        {
            // Actor 2 keeps position 2, now in gang 1's list at part 10, place 1, and field 19
            // becomes 1.
            Assert.True(Mod.ChangeGang(wang, data.AllGangs.Single(x => x.Id == 1)));

            var sf = Saved();
            Assert.Equal(new[] { 1, 2 }, sf.SF0._gangGroupData[10][1][2]);
            Assert.Empty(sf.SF0._gangGroupData[20][3][2]);
            Assert.Equal("1", sf.SF0._actorsData[2][19]);
        }

        [Fact]
        public void DestroyAndBuildHomeBuildings()
        {
            // Destroying slot 0 sets it to [0, 0] and clears the manpower entry of that home.
            Assert.True(Mod.DestroyBuilding(0));
            // Building 2101 in slot 1 starts at level 1 and ends actor 2's work there.
            Assert.True(Mod.BuildBuilding(1, new BuildingWrapper(2101)));
            // Only slots 0 to 2 exist, so slot 3 fails.
            Assert.False(Mod.DestroyBuilding(3));

            var sf = Saved();
            var slots = sf.SF2._homeBuildingsData[10][1];
            Assert.Equal(new[] { 0, 0 }, slots[0]);
            Assert.Equal(new[] { 2101, 1 }, slots[1]);
            Assert.Empty(sf.SF0._manpowerHomeUpList[10][1]);
            Assert.Empty(sf.SF0._actorsWorkingData[10][1]);
            Assert.Equal(new[] { 0, 2101, 0 }, data.HomeBuildingMap.Select(x => x.Id));
        }

        [Fact]
        public void EditAnActorThroughItsProperties()
        {
            var other = data.FindActor(3);
            Assert.Equal(("张三", "李五"), (major.Name, other.Name));
            // BILI writes field 61 and LastName writes field 0, as the saved row shows.
            major.BILI = 80;
            major.LastName = "六";
            var raised = new List<string>();
            major.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            // 李 is row 2 of ActorSurname, so actor 1's field 29 becomes 2. 赵 and 孙 are in no row,
            // yet the reopened save still shows them.
            major.FirstName = "李";
            wang.FirstName = "赵";
            other.FirstName = "孙";
            // The surname read before is not kept, and Name is raised for the list.
            Assert.Equal(("李六", "赵四", "孙五"), (major.Name, wang.Name, other.Name));
            Assert.Contains(nameof(Actor.Name), raised);
            // RoleFeatures mirrors field 101, so 0|12 becomes 0|40.
            major.RoleFeatures.Remove(12);
            major.RoleFeatures.Add(40);
            // The nose is the second entry of field 995, so its 2 becomes 9.
            major.Appearance.Nose.ItemId = 9;
            // Late is saved as 3 in field 551.
            major.JiyiJiaCheng = ChengShuXing.Late;

            var raw = Saved().SF0._actorsData[1];
            Assert.Equal(("80", "六", "2", "0|40", "1|9|3|4|5|6|7|8", "3"), (raw[61], raw[0], raw[29], raw[101], raw[995], raw[551]));
            var reopened = TaiwuData.Open(folder);
            Assert.Equal(("李六", "赵四", "孙五"), (reopened.MajorActor.Name, reopened.FindActor(2).Name, reopened.FindActor(3).Name));
        }
    }
}
