/*
 * Gives the records-management and clearance calls a small interface and implements each one as a
 * single request through ApiClient, building the path from the id and sending bodies as
 * form-url-encoded fields. Nothing is cached between calls. Disposing the client disposes the
 * ApiClient it was given.
 */
using AlraVia.ContentServer.Rest.Api.Models.Ecm;

namespace AlraVia.ContentServer.Rest.Api.Clients
{
    /// <summary>The records-management and security-clearance calls the connector (241) makes.</summary>
    public interface IRecordsManagementClient : IDisposable
    {
        Task<ClientResult<RecordsManagementEmptyResponse>> AddRMClassificationsAsync(long id, ApplyRmClassificationRequest body, CancellationToken cancellationToken = default);

        Task<ClientResult<ClearanceLevelsResponse>> SecurityclearancelevelGET2Async(long id, CancellationToken cancellationToken = default);

        Task<ClientResult<SupplementalMarkingsResponse>> SupplementalmarkingsGET2Async(long id, CancellationToken cancellationToken = default);

        Task<ClientResult<RecordsManagementEmptyResponse>> UpdateSecurityClearanceLevelAsync(UpdateSecurityLevelRequest body, CancellationToken cancellationToken = default);

        Task<ClientResult<RecordsManagementEmptyResponse>> UpdateSupplementalMarkingsAsync(UpdateSupplementalMarkingsRequest body, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// The records-management calls over ApiClient: v2/nodes/{id}/rmclassifications (form fields),
    /// v2/securityclearancelevel/{user} and v2/supplementalmarkings/{user}, and their updates (PUT, form fields).
    /// </summary>
    internal class RecordsManagementClient(ApiClient http_client) : IRecordsManagementClient
    {
        /// <summary>
        /// The methods are not async, so a null body throws ArgumentNullException at the call
        /// itself, before any request or task exists.
        /// </summary>
        public Task<ClientResult<RecordsManagementEmptyResponse>> AddRMClassificationsAsync(long id, ApplyRmClassificationRequest body, CancellationToken cancellation_token = default) =>
            http_client.PostAsync<ApplyRmClassificationRequest, RecordsManagementEmptyResponse>($"v2/nodes/{id}/rmclassifications", body ?? throw new ArgumentNullException(nameof(body)),
                ContentType.FormUrlEncoded, cancellation_token);

        /// <summary>
        /// The id goes into the path as is: 1000 gives v2/securityclearancelevel/1000.
        /// </summary>
        public Task<ClientResult<ClearanceLevelsResponse>> SecurityclearancelevelGET2Async(long id, CancellationToken cancellation_token = default) =>
            http_client.GetAsync<ClearanceLevelsResponse>($"v2/securityclearancelevel/{id}", cancellation_token);

        public Task<ClientResult<SupplementalMarkingsResponse>> SupplementalmarkingsGET2Async(long id, CancellationToken cancellation_token = default) =>
            http_client.GetAsync<SupplementalMarkingsResponse>($"v2/supplementalmarkings/{id}", cancellation_token);

        /// <summary>
        /// The update paths carry no id, so anything that names the target has to travel in the
        /// form fields.
        /// </summary>
        public Task<ClientResult<RecordsManagementEmptyResponse>> UpdateSecurityClearanceLevelAsync(UpdateSecurityLevelRequest body, CancellationToken cancellation_token = default) =>
            http_client.PutAsync<UpdateSecurityLevelRequest, RecordsManagementEmptyResponse>("v2/securityclearancelevel", body ?? throw new ArgumentNullException(nameof(body)),
                ContentType.FormUrlEncoded, cancellation_token);

        public Task<ClientResult<RecordsManagementEmptyResponse>> UpdateSupplementalMarkingsAsync(UpdateSupplementalMarkingsRequest body, CancellationToken cancellation_token = default) =>
            http_client.PutAsync<UpdateSupplementalMarkingsRequest, RecordsManagementEmptyResponse>("v2/supplementalmarkings", body ?? throw new ArgumentNullException(nameof(body)),
                ContentType.FormUrlEncoded, cancellation_token);

        /// <summary>
        /// If the same ApiClient is shared with another client, this call disposes it for that
        /// client too.
        /// </summary>
        public void Dispose() => http_client.Dispose();
    }
}
