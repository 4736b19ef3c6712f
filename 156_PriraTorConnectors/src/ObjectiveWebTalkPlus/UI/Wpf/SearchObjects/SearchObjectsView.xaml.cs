/*
 * Code-behind for the object search window. It copies the grid's current selection into the view
 * model on every selection change.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects
{
	/// <summary>
	/// Interaction logic for SearchObjectsView.xaml
	/// </summary>
	internal partial class SearchObjectsView : Window
	{
		public SearchObjectsView()
		{
			InitializeComponent();
		}

		private void SearchResultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A fresh array of all selected rows replaces the previous list each time, so the view
			// model always sees the whole selection.
			if (this.DataContext is SearchObjectsViewModel vm)
				vm.SelectedItems = SearchResultsGrid
					.SelectedItems
					.Cast<SearchResultViewModel>()
					.ToArray();
		}
	}
}
