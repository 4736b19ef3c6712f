/*
 * Serves email template administration under api/administration/emailTemplates: listing, deleting,
 * creating or updating from JSON, uploading a file, and reporting where a template is used. Each
 * action wraps its inputs in a request object and sends it through the injected IMediator with the
 * request's cancellation token. It then answers 200 OK with whatever Send produced, so the class
 * holds no logic beyond choosing the request.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Templates
{
    /// <summary>
    /// The class-level NorvetraPermission applies to every action unless an action opts out with
    /// NorvetraPermissionIgnore.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("api/administration/emailTemplates")]
    [NorvetraPermission("templates", "templates.email", PermissionLevel.Read)]
    public class AdministrationEmailTemplateController : Controller
    {
        /// <summary>
        /// Set once by dependency injection and used by all actions; the controller keeps no other
        /// state.
        /// </summary>
        private readonly IMediator _mediator;


        public AdministrationEmailTemplateController(IMediator mediator)
        {
            _mediator = mediator;
        }


        /// <summary>
        /// Because of this attribute, the root GET needs only the administrator policy, while all
        /// other actions here also need Read on templates.email.
        /// </summary>
        [NorvetraPermissionIgnore]
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EmailTemplateModel[]))]
        public async Task<IActionResult> GetTemplatesDropDown(CancellationToken cancellationToken)
        {
            // Explicitly asks for templates without content, unlike the "dropdown" route below,
            // which leaves the request at its defaults.
            EmailTemplateModel[] ret = await _mediator.Send(new GetEmailTemplatesRequest
            {
                IncludeContent = false
            }, cancellationToken);

            return Ok(ret);
        }

        [Route("dropdown")]
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EmailTemplateModel[]))]
        public async Task<IActionResult> GetTemplates(CancellationToken cancellationToken)
        {
            // IncludeContent is left at whatever GetEmailTemplatesRequest initialises it to.
            EmailTemplateModel[] ret = await _mediator.Send(new GetEmailTemplatesRequest(), cancellationToken);

            return Ok(ret);
        }

        /// <summary>
        /// templateId has no source attribute, so it binds by name from route values, query string
        /// or form, for example ?templateId=&lt;guid&gt;.
        /// </summary>
        [HttpDelete]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void))]
        public async Task<IActionResult> DeleteTemplate(Guid templateId, CancellationToken cancellationToken)
        {
            await _mediator.Send(new DeleteEmailTemplateRequest(templateId), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Creation and update share one POST, and the JSON body is bound into EmailTemplateModel.
        /// </summary>
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void))]
        public async Task<IActionResult> CreateUpdateTemplate([FromBody] EmailTemplateModel template,
                                                              CancellationToken cancellationToken)
        {
            await _mediator.Send(new CreateUpdateEmailTemplateRequest(template), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Expects multipart form data with a part named file; the controller does not read the
        /// stream and passes it to the request as received.
        /// </summary>
        [HttpPost]
        [Route("upload")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void))]
        public async Task<IActionResult> UploadTemplate(IFormFile file, CancellationToken cancellationToken)
        {
            await _mediator.Send(new UploadEmailTemplateRequest(file), cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Returns a list of PriraTorFields which use the specified template
        /// </summary>
        [HttpGet]
        [Route("usage")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TemplateUsageResponseModel), Description = "Returns a list of fields which use the specified template")]
        public async Task<IActionResult> GetTemplateUsage(Guid id, CancellationToken cancellationToken = default)
        {
            // id binds by name, as in usage?id=<guid>; MVC supplies the request-aborted token, so
            // the default only applies to direct calls.
            TemplateUsageResponseModel ret = await _mediator.Send(new GetTemplateUsageRequest(id), cancellationToken);

            return Ok(ret);
        }
    }
}
