using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Scanning;
using PriraTor.Scanning.Isis;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Support for scanner profile dialogs to access the capabilities of configured ISIS scanners.
    /// </summary>
    internal sealed class IsisScannerQueryService(
        AppContext app_context,
        string scanner_name,
        ScanProfileConfiguration scan_profile,
        ILogger logger
        )
    {
        private readonly AppContext _appContext = app_context;
        private readonly string _scannerName = scanner_name;
        private readonly ScanProfileConfiguration _scanProfile = scan_profile;
        private readonly ILogger _logger = logger;

        private IsisScanner OpenSession()
        {
            // The scanner is created before the try block so that the catch can dispose it if
            // selection fails.
            var result = new IsisScanner(new UserNotificationService(), _logger);
            try
            {
                // A failed selection becomes an exception carrying the scanner's error text, so
                // the caller sees it through the returned task.
                if (!result.SelectScannerByName(_scannerName, _scanProfile, out var dads_direct, out var error))
                {
                    throw new Exception($"Unable to select scanner '{_scannerName}'. Error is:\n\n{error}");
                }
                return result;
            }
            catch
            {
                // On any failure the session is disposed before the exception is rethrown. Only a
                // successfully selected scanner reaches the caller, who then owns its disposal.
                result.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Call a function on a new STA thread.
        /// 
        /// Callback will be passed a scanner session, which will be disposed when the function returns.
        /// 
        /// This is used by scanner profile dialogs to query information about the currently selected ISIS scanner.
        /// E.g. supported color modes, page sizes, etc.
        /// </summary>
        /// <param name="callback">Action(IsisScanner)</param>
        /// <returns>Task</returns>
        public Task QueryOnNewThread(Action<IsisScanner> callback)
        {
            var tcs = new TaskCompletionSource();

            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // The session is opened, used and disposed on the worker thread. The callback
                    // must not keep the scanner after it returns, because it is disposed before
                    // the task completes.
                    using var session = OpenSession();

                    callback(session);

                    // The task completes only after the callback returns, and an exception from
                    // either OpenSession or the callback faults the task instead of crashing the
                    // thread.
                    tcs.SetResult();
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            })
            {
                Name = "ISIS Scanner Query",
            };
            // Apartment state has to be set before Start; setting it after the thread has started
            // throws.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            // Because this is a foreground thread, a query still running keeps the process alive
            // until it finishes.
            thread.IsBackground = false;
            thread.Start();

            return tcs.Task;
        }
    }
}
