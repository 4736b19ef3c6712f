/*
 * Obtains a license from a configured authority server, reserves a concurrent slot on it, and
 * rechecks that license periodically for an application context. TrySetLicenseServerUri has to set
 * ServerEndpoint first. StartHeartbeat then has to create the heartbeat timer, because Check
 * throws without it. Check calls Acquire, which fetches the license text, loads and validates it
 * locally, and asks the server to grab a slot. On any failure Check instead loads a license with
 * no server contents and flags the lost connection. LastCheck, LastHeartbeat and HasLicense record
 * the last successful grab, and ReleaseLicense hands the slot back.
 */
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Core.Common;
using PriraTor.Licensing.Models;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.AuthorityServer
{
    public class ConcurrentLicense : IDisposable
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Heartbeat timer created by StartHeartbeat; it is null until then, after a failed start
        /// and after Dispose, and Check refuses to run while it is null.
        /// </summary>
        private ConcurrencyTimer_Class _licenseTimer = null;
        private bool _isDisposed = false;

        public ConcurrentLicense(ILogger logger) => _logger = logger;

        public AuthorityServerEndpointOptions ServerEndpoint { get; private set; }

        /// <summary>
        /// ServerEndpoint is cleared before validating, so a null, empty or relative URI leaves no
        /// endpoint configured and returns false; only an absolute URI builds new endpoint options
        /// from the tenant ID and API key.
        /// </summary>
        public bool TrySetLicenseServerUri(string server_uri, string tenant_id, string api_key)
        {
            ServerEndpoint = null;
            if (!string.IsNullOrEmpty(server_uri))
            {
                if (Uri.TryCreate(server_uri, UriKind.Absolute, out var url))
                {
                    _logger.LogInformation($"License server URL is set to {url}");
                    ServerEndpoint = new AuthorityServerEndpointOptions(url, tenant_id, api_key);
                    return true;
                }
                _logger.LogWarning($"Licensing server url '{server_uri}' is not valid");
            }
            return false;
        }

        /// <summary>
        /// Set only by a successful grab in AcquireInternal and stays DateTime.MinValue until then,
        /// so the first Check always contacts the server.
        /// </summary>
        public DateTime LastCheck { get; private set; }

        public DateTime LastHeartbeat { get; private set; }

        /// <summary>
        /// Contacts the server only when the timer reports more than 20 minutes since its last
        /// heartbeat, or LastCheck is more than 120 seconds away in either direction; otherwise the
        /// current validity is returned unchanged. E.g. LastCheck 90 s ago with a 5-minute-old
        /// heartbeat skips the server, while 130 s ago triggers Acquire. Both paths end by feeding
        /// the final validity back to the timer.
        /// </summary>
        public ConcurrentLicenseResult Check(AppContext app_context)
        {
            if (_licenseTimer == null) throw new InvalidOperationException($"{nameof(_licenseTimer)} needs to be initialised using {nameof(StartHeartbeat)}()");

            var result = new ConcurrentLicenseResult { Valid = app_context.License.IsValid };
            if (_licenseTimer.MinutesSinceLastHeartbeat > 20 || Math.Abs((DateTime.Now - LastCheck).TotalSeconds) > 120)
            {
                var server = string.Empty;
                result.AcquireResult = Acquire(ref server);
                // Success needs both status None and non-empty license text; every failure
                // constructor leaves Value null, so failures always take the fallback branch.
                if (result.AcquireResult.Status == AcquireConcurrentLicenseErrors.None && !string.IsNullOrEmpty(result.AcquireResult.Value))
                {
                    app_context.License.ApplyLicenseLoadResult(result.AcquireResult.LoadLicenseResult);
                    result.Valid = app_context.License.IsValid;
                }
                else
                {
                    result.Valid = false;
                    result.Errors = result.AcquireResult.Errors.ToList();
                    var error_message = $"Lost connection to License Server";
                    result.Errors.Add(error_message);
                    _logger.LogWarning(error_message);
                    result.NoServerConnection = true;

                    // The fallback load passes no license contents and the currently licensed
                    // name, applies that result to the context and appends its error messages to
                    // the result.
                    var app_exe_name = System.IO.Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
                    var license = LicenseUtil.LoadLicense(string.Empty,
                        ApplicationInstance.ApplicationFolders.ApplicationPath,
                        ApplicationInstance.ApplicationInfo.ApplicationInstanceName,
                        app_exe_name,
                        ApplicationInstance.ApplicationInfo.InstanceNumber,
                        app_context.License.LicensedName,
                        string.Empty,    // encrypted licence
                        _logger);

                    app_context.License.ApplyLicenseLoadResult(license);

                    result.Errors.AddRange(license.ErrorMessages);
                }

                // Runs after either branch, so the license type is set to LICENSE_FILE whenever
                // the server was contacted.
                app_context.License.License.LicenseType = LicenseTypes.LICENSE_FILE;
            }

            if (_licenseTimer != null) _licenseTimer.LicenseIsValid = app_context.License.IsValid;

            return result;
        }

        private void GuardAgainstNullServerUri()
        {
            if (!ServerEndpoint.IsConfigured())
                throw new InvalidOperationException("Licensing server url is required to perform this operation.");
        }

        /// <summary>
        /// True only between a successful GrabLicense and either a rejected grab or a completed
        /// ReleaseLicense.
        /// </summary>
        public bool HasLicense { get; private set; }

        /// <summary>
        /// Logs the error list as one warning, except for status Other, whose exception
        /// AcquireInternal has already logged as an error. server_name receives the server's name
        /// once the license file is fetched.
        /// </summary>
        public AcquireConcurrentLicenseResult Acquire(ref string server_name)
        {
            var concurrent_result = AcquireInternal(ref server_name);
            if (concurrent_result.Errors?.Length > 0 && concurrent_result.Status != AcquireConcurrentLicenseErrors.Other)
            {
                _logger.LogWarning(string.Join(", ", concurrent_result.Errors) ?? "");
            }
            return concurrent_result;
        }

        /// <summary>
        /// Outcomes: a license that fails to load gives Invalid, a refused grab gives Rejected, a
        /// failed fetch gives Invalid if the HTTP status was 200 and ServerNotFound otherwise, and
        /// any exception gives Other.
        /// </summary>
        private AcquireConcurrentLicenseResult AcquireInternal(ref string server_name)
        {
            try
            {
                using (var client = AuthorityServerUtil.CreateLicenseClient(ServerEndpoint, _logger))
                {
                    var response = client.GetFile();
                    if (response is { Success: true })
                    {
                        var license_contents = response.Value.Text;
                        server_name = response.Value.ServerName;

                        var app_exe_name = System.IO.Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
                        var load_result = LicenseUtil.LoadLicense(string.Empty,
                            ApplicationInstance.ApplicationFolders.ApplicationPath,
                            ApplicationInstance.ApplicationInfo.ApplicationInstanceName,
                            app_exe_name,
                            ApplicationInstance.ApplicationInfo.InstanceNumber,
                            server_name,
                            license_contents,
                            _logger);
                        if (!load_result.IsValid)
                        {
                            return new AcquireConcurrentLicenseResult(load_result.ErrorMessages.ToArray(), AcquireConcurrentLicenseErrors.Invalid, load_result);
                        }

                        // A trailing dot-and-digits suffix is replaced by the parsed concurrent
                        // limit: "ABC.5" with limit 10 becomes "ABC.10". With no parsed license
                        // the suffix is removed, leaving "ABC.", and text without such a suffix is
                        // sent unchanged.
                        var server_license_key = Regex.Replace(license_contents, @"\.\d+$", load_result.License?.ConcurrentLimit.ToString() ?? string.Empty);
                        var response2 = client.GrabLicense(server_license_key);
                        if (response2.Success)
                        {
                            // Both timestamps are refreshed only here, which lets Check skip the
                            // server for the next 120 seconds.
                            LastCheck = DateTime.Now;
                            LastHeartbeat = LastCheck;
                            HasLicense = true;

                            return new AcquireConcurrentLicenseResult(license_contents, load_result);
                        }
                        else
                        {
                            HasLicense = false;
                            return new AcquireConcurrentLicenseResult(new[] { "Could not grab concurrent license" }, AcquireConcurrentLicenseErrors.Rejected, load_result);
                        }
                    }

                    var status = response!.HttpStatusCode == HttpStatusCode.OK
                        ? AcquireConcurrentLicenseErrors.Invalid
                        : AcquireConcurrentLicenseErrors.ServerNotFound;

                    _logger.LogWarning(response.ErrorMessage ?? "");

                    return new AcquireConcurrentLicenseResult(new[]
                    {
                        $"Could not get license file from server '{ServerEndpoint.BaseAddress}'\n{response.ErrorMessage}"
                    }, status);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new AcquireConcurrentLicenseResult(new[] { ex.Message }, AcquireConcurrentLicenseErrors.Other);
            }
        }

        /// <summary>
        /// Any exception is logged and swallowed, and in that case HasLicense keeps its previous
        /// value.
        /// </summary>
        public void ReleaseLicense()
        {
            try
            {
                using (var client = AuthorityServerUtil.CreateLicenseClient(ServerEndpoint, _logger))
                {
                    _logger.LogInformation($"Releasing license from server '{ServerEndpoint.BaseAddress}'");
                    client.ReleaseLicense();
                    HasLicense = false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Creates a fresh timer seeded with the current license validity and starts it against
        /// ServerEndpoint. If the start returns false, the timer's errors are logged and the timer
        /// is stopped and discarded, so later Check calls throw until a start succeeds.
        /// </summary>
        public bool StartHeartbeat(ApplicationLicense current_license)
        {
            try
            {
                _licenseTimer = new ConcurrencyTimer_Class(_logger);
                _licenseTimer.LicenseIsValid = current_license.IsValid;
                var result = _licenseTimer.StartTimer(ServerEndpoint);

                if (result)
                    return true;

                DebugTimerErrors(_licenseTimer);
                _licenseTimer.StopTimer();
                _licenseTimer = null;
                _logger.LogWarning("Failed to start License Heartbeat");
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Logs each non-blank line of the timer's accumulated error text as a separate entry, then
        /// clears that text; any failure while doing so is logged rather than thrown.
        /// </summary>
        private void DebugTimerErrors(ConcurrencyTimer_Class license_timer)
        {
            try
            {
                if (license_timer == null || !license_timer.HasErrors)
                    return;

                license_timer.ErrorMessages.SplitLines()
                    .Where(l => !string.IsNullOrWhiteSpace(l))
                    .ToList()
                    .ForEach(e => _logger.LogError(e));

                license_timer.ClearErrors();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Success instances carry the license text and an empty error array. Failure instances
        /// have a null Value and carry the load result only when the license was loaded before the
        /// failure.
        /// </summary>
        public class AcquireConcurrentLicenseResult
        {
            public AcquireConcurrentLicenseResult(string value, LoadLicenseResult load_license_result)
            {
                Value = value;
                Status = AcquireConcurrentLicenseErrors.None;
                Errors = Array.Empty<string>();
                LoadLicenseResult = load_license_result;
            }

            public AcquireConcurrentLicenseResult(string[] errors, AcquireConcurrentLicenseErrors status, LoadLicenseResult load_license_result)
            {
                Value = null;
                Errors = errors;
                Status = status;
                LoadLicenseResult = load_license_result;
            }

            public AcquireConcurrentLicenseResult(string[] errors, AcquireConcurrentLicenseErrors status)
            {
                Value = null;
                Errors = errors;
                Status = status;
                LoadLicenseResult = null;
            }

            public string Value { get; }

            public AcquireConcurrentLicenseErrors Status { get; }

            public string[] Errors { get; private set; }

            /// <summary>
            /// Builds a new array instead of changing the old one, so an array read earlier from
            /// Errors is left as it was.
            /// </summary>
            public void AddAdditionalErrors(IEnumerable<string> additional_errors)
            {
                Errors = Errors.Concat(additional_errors).ToArray();
            }

            public LoadLicenseResult LoadLicenseResult { get; }
        }

        /// <summary>
        /// Valid starts false. Check fills Errors only on failure, with a new list copied from
        /// AcquireResult.Errors plus its own messages.
        /// </summary>
        public class ConcurrentLicenseResult
        {
            public bool Valid { get; set; } = false;

            public bool NoServerConnection { get; set; }

            public AcquireConcurrentLicenseResult AcquireResult { get; set; }

            public List<string> Errors { get; set; } = new List<string>();
        }

        /// <summary>
        /// Each alias compares equal to its target because they share one underlying value, so
        /// ToString on such a value may return either name.
        /// </summary>
        public enum AcquireConcurrentLicenseErrors
        {
            None = 0,
            ServerNotFound = 1,
            Timeout = 2,
            Invalid = 3,
            Rejected = 4,
            Other = 5,
            // Names the desktop client (210) uses: aliases for the states above.
            serverOffline = ServerNotFound,
            serverUnreachable = Timeout,
            requestDenied = Rejected,
            serverError = Other,
        }

        public void Dispose() => Dispose(true);

        /// <summary>
        /// Only the first call disposes the timer and swallows any exception from it; later calls
        /// return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            if (disposing)
            {
                try
                {
                    _licenseTimer?.Dispose();
                    _licenseTimer = null;
                }
                catch
                { }
            }
            _isDisposed = true;
        }
    }
}
