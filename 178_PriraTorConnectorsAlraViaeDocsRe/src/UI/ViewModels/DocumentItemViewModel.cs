/*
 * Presents an eDOCS item as a selectable document in the browse window, using its numeric ID as
 * text and its document name as the display name.
 */
using System.Windows;

using AlraVia.eDocs.RestApi;

using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.Mvvm;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels
{
	internal class DocumentItemViewModel : ItemViewModel
	{
		#region DocumentItemViewModel Members

		public DocumentItemViewModel(Item item) : base(item) { }

		public override void Initialise()
		{
			var item = (Item)BaseObject;

			Id = item.Id.ToString();
			Name = item.DocumentName;
			Tag = BrowseTypes.DOCUMENT;
		}

		#endregion
	}
}
