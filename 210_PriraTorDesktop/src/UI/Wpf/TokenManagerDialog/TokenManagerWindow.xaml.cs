/*
 * Code-behind for the token manager window. ShowDialogAsync builds and fully initialises a
 * presenter, which loads tokens and log entries, before the window exists. It then hands the
 * presenter to the window manager to position, title and show modally, and returns the window
 * manager's result.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Integrations.TokenServices;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.TokenManagerDialog;

using System.Windows;

/// <summary>
/// Interaction logic for TokenManagerDialogView.xaml
/// </summary>
partial class TokenManagerDialogView : Window
{
    public TokenManagerDialogView()
    {
        InitializeComponent();
    }
    
    internal static async Task<bool?> ShowDialogAsync(
        IWindowManagerDeprecated window_manager,
        ITokenRepository token_repository,
        System.Windows.Forms.IWin32Window owner,
        ILogger logger)
    {
        TokenManagerDialogPresenter presenter = new(token_repository, logger);
        await presenter.InitialiseAsync();

        return window_manager.PositionAndSetTitleAndShowDialog<TokenManagerDialogView>(
            presenter,
            "Token Manager",
            owner,
            PriraTor.Windows.Wpf.WindowStartPositions.CentreOwner);
    }
}
