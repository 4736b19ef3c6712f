/*
 * Presents a FolderBrowseTabInfo as a root container in the browse window, copying its ID and name
 * unchanged and tagging it as a tab.
 */
using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Models;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels
{
	internal class TabItemViewModel : ItemViewModel
	{
		#region TabItemViewModel Members

		public TabItemViewModel(FolderBrowseTabInfo tab_info) : base(tab_info) { }

		public override void Initialise()
		{
			var info = (FolderBrowseTabInfo)BaseObject;

			Id = info.Id;
			Name = info.Name;
			Tag = BrowseTypes.TAB;
			ContainerType = ContainerTypes.Root;
		}

		#endregion
	}
}
