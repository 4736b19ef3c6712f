using System.Windows;
using System.Windows.Input;

using PriraTor.Integrations.UI.Mvvm;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.ViewModels
{
	#region ContextMenuViewModel Overview

	// In the browse window the content control that displays the viewer provides a context menu that provides viewer specific functions.
	// This would be usefull in a viewer app where different viewers are provided to display different document types for example.

	// This particular viewer does not have any requirement for a specific context menu, so it provides an empty default context menu.

	#endregion
	
	public class ContextMenuViewModel : IViewerContextMenuViewModel
	{
		#region IViewerContextMenuViewModel Members

		/// <summary>
		/// Both members are plain settable properties with no behaviour of their own, so an
		/// instance with nothing set serves as the empty menu.
		/// </summary>
		public string Name { get; set; }

		public ICommand ItemCommand { get; set; }

		#endregion
	}
}
