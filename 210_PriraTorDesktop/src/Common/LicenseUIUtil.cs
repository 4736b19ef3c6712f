/*
 * Decides whether the client may run by returning Success, Failed or Cancelled. For a concurrent
 * license, it first checks the seat with the server and, if the check fails, offers to reacquire
 * it. It then rejects an invalid or expired license with a message chosen by IsValidName, and
 * finally applies the throughput quota check when throughput mode is on. Any exception is logged
 * and reported as Failed.
 */
using System;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Common
{
    //
    // Check the license is okay - return true for continue, else return false!
    // This is the code that is shared by Index and other front end programs to validate/check the license. 
    //
    internal static class LicenseUIUtil
    {

        public static LicenseValidationResults ValidateClientLicense(AppContext app_context, IEventNotifier event_notifier, ILogger logger)
        {
            try
            {
                // A concurrent license whose check passes falls through to the general validity
                // and throughput checks below.
                if (app_context.License.IsConcurrent)
                {
                    var hostname = app_context.ConcurrentLicense.ServerEndpoint.BaseAddress.Host;
                    var result = app_context.ConcurrentLicense.Check(app_context);
                    if (!result.Valid)
                    {
                        if (ConcurrentLicenseUIUtil.PromptToReacquire(app_context, string.Empty, hostname,
                                app_context.ConcurrentLicense, result.AcquireResult, SimpleNativeWindow.NoWindow(), logger))
                        {
                            // After a reacquire attempt the method returns straight away, based
                            // only on IsValid, and skips the expiry and throughput checks.
                            return app_context.License.IsValid ? LicenseValidationResults.Success : LicenseValidationResults.Failed;
                        }
                        else
                        {
                            // A declined reacquire is reported separately from a failure, so that
                            // callers can tell the two apart.
                            return LicenseValidationResults.Cancelled;
                        }
                    }
                }

                if (!app_context.License.IsValid || app_context.License.HasExpired)
                {
                    // A license that still has a valid name is treated as expired, so it gets the
                    // "period has expired" message instead.
                    if (!app_context.License.IsValidName)
                    {
                        LoggingNotification.LogWarningAndShowUser(
                            $"Your {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} License is no longer valid.  You are no longer licensed to use the software on this workstation.\n\nPlease install a valid {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} - Workstation, Enterprise\nor Evaluation license to continue using this product", "Invalid License");
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser(
                            $"Your {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} License is no longer valid - the license period has expired.\n\nPlease install a valid {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} - Workstation, Enterprise\nor Evaluation license to continue using this product", "Invalid License");
                    }

                    return LicenseValidationResults.Failed;
                }

                //check the throughput is okay- ie quotas not exceeded
                if (app_context.Throughput.ThroughputMode && !app_context.Throughput.Check(app_context, event_notifier))
                {
                    // A quota failure returns Failed without showing a message here. Any notice
                    // goes through event_notifier.
                    return LicenseValidationResults.Failed;
                }
            }
            catch (Exception e)
            {
                // The error is only logged. The user sees no dialog for it.
                logger.LogError("{ex}", e);
                return LicenseValidationResults.Failed;
            }

            return LicenseValidationResults.Success;
        }
    }
}
