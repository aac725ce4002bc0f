/*
 * Supplies the bindable book-page model and the WPF value converters the bag view binds to. The
 * level converters turn an item-type code into its name at that level. The sub-type converters
 * build the choice lists for the second and third levels from every known type triple. The
 * visibility converter hides a sub-level list while its parent selection is 0 ("all").
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace TaiwuZD
{
	#region Properties

	/// <summary>
	/// One page of a book being added, with change notification so page toggles update the view.
	/// </summary>
	public class BookPage : Taiwu.Class.BindableBase
	{
		int _Id;
		bool _IsMissing;

		public int Id { get { return this._Id; } set { this.SetProperty(ref this._Id, value); } }

		public bool IsMissing
		{
			get { return this._IsMissing; }
			set { this.SetProperty(ref this._IsMissing, value); }
		}

		/// <summary>
		/// Returns ten pages with Id 0–9, all marked present since IsMissing defaults to false.
		/// </summary>
		public static BookPage[] GetBook()
		{
			var bookPages = new BookPage[10];
			for (int i = 0; i < 10; i++)
			{
				bookPages[i] = new BookPage() { Id = i };
			}
			return bookPages;
		}
	}

	public class ItemTypeL0Converter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any value that is not an int passes through unchanged, as in the other converters
			// here.
			if (value is int code)
			{
				// Looks the code up in the first level of TypesData. The L1 and L2 converters use
				// the second and third levels.
				return Taiwu.Assets.GameAssets.TwItemTypes.TypesData[0][code];
			}
			else return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	public class ItemTypeL1Converter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is int code)
			{
				return Taiwu.Assets.GameAssets.TwItemTypes.TypesData[1][code];
			}
			else return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	public class ItemTypeL2Converter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is int code)
			{
				return Taiwu.Assets.GameAssets.TwItemTypes.TypesData[2][code];
			}
			else return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	public class ItemSubTypesConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is int code)
			{
				// Returns the distinct second-level codes of all type triples whose first level
				// equals code, for the second selection list.
				return Taiwu.Assets.GameAssets.TwItemTypes.All
							.Where(x => x[0] == code)
							.Select(x => x[1])
							.Distinct()
							.ToArray();
			}
			else return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class ItemSub2TypesConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Needs exactly the first and second level codes. Anything else returns the input
			// array unchanged.
			if (values == null || values.Length != 2 || Taiwu.Assets.GameAssets.TwItemTypes?.All == null) return values;
			try
			{
				// A null second level counts as 0. If either value is not an int, the cast throws,
				// and the catch logs it and returns an empty list.
				return Taiwu.Assets.GameAssets.TwItemTypes.All
									.Where(x => x[0] == (int)values[0] && x[1] == (int)(values[1] ?? 0))
									.Select(x => x[2])
									.Distinct()
									.ToArray();
			}
			catch (Exception ex)
			{
				Taiwu.Logger.WriteException(ex, "Convert"); 
				return new int[0];
			}
			
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class LvTypeVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is int code)
			{
				// Code 0 ("all") collapses the dependent list, and any other code shows it.
				return code == 0 ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
			}
			else return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	#endregion
}
