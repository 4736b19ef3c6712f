/*
 * Presents an eDOCS workspace item in the browse window. It is tagged and contained exactly like a
 * folder, with its numeric ID as text and its document name.
 */
using System.Windows;

using AlraVia.eDocs.RestApi;

using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels
{
	internal class WorkspaceItemViewModel : ItemViewModel
	{
		#region WorkspaceItemViewModel Members

		public WorkspaceItemViewModel(Item item) : base(item) { }

		public override void Initialise()
		{
			var item = (Item)BaseObject;

			Id = item.Id.ToString();
			Name = item.DocumentName;
			Tag = BrowseTypes.FOLDER;
			ContainerType = ContainerTypes.Folder;
		}

		#endregion
	}
}
