/*
 * Shows a modal WaitDialog that the user can cancel, and links it to two tokens. The caller's
 * abort token closes the dialog from outside. Any non-true result, whether from the Cancel button
 * or from closing the window, is turned into a cancel on the caller's token source.
 */
using System.Threading;

using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Settings;
using PriraTor.Windows.Wpf;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.UI;

public class WaitDialogService : IWaitDialogService
{
    private readonly ILogger _logger;
    private readonly IConfigFile _configFile;

    public WaitDialogService(ILogger logger, IConfigFile config_file)
    {
        _logger = logger;
        _configFile = config_file;
    }

    public bool? ShowDialog(CancellationTokenSource cancellation_token_source, CancellationToken abort_token, nint? owner_handle = null)
    {
        var wait_dialog = new WaitDialog(_logger, cancellation_token_source);
        // The abort callback can run on any thread, which is why it uses SafeClose, a close that
        // marshals to the dispatcher and ends ShowDialog with true.
        abort_token.Register(() =>
        {
            wait_dialog.SafeClose();
        });

        // When no owner is given, 0 is passed as the owner handle.
        var result = WindowManagerDeprecated.PositionAndShowDialog(_configFile, wait_dialog,
            owner_handle ?? 0, _logger, WindowStartPositions.CentreOwner);

        // A true result means the dialog was closed by the abort path. False or null means the
        // user stopped it, and the source is cancelled unless an abort or cancel has already
        // happened. An ObjectDisposedException is swallowed, which covers the case where the
        // caller has already disposed the source.
        try
        {
            if (result == null || !result.Value)
            {
                if (!abort_token.IsCancellationRequested && !cancellation_token_source.IsCancellationRequested)
                {
                    _logger.LogInformation("Requesting cancel");
                    cancellation_token_source.Cancel();
                }
            }
        }
        catch (ObjectDisposedException)
        {
        }

        return result;
    }
}
