/*
 * Bindable pair of a search field's value and display label, where both setters go through the
 * observable base's SetProperty.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
	public class SearchFieldViewModel : ObservableObject
	{
		private string _value;
		public string Value
		{
			get => _value;
			set => SetProperty(ref _value, value);
		}

		private string _displayName;
		public string DisplayName
		{
			get => _displayName;
			set => SetProperty(ref _displayName, value);
		}
	}
}
