/*
 * Holds the state of a throughput quota kept on an authority server: the counter name, quota,
 * current count, expiry and the documents not yet reported. AddDocument queues a document and
 * immediately calls IncrementCounter, which sends the whole queue. The queue and the try count are
 * cleared only when the server accepts the report, so documents from a failed report are sent
 * again with the next one. UpdateCounterStatus only refreshes CurrentCount from the server, and
 * Check compares that count with Quota to decide whether work may continue and whether to raise
 * one-time warnings. Each server call builds a new client and blocks until its task finishes.
 */
using System.Text.RegularExpressions;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.AuthorityServer
{
    public class ThroughputContext
    {
        private readonly ILogger _logger;

        public ThroughputContext(ILogger logger)
        {
            _logger = logger;

            // Both modes start off and the queue starts empty; in the shown code PageMode changes
            // only the unit word in messages and the flag sent in the payload.
            ThroughputMode = false;
            PageMode = false;
            Documents = new List<ThroughputDocument>();
        }

        public bool ThroughputMode { get; set; }
        public bool PageMode { get; set; }

        public AuthorityServerEndpointOptions ServerEndpoint { get; set; }
        public DateTime Created { get; set; }
        public string CounterName { get; set; } = string.Empty;
        public DateTime Expires { get; set; }

        public int Quota { get; set; }
        public int CurrentCount { get; set; }

        /// <summary>
        /// Counts server attempts since it was last reset; it appears in the success log message.
        /// </summary>
        private int NumberOfTries { get; set; }

        private List<ThroughputDocument> Documents { get; set; }

        public string GetCounterName(string license_string)
        {
            try
            {
                // Drops the text after the last '.'; with no '.', LastIndexOf returns -1,
                // Substring throws, and after the error is logged the whole string is hashed.
                license_string = license_string.Substring(0, license_string.LastIndexOf('.'));
            }
            catch (ArgumentOutOfRangeException ex)
            {
                _logger.LogError("This license appears not to be a concurrent license");
                _logger.LogError("{ex}", ex);
            }

            // The base64 form of the 32-byte HMAC-SHA256 result is 44 characters long; removing
            // '+', '/' and '=' leaves an alphanumeric name of at most 44 characters.
            return Regex.Replace(CalculateHmacHash(license_string, "<authority-server-hmac-key>"), "[^a-z0-9]", string.Empty, RegexOptions.IgnoreCase);
        }

        private static string CalculateHmacHash(string message, string secret = "")
        {
            secret = secret ?? string.Empty;
            // ASCIIEncoding turns each non-ASCII character into '?', so inputs that differ only in
            // such characters produce the same hash.
            var encoding = new System.Text.ASCIIEncoding();
            var keyByte = encoding.GetBytes(secret);
            var messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
            {
                return Convert.ToBase64String(hmacsha256.ComputeHash(messageBytes));
            }
        }

        public void AddDocument(string filename, int pages)
        {
            Documents.Add(new ThroughputDocument { Filename = filename, Pages = pages });
            // If the report fails, the document stays queued and the next call sends it again
            // along with the new one.
            if (IncrementCounter())
            {
                _logger.LogDebug("Clearing throughput document list and tries counter");
                Documents.Clear();
                NumberOfTries = 0;
            }
        }

        private void IncrementTries()
        {
            NumberOfTries++;
            _logger.LogDebug($"Number of tries to contact the throughput server: {NumberOfTries}");
        }

        private void ClearTries()
        {
            NumberOfTries = 0;
            _logger.LogDebug("Clearing throughput number of tries");
        }

        public bool UpdateCounterStatus()
        {
            var res = false;

            var options = new AuthorityServerClientFactoryOptions();
            var factory = new AuthorityServerClientFactory(ServerEndpoint, options, _logger);
            using (var client = factory.CreateThroughputClient())
            {
                try
                {
                    _logger.LogInformation("Updating throughput counter");
                    IncrementTries();
                    // Blocks the calling thread until the server call finishes.
                    var response = Task.Run(() =>
                    {
                        return client.CheckCounterAsync(CounterName);
                    }).GetAwaiter().GetResult();
                    // Tries are cleared as soon as any response arrives, even an unsuccessful one;
                    // only a thrown exception leaves the count raised.
                    ClearTries();
                    if (response.Success)
                    {
                        CurrentCount = response.Value.Count;
                        res = true;
                        // For example, a count of 45 with a quota of 50 logs 90.0%; because the
                        // divisor is a float, a Quota of 0 shows Infinity or NaN in the text
                        // instead of throwing.
                        _logger.LogInformation($"Counter updated: used {CurrentCount} of {Quota} {(PageMode ? "pages" : "documents")} ({(CurrentCount * 100 / Convert.ToSingle(Quota)):f1}%)");
                    }
                    else
                    {
                        _logger.LogDebug($"Couldn't update counter: {response.ErrorMessage}");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogWarning($"Failed to check counter: {ex.Message}");
                }
                return res;
            }
        }

        public bool IncrementCounter()
        {
            // The payload carries the local count and every queued document; the count the server
            // returns then replaces CurrentCount.
            var res = false;

            // Update counter:
            var payload = new ThroughputStatus
            {
                CounterName = CounterName,
                PageMode = PageMode,
                Count = CurrentCount,
                Quota = Quota,
                Expires = Expires,
                Documents = Documents
            };

            var options = new AuthorityServerClientFactoryOptions();
            var factory = new AuthorityServerClientFactory(ServerEndpoint, options, _logger);
            using (var client = factory.CreateThroughputClient())
            {
                try
                {
                    _logger.LogInformation("Updating throughput counter");
                    IncrementTries();
                    // .Result wraps failures in an AggregateException, which the first catch
                    // flattens to log the inner message.
                    var response = Task.Run(() =>
                    {
                        return client.IncrementCounterAsync(CounterName, payload);
                    }).Result;
                    if (response.Success)
                    {
                        CurrentCount = response.Value.Count;
                        _logger.LogInformation($"Counter updated after {NumberOfTries} tries: used {CurrentCount} of {Quota} {(PageMode ? "pages" : "documents")} ({(CurrentCount * 100 / Convert.ToSingle(Quota))}%)");
                        // Here tries are cleared only on success, so the logged count includes
                        // each failed report since the last reset.
                        ClearTries();
                        res = true;
                    }
                    else
                    {
                        _logger.LogInformation("Couldn't update throughput counter, will try again later.");
                    }
                }
                catch (AggregateException ex)
                {
                    _logger.LogWarning($"Failed to update counter: {ex.Flatten().InnerException?.Message}");
                }
                catch (Exception ex)
                {
                    _logger.LogWarning($"Failed to update counter: {ex.Message}");
                }
            }
            return res;
        }

        public bool Check(PriraTor.Core.Common.AppContext app_context, IEventNotifier event_notifier)
        {
            try
            {
                _logger.LogDebug("Checking if throughput quota has been exceeded");
                // Check returns false only when the count is over the quota or an exception
                // occurs; with a Quota of 1000, a count of 1001 blocks, 951 gives the 95% warning,
                // 851 gives the 85% warning, and 1000 itself passes with the 95% warning.
                var quota_type = PageMode ? "pages" : "documents";

                // Quota exceeded...
                if (CurrentCount > Quota)
                {
                    event_notifier.NotifyWarning(new NotificationEvent($"The quota of {Quota} {quota_type} has been exceeded", ApplicationInstance.ApplicationInfo.ApplicationName));
                    return false;
                }

                if (CurrentCount > Quota * 0.95)
                {
                    // Warn at 95%
                    var message = $"You have reached 95% of the available quota of {Quota} {quota_type}.";

                    // Each threshold is announced only once: the flag is saved to the app settings
                    // right after the notification, and later crossings are only logged.
                    if (!app_context.AppConfig.WarnedQuota95Percent)
                    {
                        event_notifier.NotifyWarning(new NotificationEvent(message, ApplicationInstance.ApplicationInfo.ApplicationName));
                        app_context.AppConfig.WarnedQuota95Percent = true;
                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, _logger);
                    }
                    else
                    {
                        _logger.LogWarning(message);
                    }
                }
                else if (CurrentCount > Quota * 0.85)
                {
                    // Warn at 85%
                    var message = $"You have reached 85% of the available quota of {Quota} {quota_type}.";

                    if (!app_context.AppConfig.WarnedQuota85Percent)
                    {
                        event_notifier.NotifyWarning(new NotificationEvent(message, ApplicationInstance.ApplicationInfo.ApplicationName));
                        app_context.AppConfig.WarnedQuota85Percent = true;
                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, _logger);
                    }
                    else
                    {
                        _logger.LogWarning(message);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception while checking is logged, and the check reports that work may not
                // continue.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
    }
}
