/*
 * Turns a colour id from 0 to 9 into a brush from one of four shared ten-entry palettes, with the
 * face-part name given as the converter parameter. Several parts share a palette: Hair, Brow and
 * Mustache read Hair, while Eye, Mark and Dress read Eye. An unknown part name, a non-int value or
 * an id out of range gives null, and converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Taiwu;
using Taiwu.Class;

namespace TaiwuZD
{
	public class FaceColorConverter : IValueConverter
	{
		/// <summary>
		/// Convert checks a fixed bound of 9 rather than the array length, so each of the four
		/// palettes must keep at least ten brushes.
		/// </summary>
		public static SolidColorBrush[] Nose = {
			new SolidColorBrush(Color.FromRgb(0xD3, 0xB6, 0xA5)),
			new SolidColorBrush(Color.FromRgb(0xCE, 0xA5, 0x90)),
			new SolidColorBrush(Color.FromRgb(0xCA, 0x99, 0x80)),
			new SolidColorBrush(Color.FromRgb(0xC6, 0x94, 0x74)),
			new SolidColorBrush(Color.FromRgb(0xC2, 0x8C, 0x70)),
			new SolidColorBrush(Color.FromRgb(0xBE, 0x84, 0x5F)),
			new SolidColorBrush(Color.FromRgb(0xB9, 0x7C, 0x5B)),
			new SolidColorBrush(Color.FromRgb(0x9D, 0x5F, 0x3E)),
			new SolidColorBrush(Color.FromRgb(0x84, 0x52, 0x36)),
			new SolidColorBrush(Color.FromRgb(0x6B, 0x42, 0x2D))

		};
		public static SolidColorBrush[] Hair = {
			new SolidColorBrush(Color.FromRgb(0xC2, 0xC8, 0xCB)),
			new SolidColorBrush(Color.FromRgb(0x29, 0x29, 0x29)),
			new SolidColorBrush(Color.FromRgb(0x30, 0x21, 0x1F)),
			new SolidColorBrush(Color.FromRgb(0x38, 0x19, 0x0D)),
			new SolidColorBrush(Color.FromRgb(0x47, 0x31, 0x21)),
			new SolidColorBrush(Color.FromRgb(0xC4, 0x81, 0x7F)),
			new SolidColorBrush(Color.FromRgb(0x08, 0x29, 0x42)),
			new SolidColorBrush(Color.FromRgb(0x52, 0x00, 0x00)),
			new SolidColorBrush(Color.FromRgb(0x46, 0x29, 0x2D)),
			new SolidColorBrush(Color.FromRgb(0x1D, 0x2D, 0x29))
		};
		public static SolidColorBrush[] Eye = 	{
			new SolidColorBrush(Color.FromRgb(0xC6, 0xCE, 0xD3)),
			new SolidColorBrush(Color.FromRgb(0x29, 0x29, 0x29)),
			new SolidColorBrush(Color.FromRgb(0xA1, 0x8C, 0x7C)),
			new SolidColorBrush(Color.FromRgb(0x4B, 0x21, 0x11)),
			new SolidColorBrush(Color.FromRgb(0x74, 0x42, 0x19)),
			new SolidColorBrush(Color.FromRgb(0x8C, 0x31, 0x31)),
			new SolidColorBrush(Color.FromRgb(0xC6, 0x7C, 0x15)),
			new SolidColorBrush(Color.FromRgb(0x31, 0x63, 0xA5)),
			new SolidColorBrush(Color.FromRgb(0x19, 0x8C, 0x3E)),
			new SolidColorBrush(Color.FromRgb(0x7C, 0x3A, 0xA5))
		};
		public static SolidColorBrush[] Mouse =	{
			new SolidColorBrush(Color.FromRgb(0xc4, 0xa3, 0x9e)),
			new SolidColorBrush(Color.FromRgb(0xd0, 0x89, 0x7f)),
			new SolidColorBrush(Color.FromRgb(0xb6, 0x6b, 0x65)),
			new SolidColorBrush(Color.FromRgb(0xAD, 0x45, 0x58)),
			new SolidColorBrush(Color.FromRgb(0x9d, 0x45, 0x67)),
			new SolidColorBrush(Color.FromRgb(0x8c, 0x31, 0x31)),
			new SolidColorBrush(Color.FromRgb(0x9e, 0x38, 0x2c)),
			new SolidColorBrush(Color.FromRgb(0x84, 0x16, 0x02)),
			new SolidColorBrush(Color.FromRgb(0x52, 0x00, 0x00)),
			new SolidColorBrush(Color.FromRgb(0x42, 0x21, 0x19))
		};

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The parameter is matched through ToString, so any parameter type works. A null
			// parameter leaves target null and falls to the default case.
			var target = (parameter is null) ? null : parameter.ToString();
			// Only a boxed int is accepted; a long, a string or null skips to the final null.
			if (value is int _value)
			{
				// For example, 10 or -1 returns null here instead of indexing past a palette.
				if (_value > 9 || _value < 0) return null;
				switch (target)
				{
					case "Nose": return Nose[_value];
					// Brow and Mustache have no palette of their own and reuse the hair colours at
					// the same index.
					case "Hair": case "Brow": case "Mustache":return Hair[_value];
					case "Eye": case "Mark": case "Dress": return Eye[_value];
					case "Mouse": return Mouse[_value];
					default: return null;
				}
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The brushes cannot be mapped back to ids, so this converter only works in one
			// direction.
			throw new NotSupportedException();
		}
	}
}
