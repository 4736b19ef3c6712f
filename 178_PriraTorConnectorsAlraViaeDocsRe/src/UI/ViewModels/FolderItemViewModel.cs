/*
 * Presents an eDOCS item as a folder container in the browse window. Its Id is the item's numeric
 * ID as text and its Name is the item's document name.
 */
using System.Windows;

using AlraVia.eDocs.RestApi;

using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels
{
	internal class FolderItemViewModel : ItemViewModel
	{
		#region FolderItemViewModel Members

		public FolderItemViewModel(Item item) : base(item) { }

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
