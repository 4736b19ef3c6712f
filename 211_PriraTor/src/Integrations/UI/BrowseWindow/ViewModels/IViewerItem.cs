/*
 * One entry in the browse viewer: id, name, icon, property bag, object definition tag, container
 * type, selectability and the underlying untyped object. Initialise is declared for setup.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels {
	public interface IViewerItem {
		string Id { get; set; }

		string Name { get; set; }

		ImageSource Icon { get; set; }

		Dictionary<string, object> Properties { get; set; }

		IBrowseObjectDefinition Tag { get; set; }

		ContainerTypes ContainerType { get; set; }

		bool CanSelect { get; set; }

		object BaseObject { get; set; }

		void Initialise ();
	}
}
