/*
 * Wraps a Graph client for user, service principal and mailbox access, turning every exception
 * from a Graph call into a ClientResult instead of letting it escape. Each lookup method awaits a
 * single Graph request and sends any failure through ProcessException. ProcessException maps
 * cancellation and HTTP 401 to their own statuses and logs everything else as an error.
 * GetMailboxClient targets either the signed-in user or a named user, depending on its argument
 * and on the permission type given at construction. It hands a request builder factory to
 * OutlookMailboxClient.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.MessagingHandlers;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class OutlookClient
    {
        private readonly ILogger _logger;
        private readonly GraphServiceClient _service;
        public PermissionTypes PermissionsType { get; }
        public User CurrentUser { get; private set; }

        public OutlookClient(ILogger logger, AuthorisationHandler authorisation_handler, PermissionTypes permissions_type)
        {
            _logger = logger;
            _service = new GraphServiceClientFactory(_logger).Create(authorisation_handler);
            PermissionsType = permissions_type;
        }

        /// <summary>
        /// A ServiceException with any status other than Unauthorized falls through to the same
        /// warning log and Error result as any other exception.
        /// </summary>
        private ClientResult ProcessException(Exception ex)
        {
            // Cancellation is returned without being logged.
            if (ex is OperationCanceledException cancelled_ex)
            {
                return ClientResult.Cancel(cancelled_ex.Message);
            }
            else if (ex is ServiceException service_ex)
            {
                if (service_ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return ClientResult.Unauthorised(service_ex.Message);
                }
            }

            _logger.LogWarning(ex, ex.ToString());
            return ClientResult.Error(ex.Message);
        }

        public async Task<ClientResult<ServicePrincipal>> GetServicePrincipalAsync(string id, CancellationToken cancellation_token)
        {
            try
            {
                var service_principal = await _service
                    .ServicePrincipals[id]
                    .Request()
                    .GetAsync(cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(service_principal);
            }
            catch (Exception ex)
            {
                // ProcessException returns a non-generic result, which the implicit conversion
                // turns into ClientResult<ServicePrincipal> with a null Value.
                return ProcessException(ex);
            }
        }

        public async Task<ClientResult<User>> GetCurrentUserAsync(CancellationToken cancellation_token = default)
        {
            try
            {
                var user = await _service
                    .Me
                    .Request()
                    .GetAsync(cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(user);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        public async Task<ClientResult<User>> GetUserAsync(string user_id, CancellationToken cancellation_token = default)
        {
            try
            {
                var user = await _service
                    .Users[user_id]
                    .Request()
                    .GetAsync(cancellation_token)
                    .ConfigureAwait(false);

                return ClientResult.Ok(user);
            }
            catch (Exception ex)
            {
                return ProcessException(ex);
            }
        }

        /// <summary>
        /// Returns a factory rather than a builder, so each use gets a fresh request builder. With
        /// no user given, delegated permissions fall back to the signed-in user through Me.
        /// Application permissions have no signed-in user, so an id is required and an
        /// ArgumentException is thrown here, before any request is made.
        /// </summary>
        private Func<IUserRequestBuilder> GetUserRequestBuilderFactory(string user_id_or_upn)
        {
            if (string.IsNullOrEmpty(user_id_or_upn))
            {
                if (PermissionsType == PermissionTypes.Application)
                {
                    throw new ArgumentException("A valid user id is required to perform this operation");
                }

                return () => _service.Me;
            }
            else
            {
                return () => _service.Users[user_id_or_upn];
            }
        }

        public OutlookMailboxClient GetMailboxClient(string user_id_or_upn)
        {
            var request_builder_factory = GetUserRequestBuilderFactory(user_id_or_upn);

            return new OutlookMailboxClient(_logger, request_builder_factory);
        }
    }
}
