/*
 * The face sheets of GameAssets (net48 only, since they are WPF images): FaceCache[gender index]
 * [part][sheet], read from a Face folder in the working directory when it is there, one PNG a
 * sheet as Face\{gender index}\{part}_{sheet}.png. FaceImageSourceConverter cuts the parts out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace Taiwu.Assets
{
    public static partial class GameAssets
    {
        public static Dictionary<int, Dictionary<int, Dictionary<int, BitmapImage>>> FaceCache { get; private set; }
            = new Dictionary<int, Dictionary<int, Dictionary<int, BitmapImage>>>();

        static partial void LoadFaces()
        {
            var dir = new DirectoryInfo("Face");
            if (!dir.Exists) return;
            foreach (var file in dir.GetFiles("*.png", SearchOption.AllDirectories))
            {
                var parts = Path.GetFileNameWithoutExtension(file.Name).Split('_');
                if (!int.TryParse(file.Directory.Name, out int gender) || parts.Length != 2
                    || !int.TryParse(parts[0], out int part) || !int.TryParse(parts[1], out int sheet))
                    continue;
                try
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(file.FullName);
                    image.EndInit();
                    image.Freeze();
                    if (!FaceCache.ContainsKey(gender)) FaceCache.Add(gender, new Dictionary<int, Dictionary<int, BitmapImage>>());
                    if (!FaceCache[gender].ContainsKey(part)) FaceCache[gender].Add(part, new Dictionary<int, BitmapImage>());
                    FaceCache[gender][part][sheet] = image;
                }
                catch (Exception e)
                {
                    Logger.Write(nameof(LoadFaces), e);
                }
            }
        }
    }
}
