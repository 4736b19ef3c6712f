using System;
using System.Threading;
using System.Windows.Forms;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using LoggerFactory = PriraTor.Core.Logging.LoggerFactory;

namespace PriraTor.Desktop.UI
{
    /// <summary>
    /// Catches exceptions left unhandled on a Windows Forms UI thread: each is logged, counted against the
    /// application's error counters (out of memory, imaging toolkit faults) and shown to the user, and the
    /// program carries on. Set up once, before the first window is created.
    /// </summary>
    internal static class UIThreadExceptionHandler
    {
        private static bool _initialised;

        public static void Initialise()
        {
            if (_initialised)
                return;

            _initialised = true;
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            System.Windows.Forms.Application.ThreadException += OnThreadException;
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            var exception = e.Exception;
            LoggerFactory.CreateLogger(nameof(UIThreadExceptionHandler)).LogError(exception, "Unhandled exception on the UI thread");
            ApplicationInstance.Errors.ProcessException(exception);

            MessageBox.Show(exception.Message, "Unexpected Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
