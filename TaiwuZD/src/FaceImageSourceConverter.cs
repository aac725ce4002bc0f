/*
 * Cuts one face-part portrait out of a sprite sheet held in GameAssets.FaceCache. The converter
 * parameter is the part number, and the bound values are the part item id, a colour id, a weight
 * and a gender; weight and gender choose which half of the cache is read. Each part kind has its
 * own grid of five columns and a fixed row count. The item id becomes a column and row, sometimes
 * after first choosing a sheet. A missing parameter, a mistyped value or an absent sheet gives
 * null instead of an image.
 */
namespace TaiwuZD
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;
    using Taiwu.Assets;
    using Taiwu.Class;

    /// <summary>
    /// 从角色外观信息+性别+发型类型+face.png取得对应图片资源
    /// </summary>
    public class FaceImageSourceConverter : IMultiValueConverter
    {
        /// <summary>
        /// </summary>
        /// <param name="values">[0]:id,[1]:colorid,[2]:weight,[3]:gender</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a non-blank string holding an integer, such as "3"; otherwise
            // the converter returns null.
            if (!(parameter is string partS) || string.IsNullOrWhiteSpace(partS)) return null;
            if (!int.TryParse(partS, out int partInt)) return null;
            if (values.Length != 4 || !(values[0] is int id
                && values[1] is int colorId
                && values[2] is int weight
                && values[3] is bool gender))
            {
                return null;
            }
            // gIndex is 1 when an even weight meets gender false or an odd weight meets gender
            // true, and 0 otherwise; weight 4 with true gives 0. A negative odd weight has
            // remainder -1 in C#, so it counts as even here.
            int gIndex = ((weight % 2 != 1) ^ gender) ? 1 : 0;
            // The cache is indexed by gIndex, then part number, then sheet number.
            if (GameAssets.FaceCache == null || !GameAssets.FaceCache.ContainsKey(gIndex)
                || !GameAssets.FaceCache[gIndex].ContainsKey(partInt)) return null;
            switch (partInt)
            {
                case (int)SearchType.Pupil:
                    if (!GameAssets.FaceCache[gIndex][partInt].ContainsKey(0)) return null;
                    BitmapImage bi8 = GameAssets.FaceCache[gIndex][partInt][0];
                    
                    // Cell sizes come from Width and Height, which are device-independent units,
                    // while Int32Rect is in pixels, so the grid arithmetic assumes the sheets are
                    // 96 dpi.
                    int width = (int)bi8.Width;
                    int height = (int)bi8.Height;
                    int x8 = 0;
                    int y8 = 0;
                    // Rows count from 1, and ids from 18 up are shifted by two cells. Id 7 gives
                    // row 2, column 2, and id 18 gives row 5, column 0, so row 0 and the last two
                    // cells of row 4 are never chosen. Id 37 is the largest that stays within nine
                    // rows.
                    if (id < 18)
                    {
                        x8 = id / 5 + 1;
                        y8 = id % 5;
                    }
                    else
                    {
                        x8 = (id + 2) / 5 + 1;
                        y8 = (id + 2) % 5;
                    }
                    // Integer division floors the cell size, so leftover pixels at the right and
                    // bottom edges are never cropped.
                    int w8 = width / 5;
                    int h8 = height / 9;
                    return new CroppedBitmap(bi8, new System.Windows.Int32Rect(y8 * w8, x8 * h8, w8, h8));
                case (int)SearchType.Eyebrow:
                    if (!GameAssets.FaceCache[gIndex][partInt].ContainsKey(0)) return null;
                    BitmapImage bi9 = GameAssets.FaceCache[gIndex][partInt][0];

                    double w9 = bi9.Width;
                    double h9 = bi9.Height;
                    // Single sheet with row id/5 and column id%5; id 12 gives row 2, column 2.
                    // Eleven rows hold ids 0 to 54.
                    int x9 = id / 5;
                    int y9 = id % 5;
                    int wid9 = (int)w9 / 5;
                    int hei9 = (int)h9 / 11;
                    return new CroppedBitmap(bi9, new System.Windows.Int32Rect(y9 * wid9, x9 * hei9, wid9, hei9));
                case (int)SearchType.Whisker:
                    if (!GameAssets.FaceCache[gIndex][partInt].ContainsKey(0)) return null;
                    BitmapImage bi10 = GameAssets.FaceCache[gIndex][partInt][0];

                    double w10 = bi10.Width;
                    double h10 = bi10.Height;
                    int x10 = id / 5;
                    int y10 = id % 5;
                    int wid10 = (int)w10 / 5;
                    // The same layout with six rows, so ids 0 to 29 fit.
                    int hei10 = (int)h10 / 6;
                    return new CroppedBitmap(bi10, new System.Windows.Int32Rect(y10 * wid10, x10 * hei10, wid10, hei10));
                case (int)SearchType.Hair:
                case (int)SearchType.Eyes:
                case (int)SearchType.Mouth:
                case (int)SearchType.Nose:
                case (int)SearchType.Beard:
                    // These parts spread ids over sheets of 15 cells in five columns and three
                    // rows: id 22 reads sheet 1, then cell 7, which is row 1, column 2.
                    if (!GameAssets.FaceCache[gIndex][partInt].ContainsKey(id / 15)) return null;
                    BitmapImage bi = GameAssets.FaceCache[gIndex][partInt][id / 15];
                    id = id % 15;
                    double w = bi.Width;
                    double h = bi.Height;
                    int x = id / 5;
                    int y = id % 5;
                    int wid = (int)w / 5;
                    int hei = (int)h / 3;
                    System.Windows.Int32Rect cropRect = new System.Windows.Int32Rect(y * wid, x * hei, wid, hei);
                    if (cropRect.X + cropRect.Width > w || cropRect.Y + cropRect.Height > h)
                    {
                        Console.WriteLine();
                    }
                    return new CroppedBitmap(bi, cropRect);
                case (int)SearchType.Ear:    //两只耳朵
                    // Ear sheets hold 10 cells in two rows, so id 13 reads sheet 1, then cell 3,
                    // which is row 0, column 3.
                    if (!GameAssets.FaceCache[gIndex][partInt].ContainsKey(id / 10)) return null;
                    BitmapImage bi3 = GameAssets.FaceCache[gIndex][partInt][id / 10];
                    id = id % 10;
                    double w3 = bi3.Width;
                    double h3 = bi3.Height;
                    int x3 = id / 5;
                    int y3 = id % 5;
                    int wid3 = (int)w3 / 5;
                    int hei3 = (int)h3 / 2;
                    return new CroppedBitmap(bi3, new System.Windows.Int32Rect(y3 * wid3, x3 * hei3, wid3, hei3));
                case (int)SearchType.Brow:  //眉毛
                    if (!GameAssets.FaceCache[gIndex][partInt].ContainsKey(0)) return null;
                    BitmapImage bi1 = GameAssets.FaceCache[gIndex][partInt][0];
                    int w1 = (int)bi1.Width;
                    int h1 = (int)bi1.Height;
                    // Only the left half of sheet 0 is returned, whatever the id.
                    return new CroppedBitmap(bi1, new System.Windows.Int32Rect(0, 0, w1 / 2, h1));
            }
            // Part numbers not covered by a case give null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
