/*
 * Builds the import service for a route and, when the route sets a positive consecutive-error
 * limit, wraps it so that a profile switches itself off after repeated failures. Create makes a
 * new connector executor factory from the connector services and integration events, then builds
 * the plain service on top of it. The decorator asks the shared ConsecutiveErrorCounters for the
 * counter belonging to each profile. It updates that counter from each import result and, once the
 * count reaches the route limit, disables the profile, optionally emails a notice, and resets the
 * counter.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Email;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.Managers
{
    class ConnectorImportDocumentsServiceFactory
    {
        readonly ILogger _logger;
        readonly RouteConfiguration _route;
        readonly ConnectorServices _connectorServices;
        readonly PlaceholderReplacer _placeholderReplacer;
        readonly IIntegrationEvents _integrationEvents;
        readonly ConsecutiveErrorCounters _consecutiveErrorCounter;
        readonly ISmtpExceptionMessageHandler _smtpExceptionMessageHandler;

        public ConnectorImportDocumentsServiceFactory(
            ILogger logger, 
            RouteConfiguration route, 
            ConnectorServices connector_services, 
            PlaceholderReplacer placeholder_replacer,
            IIntegrationEvents integration_events,
            ConsecutiveErrorCounters consecutive_error_counters,
            ISmtpExceptionMessageHandler smtp_exception_message_handler
            )
        {
            _logger = logger;
            _route = route;
            _connectorServices = connector_services;
            _placeholderReplacer = placeholder_replacer;
            _integrationEvents = integration_events;
            _consecutiveErrorCounter = consecutive_error_counters;
            _smtpExceptionMessageHandler = smtp_exception_message_handler;
        }

        /// <summary>
        /// Each call creates a fresh executor factory and service; only the injected dependencies
        /// are shared between them.
        /// </summary>
        public IConnectorImportDocumentsService Create()
        {
            ConnectorActionExecutorFactory connector_action_executor_factory = _connectorServices.CreateConnectorActionExecutorFactory(_integrationEvents);

            var service = new ConnectorImportDocumentsService(_logger, _route, _placeholderReplacer, connector_action_executor_factory);

            // A limit of zero or less means the plain service is returned, so no counting or
            // disabling takes place.
            if (_route.DisableAfterConsecutiveErrorCount > 0)
            {
                return new DisableConnectorImportAfterConsecutiveErrors(_logger, _route, _consecutiveErrorCounter, _placeholderReplacer, _smtpExceptionMessageHandler, service);
            }

            return service;
        }
    }
   
    /// <summary>
    /// Decorator around any IConnectorImportDocumentsService that counts consecutive failed imports
    /// for each profile.
    /// </summary>
    class DisableConnectorImportAfterConsecutiveErrors : IConnectorImportDocumentsService
    {
        readonly ILogger _logger;
        readonly RouteConfiguration _route;
        readonly ConsecutiveErrorCounters _consecutiveErrorCounters;
        readonly PlaceholderReplacer _placeholderReplacer;
        readonly ISmtpExceptionMessageHandler _smtpExceptionMessageHandler;
        readonly IConnectorImportDocumentsService _importDocumentsService;

        public DisableConnectorImportAfterConsecutiveErrors(
            ILogger logger,
            RouteConfiguration route,
            ConsecutiveErrorCounters consecutive_error_counters,
            PlaceholderReplacer placeholder_replacer,
            ISmtpExceptionMessageHandler smtp_exception_message_handler,
            IConnectorImportDocumentsService import_documents_service
            )
        {
            _logger = logger;
            _route = route;
            _consecutiveErrorCounters = consecutive_error_counters;
            _placeholderReplacer = placeholder_replacer;
            _smtpExceptionMessageHandler = smtp_exception_message_handler;
            _importDocumentsService = import_documents_service;
        }

        public async Task<Connectors.Sdk.Client.Actions.Import.ImportedDocumentsResult> ImportDocuments(ImportConnectorProfile import_profile, string base_import_folder, CancellationToken cancellation_token)
        {
            // The counter is fetched before the try block, so the finally block can still check it
            // when the inner import throws.
            OICounter consecutive_error_counter = _consecutiveErrorCounters.ForImportConnectorProfile(import_profile);

            try
            {
                var result = await _importDocumentsService.ImportDocuments(import_profile, base_import_folder, cancellation_token).ConfigureAwait(false);

                // Only Success clears the count. NothingToDo leaves it unchanged, and every other
                // result adds one, so idle polls neither break nor extend a run of failures.
                if (result.Result == Connectors.Sdk.Client.ActionProviderResult.Success)
                {
                    consecutive_error_counter.Reset();
                }
                else if (result.Result != Connectors.Sdk.Client.ActionProviderResult.NothingToDo)
                {
                    consecutive_error_counter.Increment();
                }

                return result;
            }
            finally
            {
                // The threshold is checked in finally, so it is tested after every call, including
                // one whose import threw; a throw itself does not increment the counter.
                if (_route.DisableAfterConsecutiveErrorCount > 0)
                {
                    // For example, with a limit of 3, the results failure, failure, NothingToDo,
                    // failure give counts 1, 2, 2, 3. The third failure disables the profile.
                    if (consecutive_error_counter.Count >= _route.DisableAfterConsecutiveErrorCount)
                    {
                        DisableImportProfile(_route, import_profile, consecutive_error_counter);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the optional notification first, then disables the profile and clears its counter.
        /// </summary>
        void DisableImportProfile(RouteConfiguration route, ImportConnectorProfile import_profile, OICounter consecutive_error_counter)
        {
            _logger.LogWarning($"Disabling Import Connector Profile '{import_profile.Name}' after {consecutive_error_counter.Count} consecutive errors");

            // The email goes out only when sending is switched on and at least some address text
            // is configured; otherwise only the warning is logged.
            if (route.DisablingSendEmail && !string.IsNullOrEmpty(route.DisablingEmailAddresses))
            {
                string subject = "Disabling Import Profile '" + route.Name + "' due to Errors - Notification Email";
                string body = string.Format("The Import Profile '{0}' on Route '{1}' running on {2} has been disabled due to {3} errors.\n\nThis email notification was automatically generated by {4}. Please do not reply.\n\nPriraTor - Making Digital Work",
                    import_profile.Name,
                    route.Name,
                    System.Environment.MachineName,
                    consecutive_error_counter.Count,
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceName);

                // The message is sent with no attachments, and the replacer is passed so
                // placeholders in it can be resolved.
                _smtpExceptionMessageHandler.SendMessage(route.DisablingEmailAddresses, subject, body, System.Array.Empty<string>(), _placeholderReplacer);
            }

            // The profile is disabled by changing the profile object passed in.
            import_profile.Enabled = false;
            // Resetting the counter means a profile that is enabled again starts counting from
            // zero instead of being disabled at once.
            consecutive_error_counter.Reset();
        }
    }
}
