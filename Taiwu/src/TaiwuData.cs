/*
 * The editor's model of one open save. Open reads the save folder into an SF, builds the model
 * from it and from the loaded tables, makes it Current and binds Mod to both. The model holds the
 * save's own dictionaries and arrays, not copies, so an edit through it lands in the save: one
 * Actor per _actorsData entry, the gangs, the map parts, the home's buildings and the main actor's
 * skills.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Taiwu.Class;
using Taiwu.SaveFile;

namespace Taiwu
{
    public class TaiwuData : BindableBase
    {
        /// <summary>
        /// An empty model (no actors, no current actor) until Open replaces it, so the views can
        /// read it before a save is open.
        /// </summary>
        public static TaiwuData Current { get; private set; } = new TaiwuData(null);

        /// <summary>
        /// Opens a save folder; see SF for its files. A section that could not be read leaves its
        /// part of the model empty.
        /// </summary>
        public static TaiwuData Open(string saveFolder)
        {
            var sf = new SF(saveFolder);
            Current = new TaiwuData(sf);
            Mod.Bind(sf);
            return Current;
        }

        private Actor _CurrentActor;

        public List<Actor> AllActors { get; } = new List<Actor>();
        public Actor MajorActor { get; private set; }
        public Actor CurrentActor
        {
            get => _CurrentActor;
            set => SetProperty(ref _CurrentActor, value);
        }
        public List<GangReal> AllGangs { get; } = new List<GangReal>();
        public ObservableCollection<SkillReal> MajorActorSkills { get; } = new ObservableCollection<SkillReal>();
        public List<PartMapWrapper> PartMaps { get; } = new List<PartMapWrapper>();
        public Location HomeLocation { get; private set; }
        /// <summary>
        /// One Building per slot of the home place, in slot order, so the index is the slot.
        /// </summary>
        public ObservableCollection<Building> HomeBuildingMap { get; } = new ObservableCollection<Building>();

        public Actor FindActor(int id)
        {
            return AllActors.FirstOrDefault(x => x.Id == id);
        }

        private TaiwuData(SF sf)
        {
            var f0 = sf?.SF0;
            if (f0 == null) return;
            var f8 = sf.SF8;

            foreach (var gang in f0._gangData)
                AllGangs.Add(new GangReal(gang.Key, gang.Value));

            // Who stands where (SF7) and who holds which gang position, by actor id.
            var places = new Dictionary<int, Location>();
            if (sf.SF7 != null)
                foreach (var part in sf.SF7.WorldMapActorData)
                    foreach (var place in part.Value)
                        foreach (var id in place.Value)
                            places[id] = new Location { PartId = part.Key, PlaceId = place.Key };
            var positions = new Dictionary<int, int>();
            foreach (var part in f0._gangGroupData)
                foreach (var place in part.Value)
                    foreach (var position in place.Value)
                        foreach (var id in position.Value)
                            positions[id] = position.Key;

            foreach (var record in f0._actorsData)
            {
                var id = record.Key;
                var actor = new Actor(id, id == f0._mainActorId, record.Value
                    , Get(f0._actorItemsData, id), f0._itemsData
                    , Get(f0._actorGongFas, id), f0._gongFaBookPages
                    , Get(f8?._actorLife, id) ?? new Dictionary<int, List<int>>()
                    , f8?._actorLifeMassage, f0._actorSocialData);
                if (actor.IsMajor)
                {
                    actor.Location = new Location { PartId = f0._partId, PlaceId = f0._placeId };
                    MajorActor = actor;
                }
                else
                    actor.Location = Get(places, id);
                var gang = AllGangs.FirstOrDefault(x => x.Id == actor.GangId);
                if (gang != null) actor.Gang = gang;
                if (positions.TryGetValue(id, out int gangPosition)) actor.GangPosition = gangPosition;
                AllActors.Add(actor);
            }

            foreach (var world in f0._baseWorldData)
                foreach (var part in world.Value)
                    PartMaps.Add(new PartMapWrapper(part.Key, part.Value));

            var home = sf.SF2?._homeBuildingsData.SelectMany(part => part.Value.Select(place => new { Part = part.Key, Place = place.Key, Slots = place.Value })).FirstOrDefault();
            if (home != null)
            {
                HomeLocation = new Location { PartId = home.Part, PlaceId = home.Place };
                var expanding = Get(Get(f0._manpowerHomeUpList, home.Part), home.Place);
                var working = Get(Get(f0._actorsWorkingData, home.Part), home.Place);
                foreach (var slot in home.Slots.OrderBy(x => x.Key))
                {
                    HomeBuildingMap.Add(new Building(slot.Value[0], slot.Value)
                    {
                        IsExpending = expanding?.ContainsKey(slot.Key) == true,
                        Worker = working != null && working.TryGetValue(slot.Key, out int worker) ? FindActor(worker) : null
                    });
                }
            }

            foreach (var skill in f0._actorSkills)
                MajorActorSkills.Add(new SkillReal(skill.Key, skill.Value, Get(f0._skillBookPages, skill.Key)));
        }

        private static T Get<T>(IDictionary<int, T> data, int key) where T : class
        {
            return data != null && data.TryGetValue(key, out var value) ? value : null;
        }
    }
}
