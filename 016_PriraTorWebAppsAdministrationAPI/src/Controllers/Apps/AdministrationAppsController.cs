/*
 * Exposes administrator-only endpoints for reading and updating the fields of app pages. Each
 * action packs its route, query and body values into a MediatR request, sends it through the
 * injected IMediator with the request's cancellation token, and returns the handler's result in a
 * 200 response.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Requests.Apps.Shared;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using NSwag.Annotations;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    [Route("api/administration/apps")]
    [Authorize(Policy = "administrator")]
    public class AdministrationAppsController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAppsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Attribute routing ranks the literal segment in fields/pages above the {pageId}
        /// parameter, so GET fields/pages reaches GetFieldedPages instead of arriving here with
        /// pageId "pages".
        /// </summary>
        [HttpGet]
        [Route("fields/{pageId}")]
        [NorvetraPermissionIgnore]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Field[]), Description = "Successfully retrieved page's fields")]
        public async Task<IActionResult> GetPageFields(string pageId, string fieldId = null, CancellationToken cancellationToken = default)
        {
            // fieldId is read from the query string and passed on as given, or null when the
            // caller omits it.
            var results = await _mediator.Send(new GetPageFieldsRequest(pageId)
            {
                FieldId = fieldId
            }, cancellationToken);


            return Ok(results);
        }

        [HttpGet]
        [Route("fields/pages")]
        [NorvetraPermissionIgnore]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AppPageModel[]), Description = "Successfully retrieved fielded pages")]
        public async Task<IActionResult> GetFieldedPages(CancellationToken cancellationToken)
        {
            var results = await _mediator.Send(new GetFieldedPagesRequest(), cancellationToken);

            return Ok(results);
        }

        /// <summary>
        /// fieldIndex is not in the route template, so it binds from the query string or form, e.g.
        /// POST pagetype/abc?fieldIndex=2 with the field as the JSON body.
        /// </summary>
        [HttpPost]
        [Route("pagetype/{pageId}")]
        [NorvetraPermission("apppages", "apppages", 0)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Updates a single field")]
        public async Task<IActionResult> UpdateFieldedPageField(string pageId, int fieldIndex, [FromBody] Field field, CancellationToken cancellationToken)
        {
            var results = await _mediator.Send(new UpdateFieldedPageFieldRequest(pageId, fieldIndex, field), cancellationToken);

            return Ok(results);
        }
    }
}
