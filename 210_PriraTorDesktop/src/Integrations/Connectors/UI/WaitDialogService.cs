using PriraTor.Desktop.Integrations.Connectors.UI.Wpf;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.Connectors.UI;

/// <summary>
/// Provides methods to show and control wait dialogs and the behaviour of those controls.
/// </summary>
public class WaitDialogService : IWaitDialogService
{
    private readonly ILogger _logger;
    private readonly PriraTor.Settings.IConfigFile _configFile;

    public WaitDialogService(ILogger logger, PriraTor.Settings.IConfigFile config_file)
    {
        _logger = logger;
        _configFile = config_file;
    }

    /// <summary>
    /// Show a dialog that is cancellable and responds to cancellation requests.
    /// </summary>
    public bool? ShowDialog(CancellationTokenSource cancellation_token_source, CancellationToken abort_token, IntPtr? owner_handle = null)
    {
        var wait_dialog = new WaitDialog(_logger, cancellation_token_source);
        // It's not enough to check for cancellation when the dialog closes,
        // the abort request could come from somewhere else
        abort_token.Register(() =>
        {
            wait_dialog.SafeClose();
        });
        var result = WindowManagerDeprecated.PositionAndShowDialog(_configFile, wait_dialog, owner_handle ?? IntPtr.Zero, _logger);
        try
        {
            // Any close other than a true result, such as Cancel or the window's close button, is
            // treated as a cancel request.
            if (result != true)
            {
                // Cancellation could have already happening from the dialog if the user press Cancel so check first
                if (!abort_token.IsCancellationRequested && !cancellation_token_source.IsCancellationRequested)
                {
                    _logger.LogInformation("Requesting cancel");
                    cancellation_token_source.Cancel();
                }
            }
        }
        catch (ObjectDisposedException)
        {
            // Getting this because the dialog closing will dispose the token source
        }
        return result;
    }
}
