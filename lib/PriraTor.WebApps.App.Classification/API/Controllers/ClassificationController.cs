// Stand-in part of the classification app (see ClassificationService.cs): 089's ClassificationModule registers the
// MediatR handlers of this controller's assembly. The app's API (training, classifying) drove the engine that was
// not shipped, so the controller has no actions.
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.App.Classification.API.Controllers;

[Authorize]
[Route("api/app/classification")]
public class ClassificationController : ControllerBase
{
}
