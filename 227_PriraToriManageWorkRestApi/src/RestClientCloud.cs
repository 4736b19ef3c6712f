using PriraTor.iManageWork.RestApi.Authentication;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.iManageWork.RestApi
{
    /// <summary>
    /// Client for accessing the iManage Work Cloud RESTful service.
    /// </summary>
    /// <remarks>This class is responsible for creating the correct URLs for each endpoint, the correct
    /// request and response headers, and managing authentication.</remarks>
    public class RestClientCloud : RestClientV2, IRestClient
    {
        /// <summary>
        /// A max_results of 0 is forwarded unchanged to the base class.
        /// </summary>
        public RestClientCloud(
          Uri base_url,
          Microsoft.Extensions.Logging.ILogger logger,
          IAuthenticationHandler authentication_handler,
          string customer_id, string library_id, int max_results = 0, bool ignore_ssl_certificate_errors = false) : base(base_url, logger, authentication_handler, customer_id, library_id, max_results, ignore_ssl_certificate_errors)
        {

        }

        // Override as the iManage Work 10 cloud API requires 'additional_fields' be passed
        public async override Task<ApiResponse<IList<Workspace>>> SearchWorkspacesAsync(WorkspacesQueryParams? search_params, CancellationToken cancellation_token = default)
        {
            // Required to read the workspace "name" field which is surprisingly something previously the API was magically aware of and handled
            search_params ??= new WorkspacesQueryParams();
            search_params.AdditionalFields = new List<string>() { "id",
                        "custom1","custom2","custom3","custom4","custom5",
                        "custom6","custom7","custom8","custom9","custom10",
                        "custom11","custom12","custom13","custom14","custom15",
                        "custom16","custom17","custom18","custom19","custom20",
                        "custom21","custom22","custom23","custom24","custom25",
                        "custom26","custom27","custom28","custom29","custom30",
                        "class", "subclass", "description", "name" };

            // The search is sent as a POST with the parameters serialised as JSON in the body,
            // rather than as GET query parameters.
            var resp = await base.PostAsync<WorkspacesQueryParams, ApiResponse<IList<Workspace>>>($"libraries/{this.LibraryId}/workspaces/search", search_params, cancellation_token).ConfigureAwait(false);

            // REMARK: with this iManage Work Server REST API version, our JsonHttpClient doesnt seem to be able to deserialise ApiResponse<IList<Work>>
            //         response properly, so hence we reformat the object to be the one we need - one Workspaces object with a "list" of Workspaces! Doh!
            return new ApiResponse<IList<Workspace>>()
            {
                Data = resp.Data,
                Total = resp.Total
            };
        }
    }
}
