/*
 * Checks the application license before work goes ahead. A standalone license fails only when it
 * has expired. A concurrent license is polled against the license server and must also report
 * itself valid; between attempts the code waits about ten seconds, checking for cancellation each
 * second. After fifteen minutes without success, or on cancellation, it returns a failed Result
 * instead of throwing. While waiting, the wait loop keeps pumping Windows Forms messages.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing
{
    class LicenseManager
    {
        private readonly AppContext _appContext;
        private readonly IEventNotifier _eventNotifier;
        private readonly ILogger _logger;


        public LicenseManager(AppContext app_context, IEventNotifier event_notifier, ILogger logger)
        {
            _appContext = app_context;
            _eventNotifier = event_notifier;
            _logger = logger;
        }


        public Result EnsureLicenseValid(CancellationToken cancellation_token)
        {
            if (_appContext.License.IsConcurrent)
            {
                return EnsureConcurrentLicenseValid(cancellation_token);
            }
            else
            {
                return EnsureStandaloneLicenseValid();
            }
        }


        private Result EnsureStandaloneLicenseValid()
        {
            if (_appContext.License.HasExpired)
            {
                _logger.LogWarning("The standalone license has expired");

                return Result.Fail("The standalone license has expired");
            }

            return Result.Ok();
        }


        private Result EnsureConcurrentLicenseValid(CancellationToken cancellation_token)
        {
            var stopwatch = new Stopwatch();

            try
            {
                stopwatch.Start();

                // 1000 × 60 × 15 gives 900,000 ms.
                var fifteen_minutes_in_millisec = 1000 * 60 * 15; // 15 minutes
                do
                {
                    // Both the server check and the local license state must be valid; either one
                    // failing means another wait.
                    if (LicenseUtil.CheckServerLicense(_appContext, _eventNotifier, _logger).Valid &&
                        _appContext.License.IsValid)
                    {
                        return Result.Ok();
                    }

                    if (cancellation_token.IsCancellationRequested)
                    {
                        return Result.Fail("Cancellation requested whilst waiting for valid license");
                    }

                    // Ten one-second waits, with cancellation checked after each, so a cancel is
                    // noticed within about a second.
                    for (var i = 0; i < 10; i++)
                    {
                        SleepWithEvents(1000);

                        if (cancellation_token.IsCancellationRequested)
                        {
                            return Result.Fail("Cancellation requested whilst waiting for valid license");
                        }
                    }

                } while (stopwatch.ElapsedMilliseconds <= fifteen_minutes_in_millisec);

                _logger.LogWarning("Timed-out waiting for a valid license");

                return Result.Fail("Timed-out waiting for a valid license");
            }
            finally
            {
                stopwatch.Stop();
            }
        }


        /// <summary>
        /// Waits in 50 ms steps and calls Application.DoEvents after each, so window messages are
        /// still handled on this thread during the wait.
        /// </summary>
        private static void SleepWithEvents(int milliseconds)
        {
            var sleep_until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < sleep_until)
            {
                Task.Delay(50).Wait();
                Application.DoEvents();
            }
        }
    }
}
