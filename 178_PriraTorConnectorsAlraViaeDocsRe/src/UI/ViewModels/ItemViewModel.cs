/*
 * Base view model for browse-window items; it wraps a source object and copies values from it into
 * the IViewerItem properties.
 */
using System.Collections.Generic;

using System.Windows.Media;

using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels
{
	public class ItemViewModel : IViewerItem
	{
		#region IViewerItem Members

		public string Id { get; set; }
		
		public string Name { get; set; }
		
		public ImageSource Icon { get; set; }

		public Dictionary<string, object> Properties { get; set; }

		public IBrowseObjectDefinition Tag { get; set; }

		public ContainerTypes ContainerType { get; set; }

		public bool CanSelect { get; set; }

		#endregion

		#region ItemViewModel Members

		public object BaseObject { get; set; }

		#endregion

		#region ItemViewModel Construction

		/// <summary>
		/// Initialise runs from this constructor, before any derived constructor body. Subclasses
		/// must therefore fill their properties from BaseObject, which is set first, and not from
		/// their own fields.
		/// </summary>
		public ItemViewModel(object base_object)
		{
			BaseObject = base_object;

			Initialise();
		}

		public virtual void Initialise() { }

		#endregion
	}
}
