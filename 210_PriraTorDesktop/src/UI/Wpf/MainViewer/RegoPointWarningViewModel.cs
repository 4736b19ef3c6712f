/*
 * Holds the minimum number of points required and the number found. Each setter raises change
 * notification through the base class, so a bound warning view refreshes when either count
 * changes.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
	internal class RegoPointWarningViewModel : ObservableObject
	{
		#region Fields

		private int _minimumPointsRequired;
		private int _pointsFound;

		#endregion Fields


		#region Properties

		public int MinimumPointsRequired
		{
			get => _minimumPointsRequired;
			set => SetValueProperty(ref _minimumPointsRequired, value);
		}

		public int PointsFound
		{
			get => _pointsFound;
			set => SetValueProperty(ref _pointsFound, value);
		}

		#endregion Properties
	}
}
