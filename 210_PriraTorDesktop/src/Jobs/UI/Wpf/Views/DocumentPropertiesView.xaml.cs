/*
 * Code-behind for the document properties window, plus a static entry point that builds the
 * window's presenter from the given providers and image path and opens the window modally through
 * WindowManagerDeprecated.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Desktop.Jobs.UI.Wpf.Presenters;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

// ReSharper disable PossiblyMistakenUseOfParamsMethod

namespace PriraTor.Desktop.Jobs.UI.Wpf.Views
{
	/// <summary>
	/// Interaction logic for DocumentPropertiesView.xaml
	/// </summary>
	internal partial class DocumentPropertiesView
	{
		public DocumentPropertiesView()
		{
			InitializeComponent();
		}

		public static bool? ShowDialog(
			IEnumerable<IDocumentPropertiesProvider> property_providers,
			string? image_path,
			string title_suffix,
			AppContext app_context,
			IWin32Window? owner,
			ILogger logger)
		{
			var presenter =
				new DocumentPropertiesPresenter(
					property_providers,
					image_path,
					logger);

			// The config file, owner and title suffix go to the window manager with a
			// center-screen start, and its result is returned as is. The presenter starts loading
			// properties only after this dialog has rendered.
			return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<DocumentPropertiesView>(
				app_context.ConfigFile,
				presenter,
				title_suffix,
				owner,
				logger,
				WindowStartPositions.CenterScreen);

		}

	}
}
