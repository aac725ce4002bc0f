/*
 * Holds the choices for one goods entry to add, as bindable properties that raise change notices
 * through SetProperty. These cover type, amount, stacking, ten book pages, insect level, item
 * power and six attack types. SetAttack fills the attack types from a |-separated list of ids
 * looked up in GameAssets.AttackType.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Taiwu.Assets;

namespace Taiwu.Class
{
    public class AddGoodsInfo : BindableBase
    {
        private TwItemType2 _GoodsType = new TwItemType2(0, 0, 0);
        public TwItemType2 GoodsType
        {
            get
            {
                return _GoodsType;
            }
            set
            {
                SetProperty(ref _GoodsType, value);
            }
        }
        private int _Amount = 1;
        public int Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                SetProperty(ref _Amount, value);
            }
        }
        private bool _IsStacked = false;
        public bool IsStacked
        {
            get
            {
                return _IsStacked;
            }
            set
            {
                SetProperty(ref _IsStacked, value);
            }
        }

        /// <summary>
        /// Each instance gets its own ten pages from GetBook. The array is fixed, and only the page
        /// values change.
        /// </summary>
        public BookPage[] BookPages { get; private set; } = BookPage.GetBook();

        private int _CricketLevl = 9;
        public int CricketLevl
        {
            get
            {
                return _CricketLevl;
            }
            // Clamped to 8 or 9, so 5 becomes 8 and 12 becomes 9.
            set { SetProperty(ref _CricketLevl, Math.Max(8, Math.Min(9, value))); }
        }


        private ObservableCollection<AttackType> _AttackArray = new ObservableCollection<AttackType>();
        public ObservableCollection<AttackType> AttackArray
        {
            get { return _AttackArray; }
            private set { SetProperty(ref _AttackArray, value); }
        }

        private AttackType[] _AttackAvaliable;
        public AttackType[] AttackAvaliable
        {
            get { return _AttackAvaliable; }
            set { SetProperty(ref _AttackAvaliable, value); }
        }
        /// <summary>
        /// Sets the attack choices from text such as 1|3|1: duplicates are dropped, non-numeric
        /// parts are ignored, and ids 1 and 3 are looked up as the available types. Six slots are
        /// then each filled with a random available type, with repeats allowed. Blank text gives
        /// six null slots and no available types, while text with no valid ids leaves AttackArray
        /// as it was.
        /// </summary>
        public void SetAttack(string v)
        {
            if (string.IsNullOrWhiteSpace(v))
            {
                AttackArray = new ObservableCollection<AttackType>(new AttackType[6]);
                AttackAvaliable = new AttackType[0];
            }
            else
            {
                var vs = v.Split('|').Distinct().ToArray();
                var values = new System.Collections.Generic.List<int>();
                foreach (var item in vs)
                {
                    if (int.TryParse(item, out int result))
                        values.Add(result);
                }
                // A new Random is created on every call and seeded from the clock.
                var r = new Random();
                AttackAvaliable = values.Select(x => GameAssets.AttackType[x]).ToArray();
                if (AttackAvaliable.Length != 0)
                    AttackArray = new ObservableCollection<AttackType>(new[]
                    {
                        AttackAvaliable[r.Next(AttackAvaliable.Length)],
                        AttackAvaliable[r.Next(AttackAvaliable.Length)],
                        AttackAvaliable[r.Next(AttackAvaliable.Length)],
                        AttackAvaliable[r.Next(AttackAvaliable.Length)],
                        AttackAvaliable[r.Next(AttackAvaliable.Length)],
                        AttackAvaliable[r.Next(AttackAvaliable.Length)]
                    });
            }
        }

        private ItemPower _ItemPower;
        public ItemPower ItemPower
        {
            get
            {
                return _ItemPower;
            }
            set { SetProperty(ref _ItemPower, value); }
        }
    }
}
