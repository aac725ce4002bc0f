/*
 * Edits a loaded save file and keeps the editor's in-memory model in step with it. Every action
 * writes the save sections held by mSF (SF0, SF2, SF3, SF4, SF6, SF7, SF8). It also updates the
 * matching objects in mData, such as actor skill and item lists, locations, social records, home
 * buildings and map parts. Bind must run before any other member, because it sets both mSF and
 * mData. Clear releases them. Changes stay in memory until Save asks the save file to write
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Taiwu.Assets;
using Taiwu.Class;

namespace Taiwu
{
    public static class Mod
    {
        /// <summary>
        /// Save file that all edits write into; it is set by Bind and reset to null by Clear.
        /// </summary>
        static SaveFile.SF mSF { get; set; }
        /// <summary>
        /// Editor model that is updated alongside the save, captured from TaiwuData.Current when
        /// Bind runs.
        /// </summary>
        static TaiwuData mData { get; set; }
        /// <summary>
        /// Only the two SkillReal overloads of Learn and Forget check this flag; every other member
        /// reads mSF and mData directly, so calling them before Bind or after Clear throws.
        /// </summary>
        static bool IsAvaliable => mSF != null && mData != null;

        public static Actor FindActor(int id)
        {
            // Lookup is left entirely to the model; this adds no null or existence check.
            return mData.FindActor(id);
        }

        public static void SetCurrentActor(Taiwu.Class.Actor actor)
        {
            mData.CurrentActor = actor;
        }

        /// <summary>
        /// Adds a skill to the save and to mData.MajorActorSkills. _actorSkills is keyed by skill
        /// id alone, with no actor id, so it holds a single skill set.
        /// </summary>
        public static void Learn(SkillReal gf)
        {
            if (!IsAvaliable) return;

            var actorSkills = mSF.SF0._actorSkills;
            // An already-known skill returns here, so its book pages and MajorActorSkills are left
            // untouched.
            if (actorSkills.ContainsKey(gf.Id)) return;
            actorSkills.Add(gf.Id, gf.LearnData);

            var bookPages = mSF.SF0._skillBookPages;
            // Book pages are overwritten when an entry exists, so a stale entry from an earlier
            // Forget is replaced by this skill's BooksReaded.
            if (bookPages.ContainsKey(gf.Id))
                bookPages[gf.Id] = gf.BooksReaded;
            else
                bookPages.Add(gf.Id, gf.BooksReaded);

            mData.MajorActorSkills.Add(gf);
            Logger.Write($"Learn Skill:{gf.Name}", " 成功");
        }

        /// <summary>
        /// Reverses Learn(SkillReal). Save data changes only if the skill is present, but the model
        /// list is pruned either way.
        /// </summary>
        public static void Forget(SkillReal gf)
        {
            if (!IsAvaliable) return;

            var actorSkills = mSF.SF0._actorSkills;
            if (actorSkills.ContainsKey(gf.Id))
            {
                actorSkills.Remove(gf.Id);
                var bookPages = mSF.SF0._skillBookPages;
                // Pages are reset to ten zeros only when an entry already exists; no new entry is
                // added here.
                if (bookPages.ContainsKey(gf.Id))
                    bookPages[gf.Id] = new int[10];
            }

            mData.MajorActorSkills.Remove(gf);
            Logger.Write($"Forget Skill:{gf.Name}", " 成功");
        }

        /// <summary>
        /// Closes one social record for both actors involved. It returns false on any exception,
        /// and changes made before the failure are not rolled back.
        /// </summary>
        public static bool BreakOff(ActorSocialRecord actorSocial)
        {
            try
            {
                // Marks this side closed first, so the model shows the break even if a later save
                // write fails.
                actorSocial.IsClosed = true;
                var socialsData = mSF.SF0._actorSocialData;
                if (socialsData.ContainsKey(actorSocial.RecordId))
                {
                    var ids = socialsData[actorSocial.RecordId];

                    // The record's id list can be shared by several actors. The whole record is
                    // dropped only when nobody besides these two is in it. Example: ids {7, 9}
                    // with ThisActor 7 and ActorId 9 gives a count of 0, so the record is removed;
                    // ids {7, 9, 12} only loses 9.
                    if (ids.Count(x => x != actorSocial.ThisActor.Id && x != actorSocial.ActorId) == 0)
                        //无其他人关注，销毁此数据
                        socialsData.Remove(actorSocial.RecordId);
                    else
                        ids.Remove(actorSocial.ActorId);
                }

                // _actorLife maps actor id to relation id to the record ids that actor holds. The
                // record id has to be removed from both actors' entries below.
                var data = mSF.SF8._actorLife;
                if (!data.ContainsKey(actorSocial.ThisActor.Id))
                {
                    Logger.Write("BreakOff", "actorSocial中找不到角色");
                }
                else
                {
                    var cdatas = data[actorSocial.ThisActor.Id];
                    if (cdatas.ContainsKey(actorSocial.RelationId))
                        cdatas[actorSocial.RelationId].Remove(actorSocial.RecordId);
                }

                var actor = FindActor(actorSocial.ActorId);
                // Finds the mirror entry on the other actor: same relation and record, pointing
                // back at this actor. That entry is closed too, so the two sides agree.
                var toSocials = actor.Socials.FirstOrDefault(x => x.RelationId == actorSocial.RelationId && x.ActorId == actorSocial.ThisActor.Id && x.RecordId == actorSocial.RecordId);
                if (toSocials != null) toSocials.IsClosed = true;

                if (!data.ContainsKey(actor.Id))
                {
                    Logger.Write("BreakOff", "actorSocial中找不到角色");
                }
                else
                {
                    var cdatas1 = data[actor.Id];
                    if (cdatas1.ContainsKey(actorSocial.RelationId))
                        cdatas1[actorSocial.RelationId].Remove(actorSocial.RecordId);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves an actor to another actor's location. With no target it uses mData.MajorActor, so
        /// the default pulls a character to the main character.
        /// </summary>
        public static void MoveActor(Actor actor, Actor to = null)
        {
            try
            {
                if (to == null)
                    to = mData.MajorActor;

                if (actor == null || to == null)
                    return;

                // Same location means nothing to do, and no success message is logged.
                if (actor.Location == to.Location)
                    return;

                MoveActor(actor, to.Location);
                Logger.Write("MoveActor", $"移动角色{actor.Name}{actor.Id}到{to.Location.PartId},{to.Location.PlaceId}成功");
            }
            catch (Exception x)
            {
                Logger.Write("MoveActor", x);
            }
        }

        /// <summary>
        /// Writes a new location. The main character's position lives in SF0 scalar fields;
        /// everyone else is listed per place in SF7's WorldMapActorData. Failures are logged, not
        /// thrown.
        /// </summary>
        public static void MoveActor(Actor actor, Location location)
        {
            try
            {
                if (actor == null)
                    return;

                if (actor.Location == location)
                    return;

                if (actor.IsMajor)
                {
                    // Part and place are written even when the map lookup below fails; in that
                    // case only _worldId keeps its old value.
                    mSF.SF0._partId = location.PartId;
                    mSF.SF0._placeId = location.PlaceId;
                    var pm = mData.PartMaps.FirstOrDefault(x => x.Id == location.PartId);
                    if (pm != null)
                        mSF.SF0._worldId = pm.MapId;
                    else
                        Logger.Write("MoveActor", $"移动主角出错，找不到MapId为空");

                    actor.Location = location;
                }
                else
                {
                    var data = mSF.SF7?.WorldMapActorData;
                    if (data == null)
                    {
                        Logger.Write("MoveActor", $"无法移动角色，{"WorldMapActorData"}为空");
                        return;
                    }
                    // The target part must already exist in the map data. A missing place inside
                    // it is created below, but a missing part stops the move.
                    if (!data.ContainsKey(location.PartId))
                    {
                        Logger.Write("MoveActor", $"无法移动角色，不存在PartId={location.PartId}的位置");
                        return;
                    }
                    // The actor is removed from the old place's id list before being added to the
                    // new one, so it is not listed in two places. A missing old entry is skipped
                    // quietly.
                    if (data.ContainsKey(actor.Location.PartId))
                        if (data[actor.Location.PartId].ContainsKey(actor.Location.PlaceId))
                            data[actor.Location.PartId][actor.Location.PlaceId].Remove(actor.Id);

                    var dt = data[location.PartId];
                    if (!dt.ContainsKey(location.PlaceId))
                    {
                        // An empty id list is created for a place that has no actors yet, so the
                        // Add below has a list to write to.
                        dt.Add(location.PlaceId, new List<int>());
                    }
                    dt[location.PlaceId].Add(actor.Id);
                }

                actor.Location = location;
                Logger.Write("MoveActor", $"移动角色{actor.Name}{actor.Id}到{location.PartId},{location.PlaceId}成功");
            }
            catch (Exception x)
            {
                Logger.Write("MoveActor", x);
            }
        }

        /// <summary>
        /// Teaches a martial art to any living actor. It returns true if the art was learned or was
        /// already known, and false for null input, a dead actor or unusable SF0 data.
        /// </summary>
        public static bool Learn(Actor actor, GongFaReal gf)
        {
            if (actor == null || gf == null)
                return false;
            if (actor.IsDead)
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "死人无法学习功法");
                return false;
            }

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "SF0 NoAccess");
                return false;
            }

            if (mSF.SF0._actorGongFas == null)
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "_actorGongFas is null");
                return false;
            }

            if (!mSF.SF0._actorGongFas.ContainsKey(actor.Id))
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "_actorGongFas 中不存在角色数据");
                // A missing actor entry is logged and then created empty, so an actor with no
                // recorded arts can still learn one.
                mSF.SF0._actorGongFas.Add(actor.Id, new SortedDictionary<int, int[]>());
            }

            var gongFas = mSF.SF0._actorGongFas[actor.Id];
            if (gongFas.ContainsKey(gf.Id))
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "已学会，不用再学习");
                // Already known counts as success, so callers see true and no duplicate reaches
                // OwnedGongFas.
                return true;
            }
            // The art goes into every actor's table; the book pages are the main actor's alone,
            // as Actor.OwnedGongFas reads them. That list is read first, since an empty one is
            // built from the table on reading.
            var owned = actor.OwnedGongFas;
            gongFas.Add(gf.Id, gf.LearnData);
            if (actor.IsMajor)
            {
                if (mSF.SF0._gongFaBookPages == null)
                    mSF.SF0._gongFaBookPages = new Dictionary<int, int[]>();
                var bookPages = mSF.SF0._gongFaBookPages;

                if (bookPages.ContainsKey(gf.Id))
                    bookPages[gf.Id] = gf.BooksReaded;
                else
                    bookPages.Add(gf.Id, gf.BooksReaded);
            }

            owned.Add(gf);
            Logger.Write($"Learn,Actor[{actor.Name}]({actor.Id}):{gf.Name}", " 成功");
            return true;
        }

        /// <summary>
        /// Clears all injuries of a living actor and resets Health. An actor with no injury entry
        /// returns true with Health untouched.
        /// </summary>
        public static bool Treat(Actor actor)
        {
            if (actor == null)
                return false;
            if (actor.IsDead)
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):", "死人无法治疗");
                return false;
            }

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):", "SF0 NoAccess");
                return false;
            }

            if (!mSF.SF0._actorInjuryData.ContainsKey(actor.Id))
            {
                return true;
            }
            mSF.SF0._actorInjuryData[actor.Id].Clear();
            // Health becomes MaxHealth minus Age; for example MaxHealth 120 and Age 30 give 90.
            actor.Health = actor.MaxHealth - actor.Age;
            return true;
        }

        /// <summary>
        /// Sets the resource values of every place in the home part, for keys 0 to 5. Any missing
        /// part or place throws, and the exception is logged and swallowed.
        /// </summary>
        public static void MaxResource()
        {
            var loca = mData.HomeLocation;
            try
            {
                var worldDatas = mSF.SF4.NewWorldDate[loca.PartId];
                var places = mSF.SF3.PlaceResource[loca.PartId];

                foreach (var p in worldDatas.Keys)
                {
                    var partsData = worldDatas[p];
                    // Only keys that already exist are changed. The string copy in NewWorldDate
                    // and the int in PlaceResource are set together so the two stay equal.
                    for (var i = 0; i < 6; i++)
                    {
                        if (partsData.ContainsKey(i))
                        {
                            partsData[i] = "200";
                            places[p][i] = 200;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Logger.WriteException(x, "MaxResource");
            }
        }

        /// <summary>
        /// Marks map places as shown, then runs OpenYz. It returns true once SF6 is usable,
        /// whatever OpenYz returns.
        /// </summary>
        public static bool ShowAllMap()
        {
            if (!mSF.CanAccess("SF6"))
            {
                Logger.Write("ShowAllMap", "SF6无效");
                return false;
            }
            foreach (var kvp in mSF.SF6.MapPlaceShowData)
            {
                var ds = kvp.Value;
                // Keys from 0 up to, but not including, the largest key are filled with 1.
                // Example: keys {0, 3, 5} give maxKey = 5, so 1, 2 and 4 are added and 5 keeps its
                // own value.
                var maxKey = ds.Keys.Max();
                for (var i = 0; i < maxKey; i++)
                {
                    if (!ds.ContainsKey(i))
                        ds.Add(i, 1);
                }
            }
            OpenYz();
            return true;
        }

        /// <summary>
        /// Marks every model map part reachable. Then, for each base-world entry, it adds key 34
        /// with value "1" to the NewWorldDate place found at index 1 of the entry's array.
        /// </summary>
        private static bool OpenYz()
        {
            try
            {
                foreach (var map in mData.PartMaps)
                {
                    // The model parts are set reachable before the SF0 check, so they stay changed
                    // even when the method returns false.
                    map.Reachable = true;
                }

                if (!mSF.CanAccess("SF0"))
                {
                    Logger.Write("OpenYz", "SF0无效");
                    return false;
                }
                var worldDatas = mSF.SF4.NewWorldDate;

                foreach (var kvp in mSF.SF0._baseWorldData)
                {
                    foreach (var kvpt in kvp.Value)
                    {
                        var part = kvpt.Value[1];
                        // The indexer throws if NewWorldDate has no entry for this key. The catch
                        // logs the exception and returns false, leaving earlier additions in
                        // place.
                        var dt = worldDatas[kvpt.Key];
                        if (dt.ContainsKey(part))
                            if (!dt[part].ContainsKey(34))
                                dt[part].Add(34, "1");
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                Logger.WriteException(x, "OpenYz");
                return false;
            }
        }

        /// <summary>
        /// Removes a martial art from a living actor. It returns true even when the art was not in
        /// the save table, because the model list is pruned regardless.
        /// </summary>
        public static bool Forget(Actor actor, GongFaReal gf)
        {
            if (actor == null || gf == null)
                return false;
            if (actor.IsDead)
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "死人无法遗忘功法");
                return false;
            }

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "SF0 NoAccess");
                return false;
            }

            if (mSF.SF0._actorGongFas == null)
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "_actorGongFas is null");
                return false;
            }

            if (!mSF.SF0._actorGongFas.ContainsKey(actor.Id))
            {
                Logger.Write($"LearnGongfa,Actor[{actor.Name}]({actor.Id}):{gf.Name}", "_actorGongFas 中不存在角色数据");
                mSF.SF0._actorGongFas.Add(actor.Id, new SortedDictionary<int, int[]>());
            }

            // An actor entry that exists with a null value is replaced by an empty table, so the
            // lookup below cannot return null.
            if (mSF.SF0._actorGongFas[actor.Id] == null)
                mSF.SF0._actorGongFas[actor.Id] = new SortedDictionary<int, int[]>();

            var gongFas = mSF.SF0._actorGongFas[actor.Id];
            if (gongFas.ContainsKey(gf.Id))
            {
                gongFas.Remove(gf.Id);
                // For the main character the art's book pages are set to ten zeros, and an entry
                // is created if none existed. This differs from Forget(SkillReal), which only
                // resets existing entries.
                if (actor.IsMajor)
                {
                    if (mSF.SF0._gongFaBookPages == null)
                        mSF.SF0._gongFaBookPages = new Dictionary<int, int[]>();
                    var bookPages = mSF.SF0._gongFaBookPages;
                    if (bookPages.ContainsKey(gf.Id))
                        bookPages[gf.Id] = new int[10];
                    else
                        bookPages.Add(gf.Id, new int[10]);
                }
            }

            actor.OwnedGongFas.Remove(gf);
            Logger.Write($"Forget,Actor[{actor.Name}]({actor.Id}):{gf.Name}", " 成功");
            return true;
        }

        /// <summary>
        /// Gives an item to an actor in one of three ways. Items whose value 6 is "1" are stacked
        /// by template id, id 5001 goes through AddTaiwuSword, and everything else becomes a new
        /// individual item.
        /// </summary>
        public static bool AddGoods(Actor actor, ItemWrapper gd, AddGoodsInfo info)
        {
            if (actor == null || gd == null)
                return false;

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"AddGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "SF0 NoAccess");
                return false;
            }

            if (mSF.SF0._actorItemsData == null)
            {
                Logger.Write($"AddGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "_actorItemsData is null");
                return false;
            }

            if (!mSF.SF0._actorItemsData.ContainsKey(actor.Id))
            {
                Logger.Write($"AddGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "_actorItemsData 中不存在角色数据");
                mSF.SF0._actorItemsData.Add(actor.Id, new Dictionary<int, int>());
            }
            var itemDatas = mSF.SF0._actorItemsData[actor.Id];

            var goods = actor.OwnedItems.FirstOrDefault(x => x.Id == gd.Id);
            // Stacked items use the template id as the key in the actor's item table. A new stack
            // starts at info.Amount; an existing model entry has its Amount raised instead.
            if (gd.GetValue(6, null) == "1")
            {
                if (goods == null)
                {
                    itemDatas.Add(gd.Id, info.Amount);
                    actor.OwnedItems.Add(new Goods(gd.Id, itemDatas));
                }
                else goods.Amount += info.Amount;
                return true;
            }
            if (gd.Id == 5001)
            {
                // This branch ignores actor and info; AddTaiwuSword always gives the item to the
                // main character.
                return AddTaiwuSword();
            }
            return AddMakedGoods(actor, gd, info);
        }

        public static void RepairSword()
        {
            AddTaiwuSword();
        }

        /// <summary>
        /// Gives item 5001 to the main character at most once. It returns true if the character
        /// already owns it and false if there is no main character.
        /// </summary>
        private static bool AddTaiwuSword()
        {
            if (mData.MajorActor == null)
                return false;
            if (mData.MajorActor.OwnedItems.Any(x => x.Id == 5001))
                return true;

            // The table is looked up by _mainActorId, so it has to exist in _actorItemsData
            // already; nothing creates it here.
            var itemDatas = mSF.SF0._actorItemsData[mSF.SF0._mainActorId];
            var sword = new Goods(5001, itemDatas);
            itemDatas.Add(5001, 1);
            mData.MajorActor.OwnedItems.Add(sword);
            return true;
        }

        /// <summary>
        /// Creates a new individual item with its own instance id. It builds the item's data map
        /// and adds it to the actor's item table, the global _itemsData and the model list.
        /// </summary>
        private static bool AddMakedGoods(Actor actor, ItemWrapper gd, AddGoodsInfo info)
        {
            var itemDatas = mSF.SF0._actorItemsData[actor.Id];
            // The counter is incremented before use, so the stored value is always the last id
            // given out. Example: _newItemId 1000 gives the item id 1001 and leaves 1001 stored.
            var iid = ++mSF.SF0._newItemId;
            DataShop isaveInfo = new DataShop();
            // Key 999 holds the template id as a string, which links this instance back to its
            // template.
            isaveInfo[999] = gd.Id.ToString();
            isaveInfo[902] = gd[902];
            isaveInfo[901] = gd[902];
            var itemsInfo = new Taiwu.Class.Goods(iid, itemDatas, isaveInfo);
            if (info.GoodsType.IsBook) itemsInfo.SetBookPages(info.BookPages);

            if (info.GoodsType.IsCricket)
            {
                try
                {
                    var crickets = TaiwuAssets.GetAssets(TaiwuAssets.Names.Cricket);
                    // Candidate crickets are those whose value 1 equals the requested level.
                    // Sorting by random numbers and taking First picks one of them at random.
                    var candidates = crickets.Where(x => x.Value.GetInt(1) == info.CricketLevl).ToArray();
                    var rand = new Random();
                    if (candidates.Length != 0)
                    {
                        var pick = (from x in candidates
                                    orderby rand.Next()
                                    select x).First();
                        // Secondary candidates need a higher value 2 than the chosen cricket and a
                        // key above 200. If any exist, a random one goes to 2002 and the first
                        // pick moves to 2003; if none exist, the first pick goes to 2002 alone.
                        var subs = from x in crickets
                                   where x.Value.GetInt(2) > pick.Value.GetInt(2) && x.Key > 200
                                   select x;

                        if (subs.Count() == 0)
                            isaveInfo[2002] = pick.Key.ToString();
                        else
                        {
                            var sub = (from x in subs
                                       orderby rand.Next()
                                       select x).First();

                            isaveInfo[2002] = sub.Key.ToString();
                            isaveInfo[2003] = pick.Key.ToString();
                        }
                        // Random.Next(6, 24) excludes the upper bound, so keys 902 and 901 both
                        // get a value from 6 to 23.
                        isaveInfo[902] = rand.Next(6, 24).ToString();
                        isaveInfo[901] = isaveInfo[902];
                    }
                }
                catch (Exception x)
                {
                    // A failure during cricket setup returns false before anything is added to the
                    // save or the model.
                    Logger.Write("AddGoods", x);
                    return false;
                }
            }
            if (info.GoodsType.IsWeapon)
            {
                // Attack ids are joined with "|"; for example ids 3 and 5 are stored as "3|5"
                // under key 7.
                itemsInfo.SetValue(7, string.Join("|", from x in info.AttackArray select x.Id), "AddMakedGoods");
            }
            if (info.GoodsType.IsPowerable && info.ItemPower != null)
            {
                itemsInfo.SetInt(504, info.ItemPower.Id, "AddMakedGoods");
            }
            // The instance id is added with a count of 1. Dictionary.Add throws if the id is
            // already present, so the counter above must stay ahead of existing ids.
            itemDatas.Add(iid, 1);
            mSF.SF0._itemsData.Add(iid, itemsInfo.GetSaveInfo());
            actor.OwnedItems.Add(itemsInfo);
            return true;
        }

        /// <summary>
        /// Removes an item from the actor's save table by its RecordKey and from the model list. It
        /// returns true even if the key was not present.
        /// </summary>
        public static bool RemoveGoods(Actor actor, Class.Goods gd)
        {
            if (actor == null || gd == null)
                return false;

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"RemoveGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "SF0 NoAccess");
                return false;
            }

            if (mSF.SF0._actorItemsData == null)
            {
                Logger.Write($"RemoveGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "_actorItemsData is null");
                return false;
            }

            if (!mSF.SF0._actorItemsData.ContainsKey(actor.Id))
            {
                Logger.Write($"RemoveGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "_actorItemsData 中不存在角色数据");
                // A missing table is created empty only so the Remove below has something to act
                // on.
                mSF.SF0._actorItemsData.Add(actor.Id, new Dictionary<int, int>());
            }
            var itemDatas = mSF.SF0._actorItemsData[actor.Id];
            itemDatas.Remove(gd.RecordKey);

            actor.OwnedItems.Remove(gd);
            Logger.Write($"RemoveGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", " 成功");
            return true;
        }

        /// <summary>
        /// Moves an item from its owner to an actor: its entry (record key and count) leaves the
        /// owner's table and joins the actor's, where a stack of the same key grows, and the model
        /// follows. It returns false when the owner's table does not hold the item.
        /// </summary>
        public static bool MoveGoods(Actor owner, Actor actor, Class.Goods gd)
        {
            if (owner == null || actor == null || gd == null)
                return false;

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"MoveGoods,Actor[{actor.Name}]({actor.Id}):{gd.Name}", "SF0 NoAccess");
                return false;
            }

            var actorItems = mSF.SF0._actorItemsData;
            if (actorItems == null || !actorItems.TryGetValue(owner.Id, out var ownerDatas) || !ownerDatas.TryGetValue(gd.RecordKey, out int count))
            {
                Logger.Write($"MoveGoods,Actor[{owner.Name}]({owner.Id}):{gd.Name}", "_actorItemsData 中不存在物品数据");
                return false;
            }
            if (!actorItems.ContainsKey(actor.Id))
                actorItems.Add(actor.Id, new Dictionary<int, int>());
            var itemDatas = actorItems[actor.Id];

            ownerDatas.Remove(gd.RecordKey);
            owner.OwnedItems.Remove(gd);
            // The actor's list is read before its table changes, since an empty list is built
            // from the table on reading.
            var goods = actor.OwnedItems.FirstOrDefault(x => x.RecordKey == gd.RecordKey);
            if (goods != null)
                goods.Amount += count;
            else
            {
                itemDatas.Add(gd.RecordKey, count);
                mSF.SF0._itemsData.TryGetValue(gd.RecordKey, out var itemReal);
                actor.OwnedItems.Add(new Class.Goods(gd.RecordKey, itemDatas, itemReal));
            }
            Logger.Write($"MoveGoods,Actor[{owner.Name}]({owner.Id})->Actor[{actor.Name}]({actor.Id}):{gd.Name}", " 成功");
            return true;
        }

        /// <summary>
        /// Moves an actor into another sect's group at the same position. _gangGroupData maps part
        /// to place to position to a list of actor ids.
        /// </summary>
        public static bool ChangeGang(Actor actor, Taiwu.Class.GangReal togang)
        {
            if (actor == null || togang == null)
                return false;

            if (!mSF.CanAccess("SF0"))
            {
                Logger.Write($"RemoveGoods,Actor[{actor.Name}]({actor.Id}):{togang.Name}", "SF0 NoAccess");
                return false;
            }

            var groups = mSF.SF0?._gangGroupData;
            if (groups == null)
                return false;

            // The actor is removed from the old group before the target is checked. A false return
            // can therefore follow a removal, with actor.Gang unchanged.
            if (groups.ContainsKey(actor.Gang.PartId))
            {
                if (groups[actor.Gang.PartId].ContainsKey(actor.Gang.PlaceId))
                    if (groups[actor.Gang.PartId][actor.Gang.PlaceId].ContainsKey(actor.GangPosition))
                        groups[actor.Gang.PartId][actor.Gang.PlaceId][actor.GangPosition].Remove(actor.Id);
            }

            var part = togang.PartId;
            var place = togang.PlaceId;
            // The target part and place must already exist. Only the position list is created when
            // it is missing.
            if (groups.ContainsKey(part))
                if (groups[part].ContainsKey(place))
                {
                    if (!groups[part][place].ContainsKey(actor.GangPosition))
                        groups[part][place].Add(actor.GangPosition, new List<int>());
                    if (groups[part][place].ContainsKey(actor.GangPosition))
                    {
                        groups[part][place][actor.GangPosition].Add(actor.Id);
                        actor.Gang = togang;
                        return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// All edits so far are only in memory; the save file is written here.
        /// </summary>
        public static void Save()
        {
            mSF.Save();
        }

        internal static void Clear()
        {
            mSF = null;
            mData = null;
        }

        /// <summary>
        /// mData is taken from TaiwuData.Current at bind time, so the model has to be loaded before
        /// Bind is called.
        /// </summary>
        internal static void Bind(SaveFile.SF sf)
        {
            mSF = sf;
            mData = TaiwuData.Current;
        }

        /// <summary>
        /// Empties one home building slot. It drops any expansion or worker entry for that slot and
        /// zeroes both leading values. It returns false for a slot outside HomeBuildingMap or on
        /// any error.
        /// </summary>
        public static bool DestroyBuilding(int place)
        {
            try
            {
                if (!(mData.HomeBuildingMap.Count > place))
                    return false;

                var bd = mData.HomeBuildingMap[place];
                // Each cleanup runs in its own try, so a missing expansion or worker table is
                // logged and the demolition still goes ahead.
                if (bd.IsExpending)
                {
                    try
                    {
                        mSF.SF0._manpowerHomeUpList[mData.HomeLocation.PartId][mData.HomeLocation.PlaceId].Remove(place);
                    }
                    catch (Exception x)
                    {
                        Logger.WriteException(x, "DestroyBuilding-Remove Expending");
                    }
                }
                if (bd.Worker != null)
                {
                    try
                    {
                        mSF.SF0._actorsWorkingData[mData.HomeLocation.PartId][mData.HomeLocation.PlaceId].Remove(place);
                    }
                    catch (Exception x)
                    {
                        Logger.WriteException(x, "DestroyBuilding-Remove Worker");
                    }
                }

                var build = mSF.SF2._homeBuildingsData[mData.HomeLocation.PartId][mData.HomeLocation.PlaceId];

                // Both value 0 and value 1 are set to zero, and the model slot is replaced with a
                // Building of id 0 built on the same array.
                build[place][0] = build[place][1] = 0;
                if (mData.HomeBuildingMap.Count > place) mData.HomeBuildingMap[place] = new Building(0, build[place]);
                return true;
            }
            catch (Exception x)
            {
                Logger.Write("DestroyBuilding", x);
                return false;
            }
        }

        /// <summary>
        /// Puts a new building into a home slot after the same expansion and worker cleanup as
        /// DestroyBuilding. Only value 0 is set to the new id, and value 1 keeps its old value.
        /// </summary>
        public static bool BuildBuilding(int place, BuildingWrapper buildingWrapper)
        {
            try
            {
                if (!(mData.HomeBuildingMap.Count > place))
                    return false;

                #region 解决工作人员及扩张问题
                var bd = mData.HomeBuildingMap[place];
                if (bd.IsExpending)
                {
                    try
                    {
                        mSF.SF0._manpowerHomeUpList[mData.HomeLocation.PartId][mData.HomeLocation.PlaceId].Remove(place);
                    }
                    catch (Exception x)
                    {
                        Logger.WriteException(x, "DestroyBuilding-Remove Expending");
                    }
                }
                if (bd.Worker != null)
                {
                    try
                    {
                        mSF.SF0._actorsWorkingData[mData.HomeLocation.PartId][mData.HomeLocation.PlaceId].Remove(place);
                    }
                    catch (Exception x)
                    {
                        Logger.WriteException(x, "DestroyBuilding-Remove Worker");
                    }
                }

                #endregion
                var build = mSF.SF2._homeBuildingsData[mData.HomeLocation.PartId][mData.HomeLocation.PlaceId];

                build[place][0] = buildingWrapper.Id;
                // The model slot is replaced so HomeBuildingMap matches the save array that was
                // just written.
                mData.HomeBuildingMap[place] = new Building(buildingWrapper.Id, build[place]);
                return true;
            }
            catch (Exception x)
            {
                Logger.Write("DestroyBuilding", x);
                return false;
            }
        }
    }
}
