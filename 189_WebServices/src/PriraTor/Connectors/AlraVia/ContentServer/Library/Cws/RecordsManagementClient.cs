/*
 * Records-management operations run over a service proxy: reading classification nodes, applying a
 * classification with extra metadata, and setting or clearing a node's official flag. Every public
 * method follows one pattern. A local function builds the request with the token passed to it,
 * ExecuteRequestAsync from ClientBase runs that function, and HandleResult maps the response into
 * a library model or a bool. The proxy is built once in the constructor from the session's
 * parameters, so its binding and endpoint stay fixed for the instance's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using WebServices.Cws.RecordsManagement;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;
using ClassificationInfo = PriraTor.Connectors.AlraVia.ContentServer.Library.Models.ClassificationInfo;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    public class RecordsManagementClient : ClientBase, IRecordsManagementClient
    {
        private readonly WebServices.Cws.RecordsManagement.RecordsManagementClient _recordsManagementHandler;

        /// <summary>
        /// Binding security follows the server address scheme and the configured authentication
        /// type. The endpoint is the records-management suffix resolved against ServerAddress.
        /// </summary>
        public RecordsManagementClient(ILogger logger, Session session) : base(logger, session)
        {
            var use_https = session.SessionParameters.UseHttps();
            var binding = WcfBindingHelper.CreateBasicHttpBinding(
                use_https, session.SessionParameters.UseWindowsAuthentication());
            _recordsManagementHandler = new WebServices.Cws.RecordsManagement.RecordsManagementClient(
                binding, session.SessionParameters.RecordsManagementEndpointAddress());
        }

        public Task<ClientResult<ClassificationInfo>> GetClassificationAsync(
            long class_id
        )
        {
            // The token arrives as a parameter supplied by ExecuteRequestAsync. Assigning it to
            // OTAuthentication invokes the implicit operator that builds this service's header
            // type.
            async Task<RMGetClassificationInfoResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _recordsManagementHandler.RMGetClassificationInfoAsync(
                    new RMGetClassificationInfoRequest()
                    {
                        OTAuthentication = authentication_token,
                        NodeID = class_id,
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            // On success the returned class definition is converted to the library model. On
            // failure the result is passed through re-typed, and ConvertClassInfo is not called.
            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (RMGetClassificationInfoResponse data) => ConvertClassInfo(data.RMGetClassificationInfoResult)
            );
        }
        
        /// <summary>
        /// Selectable is read from a nullable bool and counts as false when the server leaves it unset.
        /// </summary>
        private ClassificationInfo ConvertClassInfo(RMClassDefInfo class_info)
        {
            return new ClassificationInfo
            {
                FileNumber = class_info.FileNumber,
                Selectable = class_info.Selectable ?? false,
                Id = class_info.NodeID,
                Name = class_info.Name
            };
        }

        /// <summary>
        /// Fetches the top of the classification tree. The request carries only the token, and the
        /// result goes through the same conversion as GetClassificationAsync.
        /// </summary>
        public Task<ClientResult<ClassificationInfo>> GetClassificationRootAsync()
        {
            async Task<RMGetClassificationRootResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _recordsManagementHandler.RMGetClassificationRootAsync(
                    new RMGetClassificationRootRequest()
                    {
                        OTAuthentication = authentication_token,
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (RMGetClassificationRootResponse data) => ConvertClassInfo(data.RMGetClassificationRootResult)
            );
        }

        public Task<ClientResult<List<ClassificationInfo>>> GetClassificationChildrenAsync(
            long class_id
        )
        {
            async Task<RMGetClassificationChildrenResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _recordsManagementHandler.RMGetClassificationChildrenAsync(
                    new RMGetClassificationChildrenRequest()
                    {
                        OTAuthentication = authentication_token,
                        ClassID = class_id,
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            // A null child array from the server becomes an empty list, so callers see zero
            // children rather than null. Present elements are converted one by one in server
            // order.
            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (RMGetClassificationChildrenResponse data) => data.RMGetClassificationChildrenResult?.Select(
                    (RMClassDefInfo classification) => ConvertClassInfo(classification)
                ).ToList() ?? []
            );
        }

        /// <summary>
        /// Copies seventeen metadata fields from classify_info into the service's additional-info
        /// object before the request function is created, and the function captures that finished
        /// object. Because this method is not async, a null classify_info throws at the call
        /// itself, before any task is returned.
        /// </summary>
        public Task<ClientResult<bool>> ClassifyAsync(long node_id, long class_id, ClassifyInfo classify_info)
        {
            var additional_info = new WebServices.Cws.RecordsManagement.RMAdditionalInfo();
            additional_info.Accession = classify_info.Accession;
            additional_info.Addressee = classify_info.Addressee;
            additional_info.CyclePeriod = classify_info.CyclePeriod;
            additional_info.DocDate = classify_info.DocDate;
            additional_info.Essential = classify_info.Essential;
            additional_info.Establishment = classify_info.Establishment;
            additional_info.LastReviewDate = classify_info.LastReviewDate;
            additional_info.NextReviewDate = classify_info.NextReviewDate;
            additional_info.Official = classify_info.Official;
            additional_info.Originator = classify_info.Originator;
            additional_info.ReceivedDate = classify_info.ReceivedDate;
            additional_info.RSI = classify_info.RSI;
            additional_info.SentTo = classify_info.SentTo;
            additional_info.Status = classify_info.Status;
            additional_info.StatusDate = classify_info.StatusDate;
            additional_info.Storage = classify_info.Storage;
            additional_info.Subject = classify_info.Subject;

            async Task<RMApplyClassificationResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                // secClassIDs is sent as an empty array, so this call supplies no security
                // classification IDs alongside the records classification.
                return await _recordsManagementHandler.RMApplyClassificationAsync(
                    new RMApplyClassificationRequest()
                    {
                        OTAuthentication = authentication_token,
                        secClassIDs = [],
                        nodeID = node_id,
                        classID = class_id,
                        AdditionalInfo = additional_info,
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            // The returned bool is the service's own result and is separate from
            // ClientResult.Success. A request can succeed and still yield false.
            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (RMApplyClassificationResponse data) => data.RMApplyClassificationResult
            );
        }

        /// <summary>
        /// Sets the official flag on a single node. RemoveOfficialAsync below has the same request
        /// shape and clears it.
        /// </summary>
        public Task<ClientResult<bool>> MarkOfficialAsync(long node_id)
        {
            async Task<RMMarkOfficialResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _recordsManagementHandler.RMMarkOfficialAsync(
                    new RMMarkOfficialRequest()
                    {
                        OTAuthentication = authentication_token,
                        NodeID = node_id
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (RMMarkOfficialResponse data) => data.RMMarkOfficialResult
            );
        }
        
        /// <summary>
        /// Mirrors MarkOfficialAsync. Only the service operation and the response field read
        /// differ.
        /// </summary>
        public Task<ClientResult<bool>> RemoveOfficialAsync(long node_id)
        {
            async Task<RMRemoveOfficialResponse> request(
                ConvertableAuthenticationToken authentication_token
            )
            {
                return await _recordsManagementHandler.RMRemoveOfficialAsync(
                    new RMRemoveOfficialRequest()
                    {
                        OTAuthentication = authentication_token,
                        NodeID = node_id
                    }
                ).ConfigureAwait(continueOnCapturedContext: false);
            }

            return this.ExecuteRequestAsync(
                request: request
            ).HandleResult(
                (RMRemoveOfficialResponse data) => data.RMRemoveOfficialResult
            );
        }
    }
}
