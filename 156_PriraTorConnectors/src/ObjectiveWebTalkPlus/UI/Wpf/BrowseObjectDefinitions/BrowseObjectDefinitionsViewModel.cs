/*
 * Holds the state bound to the definition browser window: the root nodes, the current selection,
 * and the OK and Cancel commands the presenter assigns.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions
{
	public class BrowseObjectDefinitionsViewModel : ObservableObject
	{
		private IList<ObjectDefinitionViewModel> _rootItems;
		public IList<ObjectDefinitionViewModel> RootItems
		{
			get => _rootItems;
			set => SetProperty(ref _rootItems, value);
		}

		private ObjectDefinitionViewModel _selectedItem;
		public ObjectDefinitionViewModel SelectedItem
		{
			get => _selectedItem;
			set => SetProperty(ref _selectedItem, value);
		}

		public IDelegateCommand OkCommand { get; set; }
		public IDelegateCommand CancelCommand { get; set; }
	}
}
