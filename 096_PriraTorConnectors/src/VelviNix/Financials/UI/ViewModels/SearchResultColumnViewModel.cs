/*
 * Describes one result column by its display Name and its MemberName, both set through
 * ObservableObject's SetProperty.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.VelviNix.Financials.UI.ViewModels
{
	public class SearchResultColumnViewModel : ObservableObject
	{
		private string _name;
		private string _memberName;

		public string Name
		{
			get => this._name;
			set => SetProperty(ref _name, value, nameof(Name));
		}

		public string MemberName
		{
			get => this._memberName;
			set => SetProperty(ref _memberName, value, nameof(MemberName));
		}
	}
}
