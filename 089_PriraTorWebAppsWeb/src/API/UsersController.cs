/*
 * Exposes POST api/users/search to authenticated callers only, through the Authorize attribute.
 * The JSON body binds to a UserSearchRequestModel, which is wrapped in an ExecuteUserSearchRequest
 * and sent through MediatR. The handler's response, capped at 20 users, is returned with 200.
 */
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Web.API.Models.Users;
using PriraTor.WebApps.Web.API.Request.Users;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.API
{
  [Route("api/users")]
  [Authorize]
  public class UsersController : Controller
  {
    private readonly IMediator _mediator;

    public UsersController(IMediator mediator)
    {
      _mediator = mediator;
    }

    [HttpPost("search")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(UserSearchResponseModel), Description = "Search executed, and results found")]
    public async Task<IActionResult> SearchUsers([FromBody] UserSearchRequestModel request)
    {
      var result = await _mediator.Send(new ExecuteUserSearchRequest(request));

      return Ok(result);
    }
  }
}
