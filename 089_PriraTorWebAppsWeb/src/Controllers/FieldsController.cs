/*
 * Exposes a page's field-level HTTP endpoints: metadata, integration search, browse, lookup and
 * session checks, table and user queries, ID counters, date defaults, external API calls,
 * placeholders, attachments, and query, connector and visibility rules. Each action copies its
 * route values, query values and JSON body into a request object and sends it through MediatR, so
 * the real work happens in the handlers for those requests. Every action but GetFileData wraps the
 * handler's result in a 200 OK. The only state is the injected mediator, which every action
 * shares.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using PriraTor.WebApps.Web.Models.Fields;
using PriraTor.WebApps.Web.Models.Fields.LookupGrid;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Requests.ExternalApi;
using PriraTor.WebApps.Web.Requests.Fields;
using MediatR;
using PriraTor.WebApps.ExternalApi.Operations;
using Microsoft.AspNetCore.Mvc;
using NJsonSchema.Annotations;
using NSwag.Annotations;
using PriraTor.WebApps.Web.Authorization.NorvetraAuthorization;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using PriraTor.WebApps.Web.Requests.Apps.Forms;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.Swagger;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

namespace PriraTor.WebApps.Web.Controllers
{
    /// <summary>
    /// Every action here sits under api/pages/{pageId}/fields and needs NorvetraAuthorize. An
    /// IntegrationUnauthorisedException thrown by any of them becomes a 511 response through the
    /// filter.
    /// </summary>
    [NorvetraAuthorize]
    [Route("api/pages/{pageId}/fields")]
    [IntegrationClientExceptionFilter]
    public class FieldsController : Controller
    {
        /// <summary>
        /// The only dependency, used by every action to send its request.
        /// </summary>
        private readonly IMediator _mediator;

        public FieldsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("metadata")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MetadataDefinition[]), Description = "Retrieved page fields")]
        public async Task<IActionResult> GetPageMetadataDefinition([NotNull] string pageId)
        {
            var request = new GetPageFieldMetadataRequest(pageId);

            var result = await _mediator.Send(request);

            return Ok(result);
        }

        [HttpPost]
        [Consumes("application/json")]
        [Produces("application/json")]
        [Route("{fieldId}/integration/search/types")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationSearchTypes), Description = "Successfully retrieved a list of search types for the provided page and field")]
        public async Task<IActionResult> GetIntegrationSearchTypes(string pageId, string fieldId, string entityId, CancellationToken cancellationToken, [FromBody] IntegrationSearchTypesPayload payload)
        {
            // The constraints, browse, search, integration lookup and ExecuteLookup requests all
            // take the same argument order: page, field, body, then entity.
            var request = new GetIntegrationSearchTypesRequest(pageId, fieldId, payload, entityId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        [HttpPost]
        [Route("{fieldId}/integration/search/constraints")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(VueDefaultConstraints), Description = "Successful query of search constraints using existing values")]
        public async Task<IActionResult> GetSearchConstraints([FromBody] GenerateSearchConstraintsPayload payload, string pageId, string fieldId, string entityId, CancellationToken cancellationToken = default)
        {
            var request = new GenerateSearchConstraintsRequest(pageId, fieldId, payload, entityId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        [HttpPost]
        [Route("{fieldId}/integration/browse")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationBrowseResults), Description = "Successfully queried node")]
        public async Task<IActionResult> BrowseIntegrationNode(string pageId, string fieldId, string entityId, [FromBody] IntegrationBrowsePayload payload)
        {
            var request = new GetBrowseNodeRequest(pageId, fieldId, payload, entityId);

            var result = await _mediator.Send(request);

            return Ok(result);
        }

        [HttpPost]
        [Route("integration/session")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationSessionResult[]), Description = "query session")]
        public async Task<IActionResult> CheckIntegrationSession(string pageId, Guid? actionId = null, string actionName = null)
        {
            var request = new CheckIntegrationSessionRequest(pageId, actionId, actionName);

            var result = await _mediator.Send(request);

            return Ok(result);
        }

        [HttpPost]
        [Route("{fieldId}/integration/search")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationSearchResults), Description = "Successful query of integration")]
        public async Task<IActionResult> ExecuteIntegrationSearch([FromBody] IntegrationSearchPayload payload, string pageId, string fieldId, string entityId)
        {
            var request = new ExecuteIntegrationSearchRequest(pageId, fieldId, payload, entityId);

            var results = await _mediator.Send(request);

            return Ok(results);
        }

        [HttpPost]
        [Route("{fieldId}/integration/lookup")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationLookupResponse), Description = "Successful query of lookup")]
        public async Task<IActionResult> ExecuteIntegrationLookup(string pageId, string fieldId, string entityId, [FromBody] IntegrationLookupRequest request, CancellationToken cancellationToken)
        {
           var lookupRequest = new ExecuteIntegrationLookupRequest(pageId, fieldId, request, entityId);

            var results = await _mediator.Send(lookupRequest, cancellationToken);

            return Ok(results);
        }


        [HttpPost]
        [Route("{fieldId}/tableQuery")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(LookupGridDataQueryResult), Description = "Successful query of table rows")]
        public async Task<IActionResult> ExecuteTableQuery(string pageId, string fieldId, [FromBody] Models.Fields.LookupGrid.LookupGridDataQueryRequest request, CancellationToken cancellationToken)
        {
            // Two types share the name LookupGridDataQueryRequest: the body model from
            // Models.Fields.LookupGrid and the mediator request from Requests.Fields. Only Fields
            // is copied from the body, and the page and field come from the route.
            var tableData = new Requests.Fields.LookupGridDataQueryRequest()
            {
                PageId = pageId,
                FieldId = fieldId,
                Fields = request.Fields
            };

            var results = await _mediator.Send(tableData, cancellationToken);

            return Ok(results);
        }

        [HttpPost]
        [Route("{fieldId}/user/search")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IEnumerable<UserSearchResultModel>), Description = "Successful query of users")]
        public async Task<IActionResult> ExecuteUserSearch(string pageId, string fieldId, [FromBody] UserSearchPayload request, CancellationToken cancellationToken)
        {
            var userRequest = new ExecuteUserSearchRequest(pageId, fieldId, request);

            var result = await _mediator.Send(userRequest, cancellationToken);

            return Ok(result);
        }
        
        [HttpPost]
        [Route("{fieldId}/idCounter/increment")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(string), Description = "Increments the ID Counters from the Authority Server")]
        public async Task<IActionResult> IncrementIDCounter(string pageId, string fieldId, CancellationToken cancellationToken)
        {
            var request = new IncrementIdCounterRequest(pageId, fieldId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }
        
        [HttpPost]
        [Route("{fieldId}/lookup/search")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(LookupResults), Description = "Successful query of lookup")]
        public async Task<IActionResult> ExecuteLookup([FromBody] LookupPayload payload, string pageId, string fieldId, string entityId, CancellationToken cancellationToken)
        {
            var request = new ExecuteLookupRequest(pageId, fieldId, payload, entityId);

            var results = await _mediator.Send(request, cancellationToken);

            return Ok(results);
        }

        [HttpPost]
        [Route("{fieldId}/date/default")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(string), Description = "Successful executed the date default calculation")]
        public async Task<IActionResult> ExecuteDateDefault([FromBody] DateDefaultPayload payload, string pageId, string fieldId, CancellationToken cancellationToken)
        {
            
            // This request's constructor takes the body first, before pageId and fieldId.
            var request = new ExecuteDateDefaultRequest(payload, pageId, fieldId);

            var results = await _mediator.Send(request, cancellationToken);

            return Ok(results);
        }

        /// <summary>
        /// With no route template of its own, this action answers POST on the controller's base
        /// path, api/pages/{pageId}/fields. fieldId is therefore read from the query string or form
        /// values rather than from the path.
        /// </summary>
        [HttpPost]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ExternalApiResults), Description = "Successful query of external api")]
        public async Task<IActionResult> ExecuteExternalApiRequest([FromBody] ExternalApiPayload payload, string pageId, string fieldId, CancellationToken cancellationToken)
        {
            var request = new ExecuteEndpointRequest(pageId, fieldId, payload);

            var results = await _mediator.Send(request, cancellationToken);

            return Ok(results);
        }

        /// <summary>
        /// The segment where other routes carry fieldId holds a session Guid here.
        /// </summary>
        [HttpPost]
        [Route("{sessionId}/attachments")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GetAttachmentsResponse), Description = "retrieved session attachments")]
        public async Task<IActionResult> GetFiles(Guid sessionId, string pageId, CancellationToken cancellationToken)
        {
            var request = new GetAttachmentsRequest(sessionId, pageId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        [HttpGet]
        [Route("{sessionId}/attachment/{attachmentId}")]
        [FileResultContentType("application/octet-stream")]
        public async Task<IActionResult> GetFileData(Guid sessionId, Guid attachmentId, string pageId, CancellationToken cancellationToken)
        {
            var request = new GetAttachmentDataRequest(sessionId, attachmentId, pageId);
            
            // The handler's result is returned as is, not wrapped in Ok, so the handler decides
            // the status, headers and body of the file response.
            return await _mediator.Send(request, cancellationToken);
        }

        [HttpPost]
        [Route("{fieldId}/placeholder/execute")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ExecutePlaceholderResult), Description = "Executes a generic placeholder for a field")]
        public async Task<IActionResult> ExecutePlaceholder([FromBody] ExecutePlaceholderPayload payload, string pageId, string fieldId, CancellationToken cancellationToken)
        {
            var request = new ExecutePlaceholderRequest(pageId, fieldId, payload);

            var results = await _mediator.Send(request, cancellationToken);
            
            return Ok(results);
        }

        [HttpPost]
        [Route("{fieldId}/queryValidate")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool), Description = "Successfully validated field value")]
        public async Task<IActionResult> QueryValidation([FromBody] QueryValidationPayload payload, string pageId, string fieldId, Guid ruleId, string entityId, CancellationToken cancellationToken)
        {
            var request = new ExecuteQueryValidationRequest(pageId, fieldId, ruleId, payload, entityId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        [HttpPost]
        [Route("{fieldId}/connectorValidate")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ConnectorValidationResponse), Description = "Evaluate connector validation rule")]
        public async Task<IActionResult> ConnectorValidation([FromBody] ConnectorValidationPayload payload, string pageId, string fieldId, Guid ruleId, CancellationToken cancellationToken)
        {
            // Built with an object initializer rather than a constructor. Unlike query validation,
            // no entityId is passed.
            var request = new ExecuteConnectorValidationRequest
            {
                PageId = pageId,
                FieldId = fieldId,
                RuleId = ruleId,
                Payload = payload,
            };

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        [HttpPost]
        [Route("{fieldId}/queryVisibility")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool), Description = "Successfully ran field visibility query")]
        public async Task<IActionResult> QueryVisibility([FromBody] QueryVisibilityPayload payload, string pageId, string fieldId, Guid ruleId, string entityId, CancellationToken cancellationToken)
        {
            var request = new ExecuteQueryVisibilityRequest(pageId, fieldId, ruleId, payload, entityId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        [HttpPost]
        [Route("action/{actionId}/queryVisibility")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool), Description = "Successfully ran action visibility query")]
        public async Task<IActionResult> ActionQueryVisibility([FromBody] QueryVisibilityPayload payload, string pageId, Guid actionId, Guid ruleId, string entityId, CancellationToken cancellationToken)
        {
            var request = new ExecuteActionQueryVisibilityRequest(pageId, actionId, ruleId, payload, entityId);

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }
    }
}
