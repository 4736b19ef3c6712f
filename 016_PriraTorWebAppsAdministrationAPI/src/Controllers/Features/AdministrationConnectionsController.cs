/*
 * Exposes administration HTTP endpoints under administration/connections for four kinds of
 * connection records: data sources, data queries, password stores and external connections. Each
 * action turns its route, query or body input into a MediatR request object, awaits _mediator.Send
 * with the request's cancellation token, and wraps the result in a 200 response. No input is
 * validated or transformed here. The update actions send two requests in order: first the change,
 * then a fresh read by the same id, so the response shows the stored record. The only state the
 * actions share is the injected mediator and logger, and this class needs no call order between
 * endpoints.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;
using PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;
using PriraTor.WebApps.Administration.API.Requests.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Features
{
    /// <summary>
    /// Every action requires the "administrator" policy. The NorvetraPermission attribute also tags them
    /// with the "connections" permission unless an action opts out.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("administration/connections")]
    [NorvetraPermission(permissionId: "connections", permissionName: "connections")]
    public class
        AdministrationConnectionsController : Controller
    {
        /// <summary>
        /// Every action routes its work through this mediator. Storage, duplicate-name checks and
        /// error results belong to the handlers it dispatches to; this controller does none of
        /// them.
        /// </summary>
        private readonly IMediator _mediator;
        /// <summary>
        /// Used only for debug messages after successful update and reorder calls.
        /// </summary>
        private readonly ILogger<AdministrationConnectionsController> _logger;

        /// <summary>
        /// Both dependencies are supplied by dependency injection. The constructor only stores them
        /// and does not check them for null.
        /// </summary>
        public AdministrationConnectionsController(IMediator mediator, ILogger<AdministrationConnectionsController> logger)
        {
            _mediator = mediator;
            _logger = logger;
        }

        #region Data Sources

        /// <summary>
        /// ASP.NET Core binds the CancellationToken parameter to the request-aborted token, so a
        /// dropped client connection can cancel the handler. The same holds for every action below.
        /// </summary>
        [HttpGet]
        [Route("datasources")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.DataSources.DataSource[]), Description = "Returns a list of Data Sources")]
        public async Task<IActionResult> GetDataSources(CancellationToken cancellationToken = default)
        {
            // The handler's collection is serialized as it is, so an empty result gives a 200 with
            // an empty array rather than a 404.
            var itemsResult = await _mediator.Send(new GetDataSourcesRequest(), cancellationToken);

            return Ok(itemsResult);
        }

        [HttpPost]
        [Route("datasources")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.DataSources.DataSource), Description = "Data Source added")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Data Source does not support duplicate names")]
        public async Task<IActionResult> AddDataSource([FromBody] Requests.Connections.DataSources.DataSource DataSource, CancellationToken cancellationToken)
        {
            // The posted body goes unchanged into CreateDataSourceRequest. The 409 in the Swagger
            // attribute only documents the endpoint: this method itself returns either the created
            // item with 200 or lets an exception from Send propagate.
            var createdDataSource = await _mediator.Send(new CreateDataSourceRequest(DataSource), cancellationToken);

            return Ok(createdDataSource);
        }

        [HttpPut]
        [Route("datasources/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.DataSources.DataSource), Description = "Data Source updated")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Data Source does not support duplicate names")]
        public async Task<IActionResult> UpdateDataSource(Guid id, [FromBody] Requests.Connections.DataSources.DataSource DataSource, CancellationToken cancellationToken)
        {
            // The update must complete before the read below, or the response could show the
            // record as it was before the change. If Send throws here, neither the log line nor
            // the read runs.
            await _mediator.Send(new UpdateDataSourceRequest(id, DataSource), cancellationToken);
            _logger.LogDebug("Successfully updated Data Source. Returning updated list");

            // The route id is reused for the read, so the body is the single stored data source
            // after the update, not a list.
            var createdDataSource = await _mediator.Send(new GetDataSourceRequest(id), cancellationToken);

            return Ok(createdDataSource);
        }

        [HttpPost]
        [Route("datasources/reorder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Data Sources Reordered")]
        public async Task<IActionResult> ReorderDataSources([FromBody] ReorderDataSourceListRequest request, CancellationToken cancellationToken = default)
        {
            // The bound body is itself the MediatR request, so its shape defines the reorder
            // contract directly. The response carries no body.
            await _mediator.Send(request, cancellationToken);
            _logger.LogDebug("Successfully reordered datasources");
            return Ok();
        }

        [HttpDelete]
        [Route("datasources/{id}")]
        [SwaggerResponse(HttpStatusCode.Accepted, typeof(void), Description = "Data Source delete")]
        public async Task<IActionResult> DeleteDataSource(Guid id, CancellationToken cancellationToken)
        {
            // Answers with an empty 200 once the handler completes; nothing about the deleted item
            // is returned.
            await _mediator.Send(new DeleteDataSourceRequest(id), cancellationToken);

            return Ok();
        }

        [HttpPost]
        [Route("datasources/test")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Test Data Source connection")]
        public async Task<IActionResult> TestDataSource([FromBody] Requests.Connections.DataSources.DataSource DataSource, CancellationToken cancellationToken)
        {
            // The test works on the posted settings, not on a stored record looked up by id. The
            // handler's result is returned as the response body.
            var testDataSourceResult = await _mediator.Send(new TestDataSourceRequest(DataSource), cancellationToken);
            return Ok(testDataSourceResult);
        }

        #endregion

        #region Data Queries

        [HttpGet]
        [Route("dataqueries")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.DataQueries.DataQuery[]), Description = "Returns a list of Data Queries")]
        public async Task<IActionResult> GetDataQueries(CancellationToken cancellationToken = default)
        {
            // Same pattern as GetDataSources: the handler's list is returned without change.
            var itemsResult = await _mediator.Send(new GetDataQueriesRequest(), cancellationToken);

            return Ok(itemsResult);
        }

        [HttpPost]
        [Route("dataqueries")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.DataQueries.DataQuery), Description = "Data Query added")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Data Query does not support duplicate names")]
        public async Task<IActionResult> AddDataQuery([FromBody] Requests.Connections.DataQueries.DataQuery DataQuery, CancellationToken cancellationToken)
        {
            // The created query comes back from the handler and is returned as it is; a conflict
            // would surface only as an exception from Send.
            var createdDataQuery = await _mediator.Send(new CreateDataQueryRequest(DataQuery), cancellationToken);

            return Ok(createdDataQuery);
        }

        [HttpPut]
        [Route("dataqueries/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.DataQueries.DataQuery), Description = "Data Query updated")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Data Query does not support duplicate names")]
        public async Task<IActionResult> UpdateDataQuery(Guid id, [FromBody] Requests.Connections.DataQueries.DataQuery DataQuery, CancellationToken cancellationToken)
        {
            // Same update-then-read order as UpdateDataSource. A failure here stops the action
            // before the log line and the read.
            await _mediator.Send(new UpdateDataQueryRequest(id, DataQuery), cancellationToken);
            _logger.LogDebug("Successfully updated DataQuery. Returning updated list");

            // Reads by the route id, so the body returned is the stored query after the change.
            var createdDataQuery = await _mediator.Send(new GetDataQueryRequest(id), cancellationToken);

            return Ok(createdDataQuery);
        }

        [HttpPost]
        [Route("dataqueries/reorder")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Data Queryies Reordered")]
        public async Task<IActionResult> ReorderDataQueries([FromBody] ReorderDataQueryListRequest request, CancellationToken cancellationToken = default)
        {
            // As with data sources, the posted body is sent as the request itself and nothing is
            // returned.
            await _mediator.Send(request, cancellationToken);
            _logger.LogDebug("Successfully reordered dataqueries");
            return Ok();
        }

        [HttpDelete]
        [Route("dataqueries/{id}")]
        [SwaggerResponse(HttpStatusCode.Accepted, typeof(void), Description = "Data Query delete")]
        public async Task<IActionResult> DeleteDataQuery(Guid id, CancellationToken cancellationToken)
        {
            // Returns an empty 200 once the handler finishes.
            await _mediator.Send(new DeleteDataQueryRequest(id), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// The route is dataquery/usage, singular and with no id segment, so id is read from the
        /// query string, e.g. GET administration/connections/dataquery/usage?id=&lt;guid&gt;. There
        /// is no ModelState check here, so a missing or malformed id does not stop the request from
        /// being sent.
        /// </summary>
        [HttpGet]
        [Route("dataquery/usage")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetDataQueryUsageResponse), Description = "Returns a list of fields which use the specified Data Queries")]
        public async Task<IActionResult> GetDataQueryUsage(Guid id, CancellationToken cancellationToken = default)
        {
            var result = await _mediator.Send(new GetDataQueryUsageRequest(id), cancellationToken);

            return Ok(result);
        }

        /// <summary>
        /// Binds id the same way as GetDataQueryUsage: from the query string under the singular
        /// path datasource/usage.
        /// </summary>
        [HttpGet]
        [Route("datasource/usage")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetDataSourceUsageResponse), Description = "Returns a list of fields which use the specified Data Sources")]
        public async Task<IActionResult> GetDataSourceUsage(Guid id, CancellationToken cancellationToken = default)
        {
            var result = await _mediator.Send(new GetDataSourceUsageRequest(id), cancellationToken);

            return Ok(result);
        }

        #endregion

        #region PasswordStore

        [HttpGet]
        [Route("passwordStore")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.PasswordStore.PasswordStore[]), Description = "Returns a list of stored passwords")]
        public async Task<IActionResult> GetPasswordStores(CancellationToken cancellationToken = default)
        {
            // The handler's list of password store entries is returned unchanged.
            var itemsResult = await _mediator.Send(new GetPasswordStoresRequest(), cancellationToken);

            return Ok(itemsResult);
        }

        [HttpPost]
        [Route("passwordStore")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.PasswordStore.PasswordStore), Description = "Password Store added")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Password stores does not support duplicate names")]
        public async Task<IActionResult> AddPasswordStore([FromBody] Requests.Connections.PasswordStore.PasswordStore PasswordStore, CancellationToken cancellationToken)
        {
            // The created entry from the handler is returned as the response body.
            var created = await _mediator.Send(new CreatePasswordStoreRequest(PasswordStore), cancellationToken);
            return Ok(created);
        }

        [HttpPut]
        [Route("passwordStore/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Requests.Connections.PasswordStore.PasswordStore), Description = "Password Store updated")]
        [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Password Store does not support duplicate names")]
        public async Task<IActionResult> UpdatePasswordStore(Guid id, [FromBody] Requests.Connections.PasswordStore.PasswordStore PasswordStore, CancellationToken cancellationToken)
        {
            // The change is sent first; the read below depends on it having completed.
            await _mediator.Send(new UpdatePasswordStoreRequest(id, PasswordStore), cancellationToken);
            _logger.LogDebug("Successfully updated PasswordStore. Returning updated list");

            // Reads back by the same route id, so the caller gets the stored entry after the
            // update.
            var itemsResult = await _mediator.Send(new GetPasswordStoreRequest(id), cancellationToken);
            return Ok(itemsResult);
        }

        [HttpDelete]
        [Route("passwordStore/{id}")]
        [SwaggerResponse(HttpStatusCode.Accepted, typeof(void), Description = "Password Store delete")]
        public async Task<IActionResult> DeletePasswordStore(Guid id, CancellationToken cancellationToken)
        {
            // Returns an empty 200 after the handler completes.
            await _mediator.Send(new DeletePasswordStoreRequest(id), cancellationToken);
            return Ok();
        }

        #endregion

        #region ExternalConnections

        [HttpGet]
        [Route("externalConnection")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ExternalConnection[]), Description = "Returns a list of External Connections")]
        public async Task<IActionResult> GetExternalConnections(CancellationToken cancellationToken = default)
        {
            // Full list of external connections as the handler returns it. The dropdown endpoint
            // below serves a separate, permission-exempt model.
            var itemsResult = await _mediator.Send(new GetExternalConnectionsRequest(), cancellationToken);

            return Ok(itemsResult);
        }

        [HttpGet]
        [Route("externalConnection/dropdown")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ExternalConnectionDropdownModel[]), Description = "Returns a list of External Connections")]
        [NorvetraPermissionIgnore]
        public async Task<IActionResult> GetExternalConnectionsDropDown(CancellationToken cancellationToken = default)
        {
            // This action carries NorvetraPermissionIgnore, so it is exempt from the class-level
            // "connections" permission check while the "administrator" policy still applies. Other
            // screens can then fill a dropdown without the connections permission.
            var itemsResult = await _mediator.Send(new GetExternalConnectionsDropdownRequest(), cancellationToken);

            return Ok(itemsResult);
        }

        [HttpPost]
        [Route("externalConnection")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ExternalConnection), Description = "External Connection added/updated")]
        public async Task<IActionResult> AddUpdateExternalConnection([FromBody] ExternalConnection externalConnection, CancellationToken cancellationToken)
        {
            // This action does not tell insert from update; it sends one
            // AddUpdateExternalConnectionRequest either way. The response is an empty 200, so a
            // caller that needs the saved record has to fetch it again, e.g. from GET
            // externalConnection.
            await _mediator.Send(new AddUpdateExternalConnectionRequest(externalConnection), cancellationToken);
            return Ok();
        }

        [HttpDelete]
        [Route("externalConnection/{id}")]
        [SwaggerResponse(HttpStatusCode.Accepted, typeof(void), Description = "External Connection deleted")]
        public async Task<IActionResult> DeleteExternalConnection(Guid id, CancellationToken cancellationToken)
        {
            // Returns an empty 200 once the handler finishes; the deleted connection is not echoed
            // back.
            await _mediator.Send(new DeleteExternalConnectionRequest(id), cancellationToken);
            return Ok();
        }

        [HttpPost]
        [Route("externalConnection/test")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TestExternalConnectionResponse), Description = "Test external connection")]
        public async Task<IActionResult> TestExternalConnection([FromBody] ExternalConnection externalConnection, CancellationToken cancellationToken)
        {
            // Tests the posted connection settings rather than a stored record, and returns the
            // handler's result as the body.
            var result = await _mediator.Send(new TestExternalConnectionRequest(externalConnection), cancellationToken);
            return Ok(result);
        }

        [HttpGet]
        [Route("externalConnection/usage")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetExternalConnectionUsageResponse), Description = "See external connection usage")]
        public async Task<IActionResult> GetExternalConnectionUsage(Guid externalConnectionId, CancellationToken cancellationToken)
        {
            // Unlike the other usage endpoints, this query parameter is named
            // externalConnectionId, so the URL is
            // externalConnection/usage?externalConnectionId=<guid>. A query key named id would not
            // bind to it.
            var result = await _mediator.Send(new GetExternalConnectionUsageRequest(externalConnectionId), cancellationToken);
            return Ok(result);
        }

        #endregion
    }
}
