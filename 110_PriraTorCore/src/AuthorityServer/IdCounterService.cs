/*
 * Issues ID counter values from the Authority server and keeps a cached list of the server's
 * counters. A value is requested for a counter name and a request id. Results are memoized per
 * lower-cased name and id, so repeated requests for the same document return the same value
 * without incrementing again. The server is contacted only when the endpoint options are
 * configured, through clients created and disposed per call. The counter list is refreshed at most
 * every thirty seconds unless forced, and the refresh time and last error are exposed for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.Configuration.Models;
using PriraTor.Dependencies;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.AuthorityServer;

[SingletonDependency]
public sealed class IdCounterService
{
    /// <summary>
    /// Minimum age in seconds of the cached counter list before UpdateIDCountersFromServerAsync
    /// refreshes it without being forced.
    /// </summary>
    private const int UPDATE_TIMEOUT_SECONDS = 30;

    private readonly ILogger                           _logger;
    private readonly IAuthorityServerEndpointOptionsAccessor _endpointProvider;
    private readonly IIdCounterClientFactory           _clientFactory;

    /// <summary>
    /// Null until the first successful refresh; replaced as a whole on each later success.
    /// </summary>
    private List<IDCounter>                  _counters;
    /// <summary>
    /// Memo of counters keyed as "lowercasename-requestid"; it is also the lock object that
    /// serializes value lookups and server increments.
    /// </summary>
    private readonly Dictionary<string, LazyIDCounter> _activeCounters;

    /// <summary>
    /// Compared against UtcNow; MinValue marks that no refresh has succeeded yet.
    /// </summary>
    private DateTime _last_id_counter_update     = DateTime.MinValue;
    /// <summary>
    /// Holds the message of the last exception from a list refresh; cleared at the start of each
    /// refresh attempt and of each server increment.
    /// </summary>
    private string   _id_counter_update_message  = string.Empty;


    /// <summary>
    /// Constructor.
    /// </summary>
    public IdCounterService(IAuthorityServerEndpointOptionsAccessor endpoint_provider, IIdCounterClientFactory client_factory, ILogger logger)
    {
        _endpointProvider = endpoint_provider;
        _clientFactory    = client_factory;
        _logger           = logger;

        _activeCounters = new Dictionary<string, LazyIDCounter>();
    }


    #region Public methods

    /// <summary>
    /// Checked before every server call; when false, nothing is sent and counter values stay empty.
    /// </summary>
    private bool EndpointConfigured => _endpointProvider.EndpointOptions.IsConfigured();


    /// <summary>
    /// Gets the id counter names, sorted by name.
    /// </summary>
    public string[] IDCounterNames
    {
        get
        {
            if (_counters == null)
            {
                // Before any successful refresh the list is null, so an empty array is returned
                // rather than throwing.
                return Array.Empty<string>();
            }

            // The sort ignores case, so "alpha", "Beta" and "gamma" come out in that order.
            return _counters
                   .OrderBy(c => c.CounterName, StringComparer.InvariantCultureIgnoreCase)
                   .Select(c => c.CounterName)
                   .ToArray();
        }
    }

    /// <summary>
    /// Gets the last time id counters were updated.
    /// </summary>
    public DateTime LastIDCounterUpdate
    {
        get => _last_id_counter_update;
    }

    /// <summary>
    /// Gets the id counter update message.
    /// </summary>
    public string IDCounterUpdateMessage
    {
        get => _id_counter_update_message;
    }

    /// <summary>
    /// Gets the next document id counter value for a job.
    /// </summary>
    public string GetDocIDCounterValue(ApplicationConfiguration app_config, JobConfiguration job, Guid document_guid)
    {
        bool useDocCounter = false;
        string counterName = null;
        string scriptresult  = null;

        // The job's own BatchIdentifierSource wins; the application-wide DocumentIdentifierSource
        // is used only when the job does not select the server counter.
        if (job.BatchIdentifierSource == BatchIdentifierSources.ServerDocumentIDCounter)
        {
            useDocCounter = true;
            counterName = job.ServerDocIdCounterName;
        }
        else if (app_config.DocumentIdentifierSource == BatchIdentifierSources.ServerDocumentIDCounter)
        {
            useDocCounter = true;
            counterName = app_config.ServerDocIdCounterName;
        }
        
        if (useDocCounter)
        {
            // A selected source without a counter name logs a warning and yields null instead of
            // asking the server.
            if (string.IsNullOrEmpty(counterName))
            {
                _logger.LogWarning("Can't get the document ID counter value for job '" + job.Name + "' because no counters are specified");
            }
            else
            {
                scriptresult = GetIDCounterValue(counterName, document_guid);
            }
        }

        // Null when no server counter is selected, when no name is set, or when the server gave no
        // value.
        return scriptresult;
    }

    /// <summary>
    /// Gets the next document id counter value for a route.
    /// </summary>
    public string GetDocIDCounterValue(ApplicationConfiguration app_config, RouteConfiguration route, Guid document_guid)
    {
        bool useDocCounter = false;
        string counterName = null;
        string scriptresult  = null;

        // Same precedence as the job overload: the route's setting first, then the application
        // default.
        if (route.BatchIdentifierSource == BatchIdentifierSources.ServerDocumentIDCounter)
        {
            useDocCounter = true;
            counterName = route.ServerDocIdCounterName;
        }
        else if (app_config.DocumentIdentifierSource == BatchIdentifierSources.ServerDocumentIDCounter)
        {
            useDocCounter = true;
            counterName = app_config.ServerDocIdCounterName;
        }
        
        if (useDocCounter)
        {
            if (string.IsNullOrEmpty(counterName))
            {
                _logger.LogWarning("Can't get the document ID counter value for route '" + route.Name + "' because no counters are specified");
            }
            else
            {
                scriptresult =  GetIDCounterValue(counterName, document_guid);
            }
        }

        return scriptresult;
    }


    /// <summary>
    /// Gets the id counter value for the counter name and request id, incrementing the counter if no value is held yet.
    /// </summary>
    public string GetIDCounterValue(string counter_name, Guid request_id)
    {
        // Null or empty names return null before any lookup or server call.
        if (string.IsNullOrEmpty(counter_name))
        {
            return null;
        }

        // Lower-casing makes names that differ only by case share one entry: "Invoice" and
        // "INVOICE" with the same request id both map to "invoice-" plus the id. The stored
        // counter keeps the first caller's spelling.
        var key = $"{counter_name.ToLowerInvariant()}-{request_id}";

        // The server increment runs inside this lock, so concurrent callers for any key wait for
        // it, and two threads cannot increment the same key twice.
        lock (_activeCounters)
        {
            LazyIDCounter counter;
            if (_activeCounters.ContainsKey(key))
            {
                counter = _activeCounters[key];
            }
            else
            {
                counter = new LazyIDCounter(counter_name, request_id);
                _activeCounters.Add(key, counter);
            }

            // If no value is held yet, increment the counter on the server
            if (string.IsNullOrEmpty(counter.OutputValue))
            {
                // Runs again on later calls while the value is still empty, so a failed or
                // unconfigured attempt is retried next time rather than cached.
                counter = IncrementIDCounter(counter);
            }

            // Can be null if the increment failed, returned no success, or the endpoint is not
            // configured.
            return counter.OutputValue;
        }
    }


    /// <summary>
    /// Increments the id counter by calling the Authority server with the counter name and request id.
    /// Returns the next counter output value.
    /// </summary>
    private LazyIDCounter IncrementIDCounter(LazyIDCounter counter)
    {
        // Stays empty unless an exception occurs, so a non-success response leaves ErrorMessage
        // empty and CounterData unchanged.
        var message = string.Empty;

        if (EndpointConfigured)
        {
            using (var client = _clientFactory.CreateIdCounterClient())
            {
                try
                {
                    _logger.LogInformation("Incrementing the ID counter '" + counter.CounterName + "' on Authority server");
                    
                    _id_counter_update_message = string.Empty;


                    var request = new IDCounterIncrementRequest
                    {
                        CounterName = counter.CounterName,
                        RequestID   = counter.RequestID,
                        User        = System.Environment.UserName,
                        Machine     = System.Environment.MachineName,
                    };

                    // Blocks on the async call through the thread pool while the caller still
                    // holds the lock.
                    var response = Task.Run(() => client.IncrementCounterAsync(request)).GetAwaiter().GetResult();
                    if (response.Success)
                    {
                        // Storing the server's counter makes its OutputValue the memoized value
                        // for this key.
                        counter.CounterData = response.Value;

                        _logger.LogDebug("Incremented ID counter");
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogWarning("Incrementing ID counter failed: " + ex.Message);

                    message = ex.Message;
                    // Clearing the data makes OutputValue null, so the next request for this key
                    // tries the server again.
                    counter.CounterData = null;
                }
            }
        }
        else
        {
            _logger.LogTrace("Not updating ID counters as WebServiceUrl property is not set");
        }

        // Overwrites any earlier error, so a successful retry clears the previous message.
        counter.ErrorMessage = message;
        
        return counter;
    }


    /// <summary>
    /// Updates the id counters from the Authority Server
    /// </summary>
    public async Task<bool> UpdateIDCountersFromServerAsync(bool force_update = false)
    {
        var updated = false;

        // Uses UTC to match the stored time; with MinValue the difference is very large, and the
        // MinValue test below checks the same case directly.
        var seconds_since_last_update = (DateTime.UtcNow - _last_id_counter_update).TotalSeconds;

        // Example: a refresh 20 seconds after the last success is skipped unless forced; at 30
        // seconds or more it runs.
        if (force_update || _last_id_counter_update == DateTime.MinValue || seconds_since_last_update >= UPDATE_TIMEOUT_SECONDS)
        {
            if (EndpointConfigured)
            {
                _logger.LogInformation("Updating ID counters from Authority server");

                _id_counter_update_message = string.Empty;

                using (var client = _clientFactory.CreateIdCounterClient())
                {
                    try
                    {
                        var result = await client.GetAllCountersAsync();
                        if (result.Success)
                        {
                            // Copied into a list so later reads of IDCounterNames work on stored
                            // data rather than the response.
                            _counters = result.Value.ToList();

                            updated = true;

                            // The time is set only on success, so failed attempts leave the
                            // throttle open and the next call retries.
                            _last_id_counter_update = DateTime.UtcNow;
                            _logger.LogDebug("Updating ID counters succeeded");
                        }
                        else
                        {
                            // A non-success result is logged but does not set the update message;
                            // only exceptions do.
                            _logger.LogWarning("Updating ID counters failed: " + result.ErrorMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogWarning("Get ID counters error. Ex=" + ex.Message);
                        _id_counter_update_message = ex.Message;
                    }
                }
            }
            else
            {
                _logger.LogTrace("Not updating ID counters as WebServiceUrl property is not set");
            }
        }
        else
        {
            _logger.LogDebug($"Not updating ID counters. force_update = {force_update}, seconds since update = {seconds_since_last_update}");
        }

        // True only when a new counter list was stored during this call.
        return updated;
    }

    #endregion
}
