/*
 * Security clearance operations run over their own service proxy: setting a document's security
 * level and supplemental markings, and reading the levels and markings assigned to a user. The
 * shape matches the records-management client. The constructor builds the proxy from session
 * parameters, a local function receives the token and builds the request, ExecuteRequestAsync runs
 * it, and HandleResult maps the response. Both read operations turn a null result array into an
 * empty list, so callers never receive null on success.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using WebServices.Cws.SecurityClearance;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    public class SecurityClearanceClient : ClientBase, ISecurityClearanceClient
    {
        private readonly WebServices.Cws.SecurityClearance.RMSecManagementClient _securityClearanceHandler;

        /// <summary>
        /// The binding's transport security comes from the server address scheme and the configured
        /// authentication type. The endpoint is the security-clearance suffix resolved against
        /// ServerAddress.
        /// </summary>
        public SecurityClearanceClient(ILogger logger, Session session) : base(logger, session)
        {
            var use_https = session.SessionParameters.UseHttps();
            var use_windows_authentication = session.SessionParameters.UseWindowsAuthentication();

            var binding = WcfBindingHelper.CreateBasicHttpBinding(use_https, use_windows_authentication);
            _securityClearanceHandler = new WebServices.Cws.SecurityClearance.RMSecManagementClient(
                binding, session.SessionParameters.SecurityClearanceEndpointAddress());
        }

        /// <summary>
        /// supp_marks may be null. The null-conditional then sends a null array instead of
        /// throwing, and a non-null list keeps its order in the array.
        /// </summary>
        public Task<ClientResult<bool>> SetSupplementalMarkingsOnDocumentAsync(
            long node_id,
            List<string> supp_marks
        )
        {
            async Task<SetItemSuppMarksResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _securityClearanceHandler.SetItemSuppMarksAsync(
                    new SetItemSuppMarksRequest
                    {
                        OTAuthentication = authentication_token,
                        nodeID = node_id,
                        suppMarks = supp_marks?.ToArray()
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            // The bool is the service's own answer to the update, not the request outcome, which
            // ClientResult.Success carries.
            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (SetItemSuppMarksResponse data) => data.SetItemSuppMarksResult
            );
        }

        public Task<ClientResult<bool>> SetSecurityLevelOnDocumentAsync(
            long node_id,
            int security_level
        )
        {
            // Only Level is set on the clearance info. Every other field keeps its default value.
            var clearance_info = new RMSecClearanceInfo
            {
                Level = security_level, // use level instead of name as name is internally localized
            };

            async Task<SetItemSecResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _securityClearanceHandler.SetItemSecAsync(
                    new SetItemSecRequest()
                    {
                        OTAuthentication = authentication_token,
                        nodeID = node_id,
                        secInfo = clearance_info
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (SetItemSecResponse data) => data.SetItemSecResult
            );
        }

        public Task<ClientResult<List<SecurityLevelInfo>>> GetUserSecurityLevelsAsync(long user_id)
        {
            async Task<GetUserSecResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _securityClearanceHandler.GetUserSecAsync(
                    new GetUserSecRequest()
                    {
                        OTAuthentication = authentication_token,
                        userID = user_id
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            // Each server entry is projected to a SecurityLevelInfo with its Level and Name. For
            // example, a response with no result array gives a successful result holding a list
            // with Count 0.
            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (GetUserSecResponse data) => data.GetUserSecResult?.Select(
                    (RMSecLevelInfo security_level) => new SecurityLevelInfo
                    {
                        Level = security_level.Level,
                        Name = security_level.Name
                    }
                ).ToList() ?? []
            );
        }
        
        /// <summary>
        /// Uses the same projection pattern for supplemental markings. Description and SuppMark are
        /// copied per element, and a null array becomes an empty list.
        /// </summary>
        public Task<ClientResult<List<SuppMarkingInfo>>> GetUserSupplementalMarkingsAsync(long user_id)
        {
            async Task<GetUserSuppMarksResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _securityClearanceHandler.GetUserSuppMarksAsync(
                    new GetUserSuppMarksRequest()
                    {
                        OTAuthentication = authentication_token,
                        userID = user_id
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (GetUserSuppMarksResponse data) => data.GetUserSuppMarksResult?.Select(
                    (RMSecSuppMarkInfo supplemental_mark) => new SuppMarkingInfo
                    {
                        Description = supplemental_mark.Description,
                        SuppMark = supplemental_mark.SuppMark
                    }
                ).ToList() ?? []
            );
        }
    }
}
