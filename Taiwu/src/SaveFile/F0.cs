/*
 * Holds the main world state and moves it between a JSON mapping and a versioned binary layout.
 * FillData gives every collection field an empty instance. SaveV1 writes a six-byte header, the
 * version number 1, then every field in a fixed order. Load checks that version and hands the
 * reader to LoadV1, which reads the fields back in the same order. Values are tied to fields only
 * by their position in the stream, so the write order in SaveV1 and the read order in LoadV1 must
 * stay identical, or every later field shifts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Taiwu.SaveFile
{
    /// <summary>
    /// Fields are public, and both the JSON mapping and the binary methods read and write them
    /// directly.
    /// </summary>
    public class F0
    {
        /// <summary>
        /// The scalars up to _homeFavorAdd are written directly by BinaryWriter, each int as four
        /// bytes, in declaration order.
        /// </summary>
        public int _year;
        public int _samsara;
        /// <summary>
        /// The JSON key keeps the spelling "_mianActorId" while the field is _mainActorId; changing
        /// the attribute would make existing JSON skip this field.
        /// </summary>
        [JsonProperty("_mianActorId")]
        public int _mainActorId;
        public string _mainActorName;
        public string _playTime;
        public string _playerSeatName;
        public int _gameLine;
        public int _randSeedValue;
        public int _taiWuShop;
        public int _worldXXLevel;
        public int _homeFavorAdd;
        public Dictionary<int, Dictionary<int, int[]>> _foodUPList;
        public Dictionary<int, Dictionary<int, int[]>> _woodUPList;
        public Dictionary<int, Dictionary<int, int[]>> _stoneUPList;
        public Dictionary<int, Dictionary<int, int[]>> _silkUPList;
        public Dictionary<int, Dictionary<int, int[]>> _herbalUPList;
        public Dictionary<int, Dictionary<int, int[]>> _moneyUPList;
        public Dictionary<int, Dictionary<int, int[]>> _manpowerUseList;
        public Dictionary<int, Dictionary<int, Dictionary<int, int>>> _manpowerHomeUseList;
        public Dictionary<int, Dictionary<int, Dictionary<int, int>>> _manpowerHomeUpList;
        public Dictionary<int, Dictionary<int, Dictionary<int, int>>> _manpowerHomeRemoveList;
        public Dictionary<int, Dictionary<int, int[]>> _backManpowerList;
        /// <summary>
        /// From here on, JsonProperty attributes map keys ending in "Date" onto fields ending in
        /// "Data". SaveV1 and LoadV1 use the fields directly and ignore these attributes, so only
        /// the JSON form depends on them.
        /// </summary>
        [JsonProperty("_baseWorldDate")]
        public Dictionary<int, Dictionary<int, int[]>> _baseWorldData;
        [JsonProperty("_gangDate")]
        public Dictionary<int, Dictionary<int, string>> _gangData;
        [JsonProperty("_gangGroupDate")]
        public Dictionary<int, Dictionary<int, Dictionary<int, List<int>>>> _gangGroupData;
        [JsonProperty("_baseHomeDate")]
        public Dictionary<int, Dictionary<int, int>> _baseHomeData;
        [JsonProperty("_homeShopBootysDate")]
        public Dictionary<int, Dictionary<int, Dictionary<int, List<int[]>>>> _homeShopBootysData;
        [JsonProperty("_homeShopSaveMassagesDate")]
        public Dictionary<int, Dictionary<int, Dictionary<int, List<string[]>>>> _homeShopSaveMassagesData;
        [JsonProperty("_itemsDate")]
        public Dictionary<int, Dictionary<int, string>> _itemsData;
        [JsonProperty("_actorItemsDate")]
        public Dictionary<int, Dictionary<int, int>> _actorItemsData;
        [JsonProperty("_actorBookDate")]
        public Dictionary<int, List<int>> _actorBookData;
        [JsonProperty("_actorShopDate")]
        public Dictionary<int, Dictionary<int, int>> _actorShopData;
        [JsonProperty("_itemsChangeDate")]
        public Dictionary<int, Dictionary<int, int>> _itemsChangeData;
        public List<int> _lateDeleteItems;
        [JsonProperty("_actorsDate")]
        public Dictionary<int, Dictionary<int, string>> _actorsData;
        /// <summary>
        /// SortedDictionary keeps its keys in ascending order, so enumerating it visits entries by
        /// increasing key whatever the insertion order.
        /// </summary>
        [JsonProperty("_actorSocialDate")]
        public SortedDictionary<int, List<int>> _actorSocialData;
        public List<int> _deadActors;
        /// <summary>
        /// The field and the JSON key share the same leading spelling; the attribute only swaps the
        /// ending.
        /// </summary>
        [JsonProperty("_acotrTeamDate")]
        public List<int> _acotrTeamData;
        [JsonProperty("_actorFamilyDate")]
        public List<int> _actorFamilyData;
        [JsonProperty("_actorsWorkingDate")]
        public Dictionary<int, Dictionary<int, Dictionary<int, int>>> _actorsWorkingData;
        [JsonProperty("_actorStudyDate")]
        public Dictionary<int, List<int[]>> _actorStudyData;
        public SortedDictionary<int, int[]> _actorSkills;
        public Dictionary<int, SortedDictionary<int, int[]>> _actorGongFas;
        public Dictionary<int, Dictionary<int, int[]>> _actorEquipGongFas;
        /// <summary>
        /// With no attribute here, the JSON key is the field name exactly as written.
        /// </summary>
        public Dictionary<int, Dictionary<int, int[]>> _mianActorEquipGongFas;
        [JsonProperty("_actorInjuryDate")]
        public Dictionary<int, Dictionary<int, int>> _actorInjuryData;
        public Dictionary<int, List<int>> _actorTalkFavor;
        public Dictionary<int, int[]> _gongFaBookPages;
        public Dictionary<int, int[]> _skillBookPages;
        [JsonProperty("_cricketBoxDate")]
        public Dictionary<int, int[]> _cricketBoxData;
        public List<int[]> _eventId;
        /// <summary>
        /// FillData does not create these two arrays or _nameIndex, so on a fresh instance they
        /// stay null until they are loaded or assigned.
        /// </summary>
        public int[] _storyShopLevel;
        public int[] _storyShopMoney;
        public List<int> _xxPartIds;
        public List<int> _xxEnemyAtPlace;
        [JsonProperty("_missionDate")]
        public SortedDictionary<int, int[]> _missionData;
        public Dictionary<int, int[]> _xxPointValue;
        public List<int> _xxList;
        public List<int> _runEnemys;
        public Dictionary<int, Dictionary<int, List<int[]>>> _actorGetScore;
        public int _mianActorEquipGongFaIndex;
        public int _addSkillStudyValue;
        public int _addGongFaStudyValue;
        public int _dayTime;
        public int _dayTrun;
        public int _gongFaExperienceP;
        public int _newItemId;
        public int _newActorId;
        public int _worldId;
        public int _partId;
        public int _placeId;
        public int _buyStudyValue;
        public int _getQuquTrun;
        public string _killActorName;
        public int _xxComeTyp;
        /// <summary>
        /// BinaryWriter writes each bool as a single byte.
        /// </summary>
        public bool _makePower;
        public bool _readPower;
        public bool _mapHealing1;
        public bool _mapHealing2;
        public int[] _nameIndex;
        public Dictionary<int, List<int>> _endNameIndex;
        public Dictionary<int, List<int>> _badPlaceIds;

        /// <summary>
        /// Replaces every collection field with a new empty instance and drops any previous
        /// contents. Scalars, strings and the three int[] fields keep their values. Calling it on a
        /// fresh instance before SaveV1 means the collection fields are not null when they reach
        /// SaveHelper.Save.
        /// </summary>
        public void FillData()
        {
            _foodUPList = new Dictionary<int, Dictionary<int, int[]>>();
            _woodUPList = new Dictionary<int, Dictionary<int, int[]>>();
            _stoneUPList = new Dictionary<int, Dictionary<int, int[]>>();
            _silkUPList = new Dictionary<int, Dictionary<int, int[]>>();
            _herbalUPList = new Dictionary<int, Dictionary<int, int[]>>();
            _moneyUPList = new Dictionary<int, Dictionary<int, int[]>>();
            _manpowerUseList = new Dictionary<int, Dictionary<int, int[]>>();
            _manpowerHomeUseList = new Dictionary<int, Dictionary<int, Dictionary<int, int>>>();
            _manpowerHomeUpList = new Dictionary<int, Dictionary<int, Dictionary<int, int>>>();
            _manpowerHomeRemoveList = new Dictionary<int, Dictionary<int, Dictionary<int, int>>>();
            _backManpowerList = new Dictionary<int, Dictionary<int, int[]>>();
            _baseWorldData = new Dictionary<int, Dictionary<int, int[]>>();
            _gangData = new Dictionary<int, Dictionary<int, string>>();
            _gangGroupData = new Dictionary<int, Dictionary<int, Dictionary<int, List<int>>>>();
            _baseHomeData = new Dictionary<int, Dictionary<int, int>>();
            _homeShopBootysData = new Dictionary<int, Dictionary<int, Dictionary<int, List<int[]>>>>();
            _homeShopSaveMassagesData = new Dictionary<int, Dictionary<int, Dictionary<int, List<string[]>>>>();
            _itemsData = new Dictionary<int, Dictionary<int, string>>();
            _actorItemsData = new Dictionary<int, Dictionary<int, int>>();
            _actorBookData = new Dictionary<int, List<int>>();
            _actorShopData = new Dictionary<int, Dictionary<int, int>>();
            _itemsChangeData = new Dictionary<int, Dictionary<int, int>>();
            _lateDeleteItems = new List<int>();
            _actorsData = new Dictionary<int, Dictionary<int, string>>();
            _actorSocialData = new SortedDictionary<int, List<int>>();
            _deadActors = new List<int>();
            _acotrTeamData = new List<int>();
            _actorFamilyData = new List<int>();
            _actorsWorkingData = new Dictionary<int, Dictionary<int, Dictionary<int, int>>>();
            _actorStudyData = new Dictionary<int, List<int[]>>();
            _actorSkills = new SortedDictionary<int, int[]>();
            _actorGongFas = new Dictionary<int, SortedDictionary<int, int[]>>();
            _actorEquipGongFas = new Dictionary<int, Dictionary<int, int[]>>();
            _mianActorEquipGongFas = new Dictionary<int, Dictionary<int, int[]>>();
            _actorInjuryData = new Dictionary<int, Dictionary<int, int>>();
            _actorTalkFavor = new Dictionary<int, List<int>>();
            _gongFaBookPages = new Dictionary<int, int[]>();
            _skillBookPages = new Dictionary<int, int[]>();
            _cricketBoxData = new Dictionary<int, int[]>();
            _eventId = new List<int[]>();
            _xxPartIds = new List<int>();
            _xxEnemyAtPlace = new List<int>();
            _missionData = new SortedDictionary<int, int[]>();
            _xxPointValue = new Dictionary<int, int[]>();
            _xxList = new List<int>();
            _runEnemys = new List<int>();
            _actorGetScore = new Dictionary<int, Dictionary<int, List<int[]>>>();
            _endNameIndex = new Dictionary<int, List<int>>();
            _badPlaceIds = new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Reads fields in exactly the order SaveV1 writes them, starting at the first byte after
        /// the version number. Each out argument assigns the field, so collections created earlier
        /// by FillData are replaced, not merged.
        /// </summary>
        private void LoadV1(BinaryReader br)
        {
            // These are the same eleven leading scalars and strings that SaveV1 writes with
            // BinaryWriter.
            SaveHelper.Load(br, out _year);
            SaveHelper.Load(br, out _samsara);
            SaveHelper.Load(br, out _mainActorId);
            SaveHelper.Load(br, out _mainActorName);
            SaveHelper.Load(br, out _playTime);
            SaveHelper.Load(br, out _playerSeatName);
            SaveHelper.Load(br, out _gameLine);
            SaveHelper.Load(br, out _randSeedValue);
            SaveHelper.Load(br, out _taiWuShop);
            SaveHelper.Load(br, out _worldXXLevel);
            SaveHelper.Load(br, out _homeFavorAdd);
            // The collections from here through _actorGetScore match the SaveHelper.Save calls in
            // SaveV1 one for one.
            SaveHelper.Load(br, out _foodUPList);
            SaveHelper.Load(br, out _woodUPList);
            SaveHelper.Load(br, out _stoneUPList);
            SaveHelper.Load(br, out _silkUPList);
            SaveHelper.Load(br, out _herbalUPList);
            SaveHelper.Load(br, out _moneyUPList);
            SaveHelper.Load(br, out _manpowerUseList);
            SaveHelper.Load(br, out _manpowerHomeUseList);
            SaveHelper.Load(br, out _manpowerHomeUpList);
            SaveHelper.Load(br, out _manpowerHomeRemoveList);
            SaveHelper.Load(br, out _backManpowerList);
            SaveHelper.Load(br, out _baseWorldData);
            SaveHelper.Load(br, out _gangData);
            SaveHelper.Load(br, out _gangGroupData);
            SaveHelper.Load(br, out _baseHomeData);
            SaveHelper.Load(br, out _homeShopBootysData);
            SaveHelper.Load(br, out _homeShopSaveMassagesData);
            SaveHelper.Load(br, out _itemsData);
            SaveHelper.Load(br, out _actorItemsData);
            SaveHelper.Load(br, out _actorBookData);
            SaveHelper.Load(br, out _actorShopData);
            SaveHelper.Load(br, out _itemsChangeData);
            SaveHelper.Load(br, out _lateDeleteItems);
            SaveHelper.Load(br, out _actorsData);
            SaveHelper.Load(br, out _actorSocialData);
            SaveHelper.Load(br, out _deadActors);
            SaveHelper.Load(br, out _acotrTeamData);
            SaveHelper.Load(br, out _actorFamilyData);
            SaveHelper.Load(br, out _actorsWorkingData);
            SaveHelper.Load(br, out _actorStudyData);
            SaveHelper.Load(br, out _actorSkills);
            SaveHelper.Load(br, out _actorGongFas);
            SaveHelper.Load(br, out _actorEquipGongFas);
            SaveHelper.Load(br, out _mianActorEquipGongFas);
            SaveHelper.Load(br, out _actorInjuryData);
            SaveHelper.Load(br, out _actorTalkFavor);
            SaveHelper.Load(br, out _gongFaBookPages);
            SaveHelper.Load(br, out _skillBookPages);
            SaveHelper.Load(br, out _cricketBoxData);
            SaveHelper.Load(br, out _eventId);
            SaveHelper.Load(br, out _storyShopLevel);
            SaveHelper.Load(br, out _storyShopMoney);
            SaveHelper.Load(br, out _xxPartIds);
            SaveHelper.Load(br, out _xxEnemyAtPlace);
            SaveHelper.Load(br, out _missionData);
            SaveHelper.Load(br, out _xxPointValue);
            SaveHelper.Load(br, out _xxList);
            SaveHelper.Load(br, out _runEnemys);
            SaveHelper.Load(br, out _actorGetScore);
            // Back to plain values: thirteen ints, then a string, an int and four bools, before
            // the last three collections.
            SaveHelper.Load(br, out _mianActorEquipGongFaIndex);
            SaveHelper.Load(br, out _addSkillStudyValue);
            SaveHelper.Load(br, out _addGongFaStudyValue);
            SaveHelper.Load(br, out _dayTime);
            SaveHelper.Load(br, out _dayTrun);
            SaveHelper.Load(br, out _gongFaExperienceP);
            SaveHelper.Load(br, out _newItemId);
            SaveHelper.Load(br, out _newActorId);
            SaveHelper.Load(br, out _worldId);
            SaveHelper.Load(br, out _partId);
            SaveHelper.Load(br, out _placeId);
            SaveHelper.Load(br, out _buyStudyValue);
            SaveHelper.Load(br, out _getQuquTrun);
            SaveHelper.Load(br, out _killActorName);
            SaveHelper.Load(br, out _xxComeTyp);
            SaveHelper.Load(br, out _makePower);
            SaveHelper.Load(br, out _readPower);
            SaveHelper.Load(br, out _mapHealing1);
            SaveHelper.Load(br, out _mapHealing2);
            // The tail is an int array and two dictionaries. Nothing is read after them, so any
            // trailing bytes in the data are left unread.
            SaveHelper.Load(br, out _nameIndex);
            SaveHelper.Load(br, out _endNameIndex);
            SaveHelper.Load(br, out _badPlaceIds);
        }

        /// <summary>
        /// Fills this instance from a whole file image in the form SaveV1 produces. Only the
        /// version at offset 6 is checked. If it is not 1, nothing is read and the fields keep
        /// their previous values.
        /// </summary>
        public void Load(byte[] fileData)
        {
            var reader = new BinaryReader(new MemoryStream(fileData));
            // Skips the 4-byte int and 2-byte ushort that SaveV1 writes first (4 + 2 = 6), landing
            // on the version; those six bytes are not compared with anything.
            reader.BaseStream.Position = 6;
            // Reads bytes 6 and 7 as a little-endian ushort. Data shorter than 8 bytes makes this
            // throw EndOfStreamException.
            var ver = reader.ReadUInt16();
            if (ver != 1) { throw new Exception("存档损坏"); }
            // On return, the stream sits just past _badPlaceIds.
            LoadV1(reader);
            reader.Close();
        }

        /// <summary>
        /// Serializes the whole instance into a new byte array: the header, version 1, then each
        /// field in the order LoadV1 reads it. BinaryWriter.Write(string) throws
        /// ArgumentNullException on null, so _mainActorName, _playTime, _playerSeatName and
        /// _killActorName must be set before calling this.
        /// </summary>
        public byte[] SaveV1()
        {
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            // The header is a 4-byte int and a 2-byte ushort, six bytes that Load skips by
            // position.
            bw.Write(1095005023);
            bw.Write((ushort)16724);
            // The version goes at offset 6; Load accepts only 1 here and passes the reader to
            // LoadV1.
            bw.Write((ushort)1);
            bw.Write(_year);
            bw.Write(_samsara);
            bw.Write(_mainActorId);
            // Strings are written as a length prefix followed by UTF-8 bytes, the default encoding
            // of this BinaryWriter.
            bw.Write(_mainActorName);
            bw.Write(_playTime);
            bw.Write(_playerSeatName);
            bw.Write(_gameLine);
            bw.Write(_randSeedValue);
            bw.Write(_taiWuShop);
            bw.Write(_worldXXLevel);
            bw.Write(_homeFavorAdd);
            // Each collection is first passed to SaveHelper.Save, and the result goes to bw.Write;
            // LoadV1 reads the same position back with SaveHelper.Load.
            bw.Write(SaveHelper.Save(_foodUPList));
            bw.Write(SaveHelper.Save(_woodUPList));
            bw.Write(SaveHelper.Save(_stoneUPList));
            bw.Write(SaveHelper.Save(_silkUPList));
            bw.Write(SaveHelper.Save(_herbalUPList));
            bw.Write(SaveHelper.Save(_moneyUPList));
            bw.Write(SaveHelper.Save(_manpowerUseList));
            bw.Write(SaveHelper.Save(_manpowerHomeUseList));
            bw.Write(SaveHelper.Save(_manpowerHomeUpList));
            bw.Write(SaveHelper.Save(_manpowerHomeRemoveList));
            bw.Write(SaveHelper.Save(_backManpowerList));
            bw.Write(SaveHelper.Save(_baseWorldData));
            bw.Write(SaveHelper.Save(_gangData));
            bw.Write(SaveHelper.Save(_gangGroupData));
            bw.Write(SaveHelper.Save(_baseHomeData));
            bw.Write(SaveHelper.Save(_homeShopBootysData));
            bw.Write(SaveHelper.Save(_homeShopSaveMassagesData));
            bw.Write(SaveHelper.Save(_itemsData));
            bw.Write(SaveHelper.Save(_actorItemsData));
            bw.Write(SaveHelper.Save(_actorBookData));
            bw.Write(SaveHelper.Save(_actorShopData));
            bw.Write(SaveHelper.Save(_itemsChangeData));
            bw.Write(SaveHelper.Save(_lateDeleteItems));
            bw.Write(SaveHelper.Save(_actorsData));
            bw.Write(SaveHelper.Save(_actorSocialData));
            bw.Write(SaveHelper.Save(_deadActors));
            bw.Write(SaveHelper.Save(_acotrTeamData));
            bw.Write(SaveHelper.Save(_actorFamilyData));
            bw.Write(SaveHelper.Save(_actorsWorkingData));
            bw.Write(SaveHelper.Save(_actorStudyData));
            bw.Write(SaveHelper.Save(_actorSkills));
            bw.Write(SaveHelper.Save(_actorGongFas));
            bw.Write(SaveHelper.Save(_actorEquipGongFas));
            bw.Write(SaveHelper.Save(_mianActorEquipGongFas));
            bw.Write(SaveHelper.Save(_actorInjuryData));
            bw.Write(SaveHelper.Save(_actorTalkFavor));
            bw.Write(SaveHelper.Save(_gongFaBookPages));
            bw.Write(SaveHelper.Save(_skillBookPages));
            bw.Write(SaveHelper.Save(_cricketBoxData));
            bw.Write(SaveHelper.Save(_eventId));
            bw.Write(SaveHelper.Save(_storyShopLevel));
            bw.Write(SaveHelper.Save(_storyShopMoney));
            bw.Write(SaveHelper.Save(_xxPartIds));
            bw.Write(SaveHelper.Save(_xxEnemyAtPlace));
            bw.Write(SaveHelper.Save(_missionData));
            bw.Write(SaveHelper.Save(_xxPointValue));
            bw.Write(SaveHelper.Save(_xxList));
            bw.Write(SaveHelper.Save(_runEnemys));
            bw.Write(SaveHelper.Save(_actorGetScore));
            // Plain values resume here, in the same order as in LoadV1.
            bw.Write(_mianActorEquipGongFaIndex);
            bw.Write(_addSkillStudyValue);
            bw.Write(_addGongFaStudyValue);
            bw.Write(_dayTime);
            bw.Write(_dayTrun);
            bw.Write(_gongFaExperienceP);
            bw.Write(_newItemId);
            bw.Write(_newActorId);
            bw.Write(_worldId);
            bw.Write(_partId);
            bw.Write(_placeId);
            bw.Write(_buyStudyValue);
            bw.Write(_getQuquTrun);
            // _killActorName is the only string in this second run of values, between _getQuquTrun
            // and _xxComeTyp.
            bw.Write(_killActorName);
            bw.Write(_xxComeTyp);
            bw.Write(_makePower);
            bw.Write(_readPower);
            bw.Write(_mapHealing1);
            bw.Write(_mapHealing2);
            bw.Write(SaveHelper.Save(_nameIndex));
            bw.Write(SaveHelper.Save(_endNameIndex));
            bw.Write(SaveHelper.Save(_badPlaceIds));
            // Flush pushes any buffered output into the MemoryStream before its contents are
            // copied.
            bw.Flush();
            // ToArray copies only the bytes written, not the stream's spare capacity, and runs
            // before Close disposes the writer and the stream.
            var bs = stream.ToArray();
            bw.Close();
            return bs;
        }

    }

}
