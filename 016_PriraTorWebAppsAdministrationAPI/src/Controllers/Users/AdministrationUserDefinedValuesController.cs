/*
 * Administers user defined values under api/administration/userDefinedValues: one POST both
 * creates and updates, DELETE removes a value by Guid, and GET lists them all. Each action builds
 * a request, sends it through the injected IMediator with the request's cancellation token and
 * wraps the outcome in 200 OK. Besides the administrator policy, the two changing actions require
 * Write and the listing requires Read.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;

using PriraTor.WebApps.Administration.API.Models.UserDefinedValues;
using PriraTor.WebApps.Administration.API.Requests.UserDefinedValues;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;


namespace PriraTor.WebApps.Administration.API.Controllers.Users
{
    [Authorize(Policy = "administrator")]
    [Route("api/administration/userDefinedValues")]
    public class AdministrationUserDefinedValuesController : Controller
    {
        private readonly IMediator _mediator;


        public AdministrationUserDefinedValuesController(IMediator mediator)
        {
            _mediator = mediator;
        }


        [HttpPost]
        [Route("")]
        [NorvetraPermission("users", "users.userDefinedValues.write", PermissionLevel.Write)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Creates a new user defined value")]
        public async Task<IActionResult> CreateUpdateUserDefinedValue([FromBody] UserDefinedValueModel userDefinedValue, CancellationToken cancellationToken)
        {
            CreateUpdateUserDefinedValueRequest request = new(userDefinedValue);

            // The Guid yielded by the request becomes the response body, so the caller receives
            // the stored value's id.
            System.Guid userDefinedValueId = await _mediator.Send(request, cancellationToken);

            return Ok(userDefinedValueId);
        }

        [HttpDelete]
        [Route("")]
        [NorvetraPermission("users", "users.userDefinedValues.write", PermissionLevel.Write)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Deletes a user defined value")]
        public async Task<IActionResult> DeleteUserDefinedValue(System.Guid userDefinedValueId, CancellationToken cancellationToken)
        {
            // userDefinedValueId binds by name, as in DELETE
            // api/administration/userDefinedValues?userDefinedValueId=<guid>.
            DeleteUserDefinedValueRequest request = new(userDefinedValueId);

            await _mediator.Send(request, cancellationToken);

            return Ok();
        }

        [HttpGet]
        [Route("")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<UserDefinedValueModel>), Description = "Retrieved all user defined values")]
        [NorvetraPermission("users", "users.userDefinedValues.read", PermissionLevel.Read)]
        public async Task<IActionResult> GetUserDefinedValues(CancellationToken cancellationToken)
        {
            GetUserDefinedValuesRequest req = new();

            // No filtering or paging happens here; the whole list from the request is returned.
            List<UserDefinedValueModel> resp = await _mediator.Send(req, cancellationToken);

            return Ok(resp);
        }
    }
}
