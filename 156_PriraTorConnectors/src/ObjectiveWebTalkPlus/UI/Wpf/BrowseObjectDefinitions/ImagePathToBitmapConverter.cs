/*
 * Turns a relative resource path from a node's ImagePath into a bitmap loaded from this assembly's
 * embedded resources. It is one-way only.
 */
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions
{
	public class ImagePathToBitmapConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type target_type, object parameter, CultureInfo culture)
		{
			if (value is string image_string)
			{
				string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
				return new BitmapImage(new Uri($"pack://application:,,,/{assemblyName};component/{image_string}"));
			}

			// A null or non-string value, such as a type with no mapped icon, produces no image.
			return null;
		}

		public object ConvertBack(object value, Type target_type, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
