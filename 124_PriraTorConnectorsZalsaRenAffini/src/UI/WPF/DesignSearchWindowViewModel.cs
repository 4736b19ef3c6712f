/*
 * Design-time view model filled with fixed sample data so the search window has something to show:
 * two search fields (one string, one number), three text operators and two display columns. It
 * sets no commands and selects nothing.
 */
using System.Collections.ObjectModel;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF;

internal class DesignSearchWindowViewModel : SearchWindowViewModel
{
	public DesignSearchWindowViewModel()
	{
		SearchFields = new List<SearchField>()
			{
				new("Test 1", "Test 1 Caption",FieldDataTypes.String),
				new("Test 2","Test 2 Caption",FieldDataTypes.Number)
			};
		SearchOperators = new List<SearchOperator>()
			{
				new("Contains","Contains", SearchOperatorTypes.Contains),
				new("Ends With","Ends With", SearchOperatorTypes.EndsWith),
				new("Starts With","Starts With", SearchOperatorTypes.StartsWith)
			};
		DisplayMembers = new ObservableCollection<DisplayMember>()
				{
					new("Test Col 1","Test Col 1"),
					new("Test Col 2","Test Col 2")
				};
	}
}
