/*
 * Code-behind for the document properties window. Its static ShowDialog builds a
 * DocumentPropertiesPresenter from the providers, image path and logger. It hands that presenter,
 * the config file, title suffix, owner and a ParentCentreScreen alignment to
 * WindowManagerDeprecated.PositionAndSetTitleAndShowDialog and returns that call's nullable
 * result.
 */
using System.Windows;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.DocumentPropertyProviders;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.Desktop.Jobs.UI.Wpf.DocumentProperties;

internal partial class DocumentPropertiesView : Window
{
    public DocumentPropertiesView()
    {
        InitializeComponent();
    }

    public static bool? ShowDialog(
        IEnumerable<IDocumentPropertiesProvider> property_providers,
        string image_path,
        string title_suffix,
        PriraTor.Core.Common.AppContext app_context,
        IWin32Window owner,
        ILogger logger)
    {
        // The presenter is built before the window exists; it fills the property list only after
        // the view's ContentRendered event fires.
        var presenter = new DocumentPropertiesPresenter(property_providers, image_path, logger);
        return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<DocumentPropertiesView>(
            app_context.ConfigFile, presenter, title_suffix, owner, logger,
            alignment: WindowStartPositions.ParentCentreScreen);
    }
}
