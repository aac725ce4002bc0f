/*
 * Wraps one character's raw record, a dictionary of numbered fields, and exposes it as bindable
 * properties that read through GetInt/GetValue and write back through SetInt/SetValue. Most scalar
 * properties map one field each, while Level, Title, Name and the two bonus values are computed
 * from fields plus lookups in the TaiwuAssets tables. The collections (features, items, techniques
 * and social links) are built lazily on first read from dictionaries the constructor receives.
 * RoleFeatures and Appearance write edits back to their fields through change events, so those
 * handlers must stay attached after the initial load.
 */
namespace Taiwu.Class
{
    #region using
    using Taiwu.Assets;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using static Taiwu.Assets.TaiwuAssets;
    #endregion

    /// <summary>
    /// 村民
    /// </summary>
    public class Actor : DataWrapper
    {
        #region 内部类

        #region Exchange

        private class Exchange
        {
            /// <summary>
            /// Digit characters indexed by their value, so chineseNumber[7] is the character for
            /// seven.
            /// </summary>
            static string[] chineseNumber = new string[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

            /// <summary>
            /// Builds the spelling digit by digit: from 100 on it adds the hundreds digit and its
            /// marker, for a nonzero tens digit that digit and its marker (a zero one between
            /// hundreds and units gives the zero character), then a nonzero units digit. For 345
            /// that gives the characters for 3, hundred, 4, ten, 5; 105 gives 1, hundred, 0, 5, and
            /// 0 gives zero. Anything above 999 returns the ten-thousand character alone.
            /// </summary>
            public static string Num2Chinese(int num)
            {
                // 万级的不要
                if (num > 999)
                    return "万";
                else
                {
                    string r = "";
                    if (num >= 100)
                        r = r + chineseNumber[num / 100] + "百";
                    if (num / 10 % 10 != 0)
                        r = r + chineseNumber[num / 10 % 10] + "十";
                    else if (num >= 100 && num % 10 != 0)
                        r = r + chineseNumber[0];
                    if (num % 10 != 0 || num == 0)
                        r = r + chineseNumber[num % 10];
                    return r;
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// 现实里的等级
        /// </summary>
        int _GangPosition = -1;
        Location _Location;
        /// <summary>
        /// These backing collections start empty and are filled on the first read of their
        /// property. An empty collection is what triggers the load, so one that is still empty
        /// after loading is rebuilt from the source data on every read.
        /// </summary>
        ObservableCollection<int> _RoleFeatures = new ObservableCollection<int>();
        ObservableCollection<Goods> _OwnItems = new ObservableCollection<Goods>();
        GangReal _Gang;
        ObservableCollection<GongFaWrapper> _OwnedGongFas = new ObservableCollection<GongFaWrapper>();
        Dictionary<int, List<int>> _ActorLife;
        ObservableCollection<ActorSocialRecord> _Socials = new ObservableCollection<ActorSocialRecord>();
        Appearance _Appearance;

        public int Id { get; private set; }

        public bool IsMajor { get; private set; }

        #region 属性集

        /// <summary>
        /// These hold the dictionaries passed to the constructor. Nothing here copies them, so the
        /// collection getters below read the caller's instances and, for technique pages, add to
        /// them.
        /// </summary>
        private Dictionary<int, int> myGoodsData { get; set; }

        private Dictionary<int, Dictionary<int, string>> allItemsData { get; set; }

        private SortedDictionary<int, int[]> myGongFaData { get; set; }

        private Dictionary<int, int[]> myGongFaBookPages { get; set; }

        private Dictionary<int, List<int>> myActorLife { get; set; }

        private SortedDictionary<int, List<int>> allActorSocialData { get; set; }

        private Dictionary<int, List<int[]>> allActorLifeMassage { get; set; }

        #endregion

        #region 绑定属性

        public Location Location
        {
            get => _Location;
            set => SetProperty(ref _Location, value);
        }


        /// <summary>
        /// Keeps the rank locally rather than in RawData, and also raises Gang so that bindings
        /// depending on the faction refresh. Title uses it as a column key into the rank-title
        /// table, and -1 means no rank was set.
        /// </summary>
        public int GangPosition { get => _GangPosition; set { SetProperty(ref _GangPosition, value); Raise(nameof(Gang)); } }

        public GangReal Gang
        {
            get => _Gang;
            set
            {
                SetProperty(ref _Gang, value);
                // After the local field is set, the faction's Id is written to raw field 19, which
                // GangId reads back.
                SetInt(19, value.Id, nameof(Gang));
            }
        }

        public int GangId
        {
            get => GetInt(19);
        }

        public string Title
        {
            get
            {
                if (Gang == null) return string.Empty;
                var title = string.Empty;
                var g = TaiwuAssets.GetAssets(Names.PresetGang);
                var groupid = Gang.TypeId;
                if (g.ContainsKey(groupid))
                {
                    // Three chained table lookups: the preset faction row for Gang.TypeId gives a
                    // group id in column 110, that group's row gives a title id in the column
                    // numbered by GangPosition, and column 1001 of the title row holds the text.
                    var titlegid = int.Parse(g[groupid][110]);
                    var d = TaiwuAssets.GetAssets(Names.GangGroup);
                    if (d.ContainsKey(titlegid) && d[titlegid].ContainsKey(this.GangPosition))
                    {
                        var titleid = int.Parse(d[titlegid][this.GangPosition]);
                        var l = TaiwuAssets.GetAssets(Names.GangGroupValue);
                        if (l.ContainsKey(titleid))
                            return l[titleid][1001];
                    }
                }
                // If a table lacks its key, or the group's row has no column for the rank (-1 when
                // none was set), the numeric rank is shown instead, e.g. "3".
                return GangPosition.ToString();
            }
        }





        /// <summary>
        /// 等级越低越厉害
        /// </summary>
        public int Level { get => 10 - GetInt(20); set => SetInt(20, 10 - value, nameof(Level)); }
        #endregion

        #region 集合属性
        public ObservableCollection<int> RoleFeatures
        {
            get
            {
                // Field 101 is a '|'-separated id list. "0" entries and anything that is not an
                // integer are dropped, so "0|12|40" becomes 12, 40.
                if (_RoleFeatures.Count == 0)
                {
                    var rf = GetValue(101);
                    if (string.IsNullOrWhiteSpace(rf)) return _RoleFeatures;
                    var fs = rf.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        foreach (var item in fs)
                        {
                            if (item == "0") continue;
                            int n;
                            if (int.TryParse(item, out n))
                                _RoleFeatures.Add(n);
                        }
                    }
                    catch (Exception x)
                    {
                        Logger.Write("LoadRoleFeatures", x);
                    }
                }
                return _RoleFeatures;
            }
        }

        /// <summary>
        /// 仅主角有
        /// </summary>
        public ObservableCollection<Goods> OwnedItems
        {
            get
            {
                // Built only when item data was supplied. Each entry of myGoodsData becomes one
                // Goods that shares that dictionary and receives its row from allItemsData, or
                // null when the item has no row.
                if (_OwnItems.Count == 0 && myGoodsData != null)
                {
                    foreach (var kv in myGoodsData)
                    {
                        // Keys 0 to 2 are skipped and never become Goods.
                        if (kv.Key < 3) continue;
                        Dictionary<int, string> it = null;
                        if (allItemsData.ContainsKey(kv.Key)) it = allItemsData[kv.Key];
                        _OwnItems.Add(new Goods(kv.Key, myGoodsData, it));
                    }
                }
                return _OwnItems;
            }

        }

        /// <summary>
        /// 仅主角有
        /// </summary>
        public ObservableCollection<GongFaWrapper> OwnedGongFas
        {
            get
            {
                if (_OwnedGongFas.Count == 0 && myGongFaData != null)
                {
                    foreach (var item in myGongFaData)
                    {
                        var key = item.Key;
                        int[] page = null;
                        // Only the major character gets book pages. A missing entry is created as
                        // ten zeroes and stored in myGongFaBookPages, so the GongFaReal and the
                        // dictionary hold the same array; other actors pass null.
                        if (this.IsMajor)
                        {
                            if (!this.myGongFaBookPages.ContainsKey(key))
                                this.myGongFaBookPages.Add(key, new int[10]);
                            page = myGongFaBookPages[key];
                        }

                        _OwnedGongFas.Add(new GongFaReal(key, item.Value, page));
                    }
                }
                return _OwnedGongFas;
            }
        }

        public Dictionary<int, List<int>> ActorLife
        { get => myActorLife; }

        /// <summary>
        /// 关系网的
        /// </summary>
        public ObservableCollection<ActorSocialRecord> Socials
        {
            get
            {
                if (_Socials.Count == 0)
                {
                    {
                        // For each relation key in myActorLife and each record id under it, every
                        // actor id listed for that record in allActorSocialData becomes one
                        // ActorSocialRecord. With life {5: [100]} and social {100: [Id, 42]}, the
                        // result is one record with RelationId 5, RecordId 100 and ActorId 42.
                        foreach (var rr in myActorLife)
                            foreach (var item in rr.Value)
                            {
                                if (allActorSocialData.ContainsKey(item))
                                {
                                    foreach (var ss in allActorSocialData[item])
                                    {
                                        if (Id == ss)
                                            // 自己本来就是this的链接字号
                                            continue;
                                        var r = new ActorSocialRecord();
                                        r.RecordId = item;
                                        r.RelationId = rr.Key;
                                        r.ActorId = ss;
                                        r.ThisActor = this;
                                        _Socials.Add(r);
                                    }
                                }

                            }
                    }
                }
                return _Socials;
            }
        }
        #endregion

        #region 构造函数
        internal Actor(int id
            , bool isMajor
            , Dictionary<int, string> raw
            , Dictionary<int, int> itemdata
            , Dictionary<int, Dictionary<int, string>> allitems
            , SortedDictionary<int, int[]> gongfa
            , Dictionary<int, int[]> _gongFaBookPages
            , Dictionary<int, List<int>> _actorLife
            , Dictionary<int, List<int[]>> _actorLifeMassage
            , SortedDictionary<int, List<int>> _actorSocialData

            ) : base(raw, true)
        {
            Id = id;
            IsMajor = isMajor;
            allItemsData = allitems;
            allActorLifeMassage = _actorLifeMassage;
            // RoleFeatures is read before the handler is attached, so loading field 101 fills the
            // collection without writing anything back. Later adds and removes then rewrite field
            // 101.
            RoleFeatures.CollectionChanged += RoleFeatures_CollectionChanged;
            myGoodsData = itemdata;
            myGongFaData = gongfa;
            myGongFaBookPages = _gongFaBookPages;
            myActorLife = _actorLife;
            allActorSocialData = _actorSocialData;
        }
        #endregion

        /// <summary>
        /// Returns RawData as the record to save.
        /// </summary>
        public Dictionary<int, string> GetSaveInfo()
        {
            return this.RawData;
        }

        public Dictionary<int, string> DebugInfo
        {
            get
            {
                var di = new Dictionary<int, string>();
                // Keys listed in tr are left out, and the remaining RawData entries are added in
                // ascending key order. Many of the listed keys are the ones this class's
                // properties already read.
                var tr = new int[] { 0, 3, 4, 5, 10, 11, 12, 13, 15, 16, 18, 29, 61, 62, 63, 64, 65, 66, 101, 202, 203, 301, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 401, 402, 403, 404, 405, 406, 407, 501, 502, 503, 504, 505, 506, 507, 508, 509, 510, 511, 512, 513, 514, 515, 516, 551, 601, 602, 603, 604, 605, 606, 607, 608, 609, 610, 611, 612, 613, 614, 651, 706, 901, 902, 903, 904, 905, 995, 996 };
                foreach (var k in RawData.Keys.OrderBy(x => x).ToArray())
                {
                    if (!tr.Contains(k)) di.Add(k, RawData[k]);
                }
                return di;
            }
        }

        #region 绑定字段

        public string FirstName
        {
            get
            {


                // A cached surname wins over everything; it is a surname resolved from the table,
                // or the one the setter last stored.
                if (HasCache("FirstName"))
                    return GetCache("FirstName").ToString();
                var fn = GetValue(5);
                // Field 5 holds a surname as text and takes precedence over the id in field 29.
                if (fn != null) return fn;
                // Field 29 is an id into GAActorSurname. A missing field gives "[未知]", and an id
                // absent from the table gives "[MODDED]".
                var i = GetInt(29, -1);
                if (i == -1) return "[未知]";
                if (TaiwuAssets.GAActorSurname.ContainsKey(i))
                {
                    var s = TaiwuAssets.GAActorSurname[i];
                    SetCache("FirstName", s);
                    return s;
                }
                else
                    return "[MODDED]";
            }
            set
            {
                // The value is written in whichever form the record already uses. With field 5
                // present, its text is replaced; with field 29 present, a matching surname stores
                // its id and any other text goes to field 5 instead. If neither field exists,
                // nothing is stored. The cache takes what is stored before the change is raised.
                if (RawData.ContainsKey(5) || RawData.ContainsKey(29))
                    SetCache("FirstName", value);
                if (RawData.ContainsKey(5))
                {
                    SetValue(5, value);
                }
                else if (RawData.ContainsKey(29))
                {
                    // FirstOrDefault returns a default pair with a null Value when no surname
                    // matches, so comparing Value to the input tells a real match from none.
                    var fn = TaiwuAssets.GAActorSurname.FirstOrDefault(x => x.Value == value);
                    if (fn.Value == value)
                        SetInt(29, fn.Key);
                    else
                        SetValue(5, value);
                }
                Raise(nameof(Name));
            } }

        /// <summary>
        /// Name is built from FirstName and LastName, so it is raised here too.
        /// </summary>
        public string LastName { get => GetValue(0); set { SetValue(0, value); Raise(nameof(Name)); } }

        /// <summary>
        /// 组合Name
        /// </summary>
        public string Name { get => FirstName + LastName; }

        /// <summary>
        /// Both bonus values look up their row by Age, so they are raised on every age change.
        /// </summary>
        public int Age { get => GetInt(11); set { SetInt(11, value); Raise(nameof(JyjcValue)); Raise(nameof(GfjcValue)); } }

        /// <summary>
        /// Ages below 15 count as a child; 15 is already an adult.
        /// </summary>
        public bool IsChild => Age < 15;

        /// <summary>
        /// 生命值，0表示死去
        /// </summary>
        public bool IsDead => Health == 0;

        /// <summary>
        /// 生命值，0表示死去
        /// </summary>
        public int Health { get => GetInt(12); set { SetInt(12, value); Raise(nameof(IsDead)); } }

        /// <summary>
        /// 生命上限
        /// A maximum set below Health lowers Health to it.
        /// </summary>
        public int MaxHealth { get => GetInt(13); set { SetInt(13, value); if (Health > MaxHealth) Health = MaxHealth; } }

        /// <summary>
        /// 性别编号,奇数为男，偶数为女
        /// </summary>
        public int SexId { get => GetInt(997); set => SetInt(997, value); }

        /// <summary>
        /// An odd SexId means male. Setting the current value does nothing; switching to male
        /// decrements (2 to 1) and switching to female increments (1 to 2), so the id stays within
        /// its pair.
        /// </summary>
        public bool IsMale { get => SexId % 2 == 1; set { if (IsMale == value) return; if (value)SexId--; else SexId++; } }

        /// <summary>
        /// Any nonzero value in field 17 reads as true, and writes store 1 or 0.
        /// </summary>
        public bool SexReverse { get => GetInt(17) != 0; set => SetInt(17, value ? 1 : 0); }

        /// <summary>
        /// 认知程度
        /// </summary>
        public int Cognitive { get => GetInt(205); set => SetInt(205, value); }
        public int Degree { get => GetInt(901); set => SetInt(901, value); }
        public int InternalPower { get => GetInt(706); set => SetInt(706, value); }
        public int IPRed { get => GetInt(902); set => SetInt(902, value); }
        public int IPGreen { get => GetInt(903); set => SetInt(903, value); }
        public int IPYellow { get => GetInt(904); set => SetInt(904, value); }
        public int IPPurple { get => GetInt(905); set => SetInt(905, value); }
        public int Reputation { get => GetInt(18); set => SetInt(18, value); }
        public int Mood { get => GetInt(4); set => SetInt(4, value); }
        public int Favor { get => GetInt(3); set => SetInt(3, value); }
        public int Like { get => GetInt(202); set => SetInt(202, value); }
        public int Abhor { get => GetInt(203); set => SetInt(203, value); }
        public int Charm { get => GetInt(15); set => SetInt(15, value); }

        public int GoodEvil { get => GetInt(16); set => SetInt(16, value); }

        /// <summary>
        /// 积蓄秘笈
        /// </summary>
        public ChengShuXing JiyiJiaCheng
        {
            // Field 551 is cast to ChengShuXing without a range check. The setter raises JyjcValue
            // because that value depends on this choice.
            get => (ChengShuXing)GetInt(551);
            set { SetInt(551, (int)value); Raise(nameof(JyjcValue)); }
        }
        /// <summary>
        /// 实际加成值
        /// </summary>
        public int JyjcValue
        {
            get
            {
                // Looks up Age in the Age table: Early reads column 3, Late reads column 4, any
                // other value gives 0, and an age with no row gives -1. For age 20 with Early, the
                // result is column 3 of row 20.
                var g = TaiwuAssets.GetAssets(Names.Age);
                if (g.ContainsKey(Age))
                {
                    if (JiyiJiaCheng == Class.ChengShuXing.Early)
                        return g[Age].GetInt(3);
                    else if (JiyiJiaCheng == Class.ChengShuXing.Late)
                        return g[Age].GetInt(4);
                    else
                        return 0;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// 创功法
        /// </summary>
        public ChengShuXing GongfaJiaCheng
        {
            get => (ChengShuXing)GetInt(651);
            // Raises GfjcValue, which reads this value.
            set { SetInt(651, (int)value); Raise(nameof(GfjcValue)); }
        }
        /// <summary>
        /// 实际加成值
        /// </summary>
        public int GfjcValue
        {
            get
            {
                // Uses the same scheme as JyjcValue, with column 6 for Early and column 7 for
                // Late, and -1 when Age has no row.
                var g = TaiwuAssets.GetAssets(Names.Age);
                if (g.ContainsKey(Age))
                {
                    if (GongfaJiaCheng == Class.ChengShuXing.Early)
                        return g[Age].GetInt(6);
                    else if (GongfaJiaCheng == ChengShuXing.Late)
                        return g[Age].GetInt(7);
                    else
                        return 0;
                }
                else
                    return -1;
            }
        }

        #region 先天属性
        /// <summary>
        /// Six base attributes, one raw field each from 61 to 66.
        /// </summary>
        public int BILI { get => GetInt(61); set => SetInt(61, value); }
        public int TIZHI { get => GetInt(62); set => SetInt(62, value); }
        public int LIMIN { get => GetInt(63); set => SetInt(63, value); }
        public int GENGGU { get => GetInt(64); set => SetInt(64, value); }
        public int WUXING { get => GetInt(65); set => SetInt(65, value); }
        public int DINGLI { get => GetInt(66); set => SetInt(66, value); }
        #endregion

        #region 技艺
        /// <summary>
        /// Sixteen skill values stored in consecutive fields 501 to 516.
        /// </summary>
        public int JYQing { get => GetInt(501); set => SetInt(501, value); }
        public int JYQi { get => GetInt(502); set => SetInt(502, value); }
        public int JYShu { get => GetInt(503); set => SetInt(503, value); }
        public int JYHua { get => GetInt(504); set => SetInt(504, value); }
        public int JYShuShu { get => GetInt(505); set => SetInt(505, value); }
        public int JYPingJian { get => GetInt(506); set => SetInt(506, value); }
        public int JYDuanZao { get => GetInt(507); set => SetInt(507, value); }
        public int JYZhiMu { get => GetInt(508); set => SetInt(508, value); }
        public int JYYiShu { get => GetInt(509); set => SetInt(509, value); }
        public int JYDuShu { get => GetInt(510); set => SetInt(510, value); }
        public int JYZhiJing { get => GetInt(511); set => SetInt(511, value); }
        public int JYQiaoJiang { get => GetInt(512); set => SetInt(512, value); }
        public int JYDaoFa { get => GetInt(513); set => SetInt(513, value); }
        public int JYFoXue { get => GetInt(514); set => SetInt(514, value); }
        public int JYChuYi { get => GetInt(515); set => SetInt(515, value); }
        public int JYZaXue { get => GetInt(516); set => SetInt(516, value); }
        #endregion

        #region 熟练度
        /// <summary>
        /// Fourteen combat proficiencies stored in fields 601 to 614.
        /// </summary>
        public int WXNeiGong { get => GetInt(601); set => SetInt(601, value); }
        public int WXShenFa { get => GetInt(602); set => SetInt(602, value); }
        public int WXJueJi { get => GetInt(603); set => SetInt(603, value); }
        public int WXZhangFa { get => GetInt(604); set => SetInt(604, value); }
        public int WXZhiFa { get => GetInt(605); set => SetInt(605, value); }
        public int WXTuiFa { get => GetInt(606); set => SetInt(606, value); }
        public int WXAnQi { get => GetInt(607); set => SetInt(607, value); }
        public int WXJianFa { get => GetInt(608); set => SetInt(608, value); }
        public int WXDaoFa { get => GetInt(609); set => SetInt(609, value); }
        public int WXChangBing { get => GetInt(610); set => SetInt(610, value); }
        public int WXQiMen { get => GetInt(611); set => SetInt(611, value); }
        public int WXRuanBing { get => GetInt(612); set => SetInt(612, value); }
        public int WXYuShe { get => GetInt(613); set => SetInt(613, value); }
        public int WXYueQi { get => GetInt(614); set => SetInt(614, value); }
        #endregion

        #region 村庄资产
        /// <summary>
        /// Village resources stored in fields 401 to 407.
        /// </summary>
        public int Food { get => GetInt(401); set => SetInt(401, value); }

        public int Wood { get => GetInt(402); set => SetInt(402, value); }

        public int Stone { get => GetInt(403); set => SetInt(403, value); }

        public int Herb { get => GetInt(404); set => SetInt(404, value); }

        public int Fabric { get => GetInt(405); set => SetInt(405, value); }

        public int Money { get => GetInt(406); set => SetInt(406, value); }

        public int Prestige { get => GetInt(407); set => SetInt(407, value); }
        #endregion

        /// <summary>
        /// Eight '|'-separated face part ids, which Appearance parses and rewrites.
        /// </summary>
        public string Face { get => GetValue(995); set => SetValue(995, value); }

        /// <summary>
        /// Eight '|'-separated colour ids, in the order Appearance.ColorString writes them.
        /// </summary>
        public string Complexion { get => GetValue(996); set => SetValue(996, value); }

        public Appearance Appearance
        {
            get
            {
                // Built once from Face and Complexion. The handlers are attached after FromString,
                // so parsing never writes back; each later part or colour change regenerates the
                // whole string into field 995 or 996.
                if (_Appearance == null)
                {
                    _Appearance = Appearance.FromString(Face, Complexion);
                    _Appearance.FaceChanged += () => { Face = _Appearance.ItemString(); };
                    _Appearance.ColorChanged += () => { Complexion = _Appearance.ColorString(); };
                }
                return _Appearance;
            }
        }
        #endregion


        private void RoleFeatures_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or replace rewrites field 101 with a leading "0", so features 12 and
            // 40 give "0|12|40". An emptied list gives "0|", which parses back to no features.
            // The backing list is read, since the property would reload an emptied list from the
            // field it is about to replace.
            SetValue(101, "0|" + string.Join("|", _RoleFeatures));
        }
    }

}
