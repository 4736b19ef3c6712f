/*
 * Lets administrators read and replace the classification schedule configuration through a GET and
 * a POST on the same route, each delegated to MediatR requests, with the POST answering with the
 * configuration as read back after saving. Unlike the payments and quota controllers, its route
 * carries no api/ prefix, so clients call administration/scheduling/classifications directly.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Features.Classifications;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Requests.Features.Classifications;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Features;

[Authorize(Policy = "administrator")]
[Route("administration/scheduling")]
[NorvetraPermission("scheduling", "scheduling", 0, null, null)]
public class AdministrationSchedulingController(IMediator mediator) : Controller
{
    private readonly IMediator _mediator = mediator;

    [HttpGet]
    [Route("classifications")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ClassificationConfigurationModel))]
    public async Task<IActionResult> GetClassificationScheduleConfig(CancellationToken cancellationToken = default)
    {
        var config = await _mediator.Send(new GetClassificationScheduleRequest(), cancellationToken);
        return Ok(config);
    }

    /// <summary>
    /// Saves first, then sends a fresh get request so the response shows the configuration as
    /// stored rather than echoing the posted body; the two sends run in order, and if the save
    /// throws the read never happens.
    /// </summary>
    [HttpPost]
    [Route("classifications")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ClassificationConfigurationModel), Description = "Classification schedule config saved")]
    public async Task<IActionResult> SetClassificationScheduleConfig([FromBody] ClassificationConfigurationModel config, CancellationToken cancellationToken = default)
    {
        await _mediator.Send(new SetClassificationScheduleRequest(config), cancellationToken);
        var savedConfig = await _mediator.Send(new GetClassificationScheduleRequest(), cancellationToken);
        return Ok(savedConfig);
    }
}
