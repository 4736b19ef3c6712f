/*
 * Code-behind for the definition browser window. The static ShowDialog builds a presenter and
 * view, attaches them, parents the window to a native owner handle and runs it modally. It returns
 * the presenter's selected definition only when the dialog result is true. The tree's expand and
 * selection events are forwarded to the presenter, which the handlers find through the window's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using Microsoft.Extensions.Logging;

using PriraTor.ObjectiveEcmApi;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions
{
	/// <summary>
	/// Interaction logic for BrowseObjectDefinitionsView.xaml
	/// </summary>
	public partial class BrowseObjectDefinitionsView : Window
	{
		public BrowseObjectDefinitionsView()
		{
			InitializeComponent();
		}

		public static bool? ShowDialog(ILogger logger, EcmHttpClient client, IList<Type> selectable_types, string title, nint owner_handle, out object selected_item)
		{
			BrowseObjectDefinitionsPresenter presenter = new BrowseObjectDefinitionsPresenter(logger, client, selectable_types);
			BrowseObjectDefinitionsView view = new BrowseObjectDefinitionsView();

			presenter.AttachView(view);

			// WindowInteropHelper lets a native window handle act as the owner, so CenterOwner can
			// center this dialog over a window that is not a WPF window.
			WindowInteropHelper owner = new WindowInteropHelper(view);
			owner.Owner = owner_handle;

			view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			view.Title = title;

			bool? result = view.ShowDialog();
			// A false or null result, including closing the window, gives null for selected_item.
			if (result.GetValueOrDefault() == true)
				selected_item = presenter.SelectedItem;
			else
				selected_item = null;

			return result;
		}

		private async void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
		{
			// Expanded bubbles up through the tree, so OriginalSource is used to find the item
			// that actually expanded rather than an ancestor.
			if (DataContext is BrowseObjectDefinitionsPresenter presenter &&
				e.OriginalSource is TreeViewItem treeViewItem &&
				treeViewItem.DataContext is ObjectDefinitionViewModel viewModel)
			{
				await presenter.ExpandItem(viewModel);
			}
		}

		private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (DataContext is BrowseObjectDefinitionsPresenter presenter)
			{
				presenter.OnSelectedItemChanged(e.NewValue as ObjectDefinitionViewModel);
			}
		}
	}
}
