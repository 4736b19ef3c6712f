/*
 * Bindable search operator choice with a display label; Value uses SetValueProperty for its
 * SearchOperator type, while DisplayName uses SetProperty.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
	public class SearchOperatorViewModel : ObservableObject
	{
		private SearchOperator _value;
		public SearchOperator Value
		{
			get => _value;
			set => this.SetValueProperty(ref _value, value);
		}

        private string _displayName;
        public string DisplayName
		{
			get => _displayName;
			set => SetProperty(ref _displayName, value);
		}
	}
}
