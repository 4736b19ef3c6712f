/*
 * Modal wait window that shares a cancellation source with WaitDialogService. Its Cancel button
 * cancels that source and closes the window with false. SafeClose lets any thread close it with
 * true.
 */
using Microsoft.Extensions.Logging;

using System.Windows;

namespace PriraTor.Desktop.Integrations.UI.Wpf;

public partial class WaitDialog : Window, PriraTor.Integrations.Connectors.Client.IWaitDialog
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

    /// <summary>
    /// The finally block always sets DialogResult to false, so the dialog closes even when Cancel
    /// throws, including on a disposed source. WaitDialogService then sees cancellation already
    /// requested and does not cancel again.
    /// </summary>
    private void Cancel_Button_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (!_cancellationTokenSource.IsCancellationRequested)
            {
                _logger.LogInformation("Requesting cancel");
                _cancellationTokenSource.Cancel();
            }
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, exception.ToString());
        }
        finally
        {
            DialogResult = false;
        }
    }

    /// <summary>
    /// Dispatcher.Invoke runs the close on the window's UI thread, which makes this callable from
    /// token callbacks. Failures, such as setting DialogResult once the window has already closed,
    /// are logged instead of thrown.
    /// </summary>
    public void SafeClose()
    {
        try
        {
            Dispatcher.Invoke(() => DialogResult = true);
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, exception.ToString());
        }
    }
}
