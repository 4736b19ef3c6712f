/*
 * WPF window for the route cascade order dialog. The static ShowDialog creates a new presenter,
 * which reads the routes from app_context at once. It then passes the presenter to
 * WindowManagerDeprecated, which places the window at screen centre, sets its title and shows it
 * modally. ShowDialog returns that call's nullable result.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteCascadeOrder;

/// <summary>
/// Interaction logic for RouteCascadeOrderView.xaml
/// </summary>
internal partial class RouteCascadeOrderView
{
    public RouteCascadeOrderView()
    {
        InitializeComponent();
    }

    public static bool? ShowDialog(
      ILogger logger,
      AppContext app_context,
      IWin32Window owner)
    {
        var presenter = new RouteCascadeOrderPresenter(logger, app_context);
        return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<RouteCascadeOrderView>(
            app_context.ConfigFile,
            presenter,
            "Route Cascade Order",
            owner,
            logger,
            WindowStartPositions.CenterScreen);
    }
}
