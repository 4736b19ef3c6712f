/*
 * Shows a modal wait window with a cancel button on its own STA thread, so it keeps responding
 * while the caller's thread works. ShowOnNewThread starts that thread, waits until construction
 * finishes or ten seconds pass, and returns the window. The caller later closes it with SafeClose,
 * which runs Close through the window's dispatcher. The cancel button signals the
 * CancellationTokenSource the caller passed in.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.UI.Wpf.Views
{
    /// <summary>
    /// Interaction logic for WaitDialog.xaml
    /// </summary>
    public partial class WaitDialog : Window
    {
        public WaitDialog(ILogger logger, CancellationTokenSource cts)
        {
            Logger = logger;
            Cts = cts;

            InitializeComponent();
        }

        public ILogger Logger {get;}
        public CancellationTokenSource Cts { get; }

        public static WaitDialog ShowOnNewThread(ILogger logger, CancellationTokenSource cts)
        {
            WaitDialog? wait_dialog = null;

            // Lets the calling thread wait until the window object has been built on the new
            // thread.
            var wait_handle = new AutoResetEvent(false);

            var thread = new Thread(() =>
            {
                try
                {
                    try
                    {
                        wait_dialog = new WaitDialog(logger, cts);
                    }
                    finally
                    {
                        // Placed in finally so the caller is released even if the constructor
                        // throws. In that case ShowDialog is skipped and the exception is logged
                        // by the outer catch.
                        wait_handle.Set();
                    }

                    // Runs the window's message loop on this thread and blocks it until the window
                    // closes.
                    wait_dialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, ex.ToString());
                }

                return;
            }
            );
            // WPF windows need an STA thread, and the apartment state must be set before Start.
            thread.TrySetApartmentState(ApartmentState.STA);
            thread.Start();

            // Waits at most ten seconds and ignores the wait's result. The returned reference is
            // whatever wait_dialog holds at that moment.
            _ = wait_handle.WaitOne(TimeSpan.FromSeconds(10));

            return wait_dialog!;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.LogInformation("Loading WaitDialog");
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            // Cancel throws ObjectDisposedException if the caller has already disposed the source.
            // That case is ignored, and any other exception is logged.
            try
            {
                // Skips repeated requests once cancellation has been signalled.
                if (!Cts.IsCancellationRequested)
                {
                    Logger.LogInformation("Requesting cancel");
                    Cts.Cancel();
                }
            }
            catch (ObjectDisposedException)
            {
                // Do nothing
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
            }
        }

        public void SafeClose()
        {
            try
            {
                // Close must run on the window's own thread, so it goes through the Dispatcher,
                // and Invoke waits for it to finish. Any failure is logged instead of thrown to
                // the caller.
                Dispatcher.Invoke(Close, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
            }
        }
    }
}
