/*
 * Value converters that turn save-game location data into text or a brush for display. A Location
 * resolves either to a region name from the PartWorldMap asset table or to a sect name found by
 * searching TaiwuData.Current.AllGangs. Another converter exposes only a location's PlaceId, and
 * an integer level picks one of nine brushes from the application resources. Values of an
 * unexpected type mostly pass through unchanged, and none of the converters supports converting
 * back.
 */
namespace TaiwuZD
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Taiwu;
    using Taiwu.Assets;
    using Taiwu.Class;
    public class Location2NameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Location location)
            {
                // Only PartId is used; the row's first string is the name, and a part id absent
                // from the table gives an empty string.
                int partid = location.PartId;
                return TaiwuAssets.GetAssets(TaiwuAssets.Names.PartWorldMap).ContainsKey(partid) ? TaiwuAssets.GetAssets(TaiwuAssets.Names.PartWorldMap)[partid][0] : string.Empty;
            }
            else return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Looks up a gang by position: the array overload expects part id then place id, and the
    /// single-value overload expects a Location.
    /// </summary>
    public class PlaceId2NameConverter : IValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both entries must be boxed ints; anything else, such as an unset binding value,
            // gives an empty string.
            if (values[0] is int partId && values[1] is int placeId)
            {
                // Returns the name of the first gang whose PartId and PlaceId both match, or null
                // when none matches or AllGangs is null.
                return TaiwuData.Current.AllGangs?.FirstOrDefault(x => x.PartId == partId && x.PlaceId == placeId)?.Name;

            }
            else return string.Empty;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is Location location)) return value;
            // Matching relies on Location's == operator; with no match the result is null rather
            // than an empty string.
            return TaiwuData.Current.AllGangs?.FirstOrDefault(x => x.Location == location)?.Name;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class LocationChangeConverter : IValueConverter
    {
        //LocationChange->int
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Non-Location values are returned as they are.
            if (value is Location location) return location.PlaceId;
            else return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class BrushLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Levels 1 to 9 map to the resources BrushL1 to BrushL9, so 4 gives BrushL4; any other
            // int, or a non-int, gives black. A resource that is not a SolidColorBrush comes back
            // as null through the as-cast.
            if (value is int level)
            {
                switch (level)
                {
                    case 1: return Application.Current.Resources["BrushL1"] as System.Windows.Media.SolidColorBrush;
                    case 2: return Application.Current.Resources["BrushL2"] as System.Windows.Media.SolidColorBrush;
                    case 3: return Application.Current.Resources["BrushL3"] as System.Windows.Media.SolidColorBrush;
                    case 4: return Application.Current.Resources["BrushL4"] as System.Windows.Media.SolidColorBrush;
                    case 5: return Application.Current.Resources["BrushL5"] as System.Windows.Media.SolidColorBrush;
                    case 6: return Application.Current.Resources["BrushL6"] as System.Windows.Media.SolidColorBrush;
                    case 7: return Application.Current.Resources["BrushL7"] as System.Windows.Media.SolidColorBrush;
                    case 8: return Application.Current.Resources["BrushL8"] as System.Windows.Media.SolidColorBrush;
                    case 9: return Application.Current.Resources["BrushL9"] as System.Windows.Media.SolidColorBrush;
                    default: break;
                }
            }
            return System.Windows.Media.Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
