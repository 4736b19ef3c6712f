/*
 * Decides at startup whether the program may run under its current license, returning false to
 * stop it and true to continue. Report walks a decision tree over AppContext.License. It refuses
 * licenses that are malformed or missing, licenses for another workstation or enterprise domain,
 * expired licenses, and licenses that fail the file or instance checks. A license nearing expiry
 * produces a warning that is either logged or sent through the event notifier. Licenses that are
 * neither valid nor expiring go to the INotifyInvalidLicense implementation, and any exception is
 * logged and treated as a refusal.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Licensing.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.StartupAndExit;

public class LicensingIssues
{
    private readonly AppContext _appContext;
    private readonly string _licensePath;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IEventNotifier _eventNotifier;
    private readonly INotifyInvalidLicense _invalidLicenseNotifier;
    private readonly ILogger _logger;
    
    public LicensingIssues(AppContext app_context, 
        string license_path,
        IApplicationInfo application_info, 
        IEventNotifier event_notifier, 
        INotifyInvalidLicense invalid_license_notifier,
        ILogger logger)
    {
        _appContext = app_context;
        _licensePath = license_path;
        _applicationInfo = application_info;
        _eventNotifier = event_notifier;
        _invalidLicenseNotifier = invalid_license_notifier;
        _logger = logger;
    }
    
    /// <summary>
    /// Returns true only when startup may proceed. Worked cases: an expiring production license
    /// with 30 days left is only logged and passes. An evaluation with 10 days left raises an
    /// expiry notification and still passes. Any expiring license at -1 days is refused after an
    /// expired notification.
    /// </summary>
    public bool Report()
    {
        try
        {
            _logger.LogDebug("Checking for licensing issues");

            // Collects message fragments that are joined with single spaces when logged or
            // notified; it stays empty for a license that does not expire.
            List<string> warning_message = new List<string>();
            
            var license = _appContext.License;
            // A null license fails this test and falls to the else branch, where the
            // null-conditional checks lead to the corrupt-license refusal.
            if (license?.IsValidSyntax == true)
            {
                if (license.IsValidName)
                {
                    if (license.Expires)
                    {
                        // Client and barcode-printing modes skip the license-file and
                        // instance-count checks below.
                        if (_appContext.Startup.Mode != ExecutionMode.Client
                            && _appContext.Startup.Mode != ExecutionMode.BarcodePrinting)
                        {
                            // Lite evaluations still need the license file to exist at the path,
                            // even though a license object was loaded.
                            if (license.IsLiteEvaluation && !File.Exists(_licensePath))
                            {
                                _logger.LogWarning($"There is no license file installed at '{_licensePath}'. Unable to start without a valid license.");
                                return false;
                            }

                            // Instance numbers above the licensed count are refused; for example,
                            // ExeInstances 2 admits instances 1 and 2 but not 3.
                            if (license.ExeInstances < _applicationInfo.InstanceNumber)
                            {
                                _logger.LogWarning($"Instance {_applicationInfo.InstanceNumber} is not valid for license file installed at '{_licensePath}'. Unable to start without a valid license.");
                                return false;
                            }
                        }

                        // Starts from the shared license message, then appends advice text and the
                        // terms footer.
                        warning_message = StartupCommon.GetLicenseMessage(license, _logger);

                        if (license.Expires)
                        {
                            // Three days or fewer gets the urgent "You will need to" wording; more
                            // days gets the softer wording.
                            if (license.DaysRemaining <= 3)
                            {
                                warning_message.Add(
                                    @"

You will need to:

1. Contact your PriraTor Partner to request pricing to purchase the PriraTor modules you are evaluating.

  or

2. Contact your PriraTor Partner for more information on PriraTor and it's optional modules or refer to information at: https://www.scanvendor.example/products.

  or

3. If you have purchased or are evaluating PriraTor and have received a license file, install it using the Import button on the Admin->Licensing form.");
                            }
                            else
                            {
                                warning_message.Add(
                                    @"

At some point you might like to:

1. Contact your PriraTor Partner to request pricing to purchase the PriraTor modules you are evaluating.

  or

2. Contact your PriraTor Partner for more information on PriraTor and it's optional modules or refer to information at: https://www.scanvendor.example/products.

  or

3. If you have purchased or are evaluating PriraTor and have received a license file, install it using the Import button on the Admin->Licensing form.");

                            }

                            warning_message.Add(
                                @"

--

Use of this product is subject to the license agreement terms and conditions (Refer to the License Agreement under the Help menu)");
                        }

                        // Only a non-evaluation license with more than 14 days left is merely
                        // logged; evaluations and licenses with 14 days or fewer reach the
                        // user-facing branch.
                        if (!license.IsEvaluation && license.DaysRemaining > 14)
                        {
                            _logger.LogWarning(string.Join(" ", warning_message));
                        }
                        else
                        {
                            // Negative days means expired, so the user is notified and startup is
                            // refused; day 0 is still allowed with an expiry warning.
                            if (license.DaysRemaining < 0)
                            {
                                _eventNotifier.NotifyWarning(new NotificationEvent(
                                    string.Join(" ", warning_message),
                                    $"{_applicationInfo.ApplicationInstanceName} - License Expired"
                                ));

                                return false;
                            }

                            // Tools mode logs the warning instead of notifying, and still allows
                            // startup.
                            if (_appContext.Startup.Mode == ExecutionMode.Tools)
                            {
                                _logger.LogWarning(string.Join(" ", warning_message));
                            }
                            else
                            {
                                _eventNotifier.NotifyWarning(new NotificationEvent(
                                    string.Join(" ", warning_message),
                                    $"{_applicationInfo.ApplicationInstanceName} - License Expiry"
                                ));
                            }
                        }
                    }
                }
                else
                {
                    // A license with valid syntax whose name check fails is refused in every case;
                    // only the wording differs between enterprise and other license types.
                    if (license.LicenseType == LicenseTypes.Enterprise)
                    {
                        _eventNotifier.NotifyWarning(new NotificationEvent(
                            $@"Your {_applicationInfo.ApplicationInstanceName} license file is not licensed for this enterprise domain.
Please contact your Reseller to either purchase a valid enterprise license
or to have an existing enterprise license transferred.

--

Use of this product is subject to the license agreement terms and conditions (Refer to the License Agreement under the Help menu)",
                            $"{_applicationInfo.ApplicationInstanceName} - Invalid License"
                        ));
                    }
                    else
                    {
                        _eventNotifier.NotifyWarning(new NotificationEvent(
                            $@"Your {_applicationInfo.ApplicationInstanceName} license file is not licensed for this workstation.
Please contact your Reseller to either purchase a production license
or to have an existing license transferred to this workstation.

--

Use of this product is subject to the license agreement terms and conditions (Refer to the License Agreement under the Help menu)",
                            $"{_applicationInfo.ApplicationInstanceName} - Invalid License"
                        ));
                    }

                    return false;
                }
            }
            else
            {
                // Reached for a null license or one with invalid syntax.
                if (license?.IsMissing == true)
                {
                    _eventNotifier.NotifyWarning(new NotificationEvent(
                        $@"Your {_applicationInfo.ApplicationInstanceName} is not currently licensed.


You will need to:

1. Contact your PriraTor Partner to request an evaluation license or pricing to purchase a production PriraTor license.

  or

2. Contact your PriraTor Partner for more information on PriraTor and it's optional modules or refer to information at: https://www.scanvendor.example/products.

  or

3. If you have purchased or are evaluating PriraTor and have received a license file, install it using the Import button on the Admin->Licensing form.",
                        $"{_applicationInfo.ApplicationInstanceName} - Missing License"
                    ));

                    return false;
                }

                // Only a concurrent license gets past here; any other, including null, is reported
                // as corrupt. Concurrent licenses continue to the validity check below.
                if (license?.IsConcurrent != true)
                {
                    _eventNotifier.NotifyWarning(new NotificationEvent(
                        $@"Your {_applicationInfo.ApplicationInstanceName} License file is corrupt.
You may need to contact your Reseller to obtain a replacement file.",
                        $"{_applicationInfo.ApplicationInstanceName} - Invalid License"
                    ));
                    return false;
                }
            }

            // Expiring licenses were handled above, so this catches non-expiring licenses that are
            // not valid. The notifier chooses the wording; LogInvalidLicense, for instance, treats
            // concurrent licenses separately.
            if (!license.IsValid && !license.Expires)
            {
                _invalidLicenseNotifier.Notify(license);

                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            // Errors are logged and turned into a refusal, so a failing check never lets startup
            // continue.
            _logger.LogError("{ex}", ex);

            return false;
        }
    }
}
