/*
 * Models a character's face as eight parts, each with a part id and a colour id kept in range by
 * wrapping. FromString parses the two '|'-separated strings from the save, and ItemString and
 * ColorString rebuild them in the same orders, so parsing and rebuilding reproduce any in-range
 * input. Any change to a part raises FaceChanged or ColorChanged, which the owner uses to write
 * the strings back.
 */
namespace Taiwu.Class
{
    using System;
    using System.Linq;

    public class AppearanceItem : BindableBase
    {
        int _ItemId, _ColorId;

        public int ItemId
        {
            get => _ItemId; set
            {
                // Values wrap around the inclusive range 0 to MaxValue, so for Hair (55), 56
                // becomes 0 and -1 becomes 55. This also applies to ids parsed from the save.
                var id = value;
                if (id > this.MaxValue) id = 0;
                else if (id < 0) id = this.MaxValue;
                SetProperty(ref _ItemId, id);
            }
        }

        /// <summary>
        /// Colours wrap the same way within 0 to 9: 10 becomes 0 and -1 becomes 9.
        /// </summary>
        public int ColorId
        { get => _ColorId; set { var id = value; if (id > 9) id = 0; else if (id < 0) id = 9; SetProperty(ref _ColorId, id); } }

        public int MaxValue { get; private set; }

        public AppearanceItem(int maxValue)
        {
            this.MaxValue = maxValue;
        }
    }

    public class Appearance : BindableBase
    {
        public AppearanceItem Nose { get; private set; } = new AppearanceItem(45);
        public AppearanceItem Eye { get; private set; } = new AppearanceItem(45);
        public AppearanceItem Mouse { get; private set; } = new AppearanceItem(45);
        public AppearanceItem Mark { get; private set; } = new AppearanceItem(30);
        public AppearanceItem Hair { get; private set; } = new AppearanceItem(55);
        public AppearanceItem Brow { get; private set; } = new AppearanceItem(45);
        public AppearanceItem Mustache { get; private set; } = new AppearanceItem(30);
        public AppearanceItem Dress { get; private set; } = new AppearanceItem(37);

        public Appearance()
        {
            this.Nose.PropertyChanged += Item_PropertyChanged;
            this.Eye.PropertyChanged += Item_PropertyChanged;
            this.Mouse.PropertyChanged += Item_PropertyChanged;
            this.Mark.PropertyChanged += Item_PropertyChanged;
            this.Hair.PropertyChanged += Item_PropertyChanged;
            this.Brow.PropertyChanged += Item_PropertyChanged;
            this.Mustache.PropertyChanged += Item_PropertyChanged;
            this.Dress.PropertyChanged += Item_PropertyChanged;
        }

        public static Appearance FromString(string face, string color)
        {
            var fs = face.Split(new char[] { '|' });
            var cs = color.Split(new char[] { '|' });
            var a = new Appearance();
            // Unless both strings have exactly eight fields, every part stays at zero. int.Parse
            // throws on a non-numeric field.
            if (fs.Length != 8 || !(cs.Length == 8)) return a;
            int[] fi = fs.Select(x => int.Parse(x)).ToArray();
            int[] ci = cs.Select(x => int.Parse(x)).ToArray();
            // The face string is ordered Dress, Nose, Mark, Eye, Brow, Mouse, Mustache, Hair, and
            // the colour string Nose, Brow, Eye, Mouse, Mustache, Mark, Hair, Dress, matching
            // ItemString and ColorString.
            a.Nose.ItemId = fi[1];
            a.Nose.ColorId = ci[0];
            a.Eye.ItemId = fi[3];
            a.Eye.ColorId = ci[2];
            a.Mouse.ItemId = fi[5];
            a.Mouse.ColorId = ci[3];
            a.Mark.ItemId = fi[2];
            a.Mark.ColorId = ci[5];
            a.Hair.ItemId = fi[7];
            a.Hair.ColorId = ci[6];
            a.Brow.ItemId = fi[4];
            a.Brow.ColorId = ci[1];
            a.Mustache.ItemId = fi[6];
            a.Mustache.ColorId = ci[4];
            a.Dress.ItemId = fi[0];
            a.Dress.ColorId = ci[7];

            return a;
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // SetProperty notifies only on a real change, so setting a part to its current id
            // raises neither event.
            if (e.PropertyName == nameof(AppearanceItem.ItemId)) FaceChanged?.Invoke();
            if (e.PropertyName == nameof(AppearanceItem.ColorId)) ColorChanged?.Invoke();
        }

        public string ItemString()
        {
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}",
                Dress.ItemId, Nose.ItemId, Mark.ItemId, Eye.ItemId, Brow.ItemId,
                Mouse.ItemId, Mustache.ItemId, Hair.ItemId);
        }

        public string ColorString()
        {
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}",
                Nose.ColorId, Brow.ColorId, Eye.ColorId, Mouse.ColorId, Mustache.ColorId, Mark.ColorId, Hair.ColorId, Dress.ColorId);
        }

        public event FaceChangedHandler FaceChanged;

        public event ColorChangedHandler ColorChanged;

        public delegate void ColorChangedHandler();
        public delegate void FaceChangedHandler();
    }

}
