/*
 * A modal window shown while waiting on a browser sign-in, offering a Cancel button. Cancel
 * requests cancellation on the token source passed in and closes with a false result, while
 * SafeClose, callable from another thread, closes it with a true result through the window's
 * dispatcher.
 */
using System.Windows;

using PriraTor.Integrations.Connectors.Client;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Integrations.Connectors.UI.Wpf;

/// <summary>
/// A dialog to display a button to cancel when waiting on browser SSO login.
/// </summary>
public partial class WaitDialog : Window, IWaitDialog
{
    private readonly ILogger _logger;
    private readonly CancellationTokenSource _cancellationTokenSource;

    public WaitDialog(ILogger logger, CancellationTokenSource cts)
    {
        _logger = logger;
        _cancellationTokenSource = cts;
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        _logger.LogInformation("Loading WaitDialog");

    }

    private void Cancel_Button_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Cancel on a source that was already disposed throws ObjectDisposedException, which
            // is ignored here.
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _logger.LogInformation("Requesting cancel");
                _cancellationTokenSource.Cancel();
            }
        }
        catch (ObjectDisposedException)
        {
            // NOP
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // Set in finally so the dialog closes with a false result even when cancelling failed.
            DialogResult = false;
        }
    }

    public void SafeClose()
    {
        try
        {
            // Invoke runs the close on the window's UI thread, since SafeClose can be called from
            // another thread, such as a token cancellation callback.
            Dispatcher.Invoke(() =>
            {
                DialogResult = true;
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }
}
