/*
 * Exposes the form pages of the app over HTTP, passing each action's input to a MediatR handler
 * and turning the handler's result into a view, redirect, file or error response. A form is shown
 * by Generate, posted to Submit, and then routed by the submission result to one of the follow-up
 * pages (Saved, VerificationRequired, GenerateBarcode, Submitted or Deleted). The public variants
 * first ask whether the page is public and then reuse the normal actions. Attachment and download
 * actions stream files back to the client, and the only state the controller holds is its injected
 * logger and mediator.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using PriraTor.WebApps.Web.Requests.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using DeleteFormRequest = PriraTor.WebApps.Web.Requests.Apps.Forms.DeleteFormRequest;
using DeleteFormResponse = PriraTor.WebApps.Web.Models.Apps.Forms.DeleteFormResponse;
using CanEditModel = PriraTor.WebApps.Web.Models.Apps.Forms.CanEditModel;

namespace PriraTor.WebApps.Web.Controllers.Apps;

/// <summary>
/// These class-level attributes cover every action: each request must satisfy the named
/// authorization policy and pass the licence and page-enabled filters before any handler runs.
/// </summary>
[Authorize(Policy = "NorvetraAuthorize")]
[Licensed("DFA")]
[Route("app/forms")]
[PageEnabledFilter]
public class FormsController : Controller
{
    private readonly ILogger<FormsController> _logger;
    private readonly IMediator _mediator;

    public FormsController(ILogger<FormsController> logger, IMediator mediator)
    {
        _logger = logger;
        _mediator = mediator;
    }

    /// <summary>
    /// When a page id is given, the request is redirected to Generate with that id. Otherwise it
    /// goes to the form list.
    /// </summary>
    public ActionResult Index(string? pageId = null)
    {
        if (pageId != null)
        {
            return RedirectToAction(nameof(Generate), new { pageId });
        }

        return RedirectToAction(nameof(List));
    }

    [HttpGet("list")]
    public async Task<ActionResult> List(CancellationToken ct)
    {
        var model = await _mediator.Send(new ListForms(User), ct);
        return View(model);
    }

    [HttpGet("forms/{pageId}/css", Order = 1)]
    public async Task<ActionResult> GenerateCss(string pageId, CancellationToken cancellationToken = default)
    {
        var request = new GenerateCss(pageId, User);
        var result = await _mediator.Send(request, cancellationToken);
        // The page CSS comes first, then a newline, then the link CSS. If both values are null,
        // string concatenation turns them into empty text, so the response body is just the
        // newline.
        return Content(result.PageCustomCss + Environment.NewLine + result.LinkCustomCss, "text/css");
    }

    [HttpGet("{pageId}/verify")]
    public async Task<ActionResult> VerifyForm(string pageId, Guid sessionId, Guid formId, string verifyToken, CancellationToken cancellationToken = default)
    {
        // The id, session and token come from the query string of the verification link, and the
        // handler checks them before anything is shown.
        var request = new VerifyFormRequest(sessionId, formId, verifyToken, pageId);
        var result = await _mediator.Send(request, cancellationToken);
        
        // A failed verification returns 400 with the same error shape Submit uses. CanResubmit is
        // set to true here.
        if (result.Error is not null)
        {
            var error = new FormSubmissionError
            {
                Message = result.Error,
                CanResubmit = true
            };
            return BadRequest(error);
        }

        // A successful verification renders the Submitted view directly instead of redirecting to
        // it.
        var response = await _mediator.Send(new SubmittedRequest(pageId, result.SubmissionId, User), cancellationToken);

        return View("Submitted", response);
    }

    [HttpGet("page/{pageId}", Order = 1)]
    public async Task<ActionResult> Generate(string pageId, string? templateId = null, string? savedToken = null, Guid? formId = null, string? editing = null,
        Guid? sessionId = null,
        CancellationToken cancellationToken = default, string? data = null)
    {
        // The optional data string is parsed as a query string, so "a=1&b=2" becomes a collection
        // with a→1 and b→2 and can prefill fields. When data is null, FormData stays null.
        var request = new GenerateFormRequest(pageId, User)
        {
            SavedToken = savedToken,
            TemplateId = templateId,
            Editing = editing,
            Id = formId,
            SessionId = sessionId,
            FormData = data != null ? HttpUtility.ParseQueryString(data) : null
        };
        var result = await _mediator.Send(request, cancellationToken);
        
        // The checks run in a fixed order (disabled, expired, invalid token, then render). A
        // disabled link therefore shows the disabled page even if it has also expired or carries a
        // bad token.
        if (result.Disabled)
        {
            return View("SharedLinkDisabled", result);
        }

        if (result.IsExpired)
        {
            return View("SharedLinkExpired", result);
        }

        if (!result.TokenValid)
        {
            // The token-error model is built from the saved token exactly as the caller supplied
            // it.
            var model = await _mediator.Send(new TokenErrorRequest(pageId, request.SavedToken, User), cancellationToken);
            return View("TokenError", model);
        }

        // Both branches render the same view. Only the embedded branch adds a CSP header first.
        if (!result.IsEmbedded)
        {
            return View("Generate", result);
        }
        else
        {
            _logger.LogInformation("Setting CSP for embedded form");
            embeddedCsp(result);
            return View("Generate", result);   
        }
    }

    [HttpGet("form/{formId}/clone")]
    public async Task<ActionResult> CloneForm(Guid formId, CancellationToken ct = default)
    {
        // The handler returns the new form's id together with its page id. The redirect then opens
        // the copy in the editor.
        var (newId, pageId) = await _mediator.Send(new CloneFormRequest(formId), ct);
        return RedirectToAction(nameof(Generate), new
        {
            formId = newId,
            pageId
        });
    }

    private void embeddedCsp(GenerateModel result)
    {
        // No header is added when the referer is null or whitespace.
        if (!result.RefererUrl.IsNullOrWhitespace())
        {
            Response.Headers.Add("Content-Security-Policy", "frame-ancestors " + result.RefererUrl + " none");
        }
    }

    [HttpGet("publicForm/{pageId}", Order = 2)]
    public async Task<ActionResult> GeneratePublic(string pageId, Guid? id = null, string? templateId = null, string? savedToken = null, CancellationToken ct = default)
    {
        // The handler is asked whether the page is public before any form data is loaded, and a
        // page that is not public gets a 404.
        var isPublic = await _mediator.Send(new IsPublicForm(pageId), ct);
        if (!isPublic)
        {
            return NotFound("Could not find form");
        }
        // The public path passes only the template, saved token and id. Editing, session and
        // prefill data stay null.
        return await Generate(pageId, templateId, savedToken, id, cancellationToken: ct);
    }

    [HttpPost("forms/{pageId}/submit")]
    public async Task<ActionResult> Submit(string pageId, CancellationToken cancellationToken = default, string? returnUrl = null)
    {
        // The whole posted form is read before the handler is called, and the collection is passed
        // to it unchanged.
        var formData = await Request.ReadFormAsync(cancellationToken);
        var request = new SubmitFormRequest(formData, pageId, User);
        var result = await _mediator.Send(request, cancellationToken);

        if (result.Error != null)
        {
            var error = new FormSubmissionError
            {
                Message = result.Error,
                CanResubmit = true
            };
            return BadRequest(error);
        }

        // Only a local return URL is honoured. A non-local one is ignored, and the result-based
        // redirects below apply instead.
        if (returnUrl != null && Url.IsLocalUrl(returnUrl))
        {
            return Redirect(returnUrl);
        }

        // The outcomes are tested in priority order. A result that has both a verification email
        // and a saved id goes to VerificationRequired, not Saved, because that branch is checked
        // first.
        if (result.Deleted)
        {
            return RedirectToAction("Deleted", new { pageId });

        }
        if (result.VerificationEmailAddress != null)
        {
            return RedirectToAction("VerificationRequired", new { pageId, savedId=result.SavedId, verificationEmail=result.VerificationEmailAddress});
        }

        if (result.SavedId != null)
        {
            return RedirectToAction("Saved", new { pageId, savedId=result.SavedId });
        }

        if (result.BarcodeUrl != null)
        {
            return RedirectToAction("GenerateBarcode", new { pageId, barcodeGeneratedURL=result.BarcodeUrl });
        }
        
        if (!string.IsNullOrEmpty(result.TemplateId))
        {
            // Inside this branch the template id is known to be non-empty, so editingFormTemplate
            // is always sent as true.
            return RedirectToAction("Submitted", new { pageId, submissionId=result.SubmissionId, editingFormTemplate = !string.IsNullOrEmpty(result.TemplateId)});
        }
        
        return RedirectToAction("Submitted", new { pageId, submissionId=result.SubmissionId });

    }

    /// <summary>
    /// This action uses a plain Route attribute, so it is not limited to POST. The public check
    /// runs first, and then the request is handed to Submit.
    /// </summary>
    [Route("publicForm/{pageId}/submit", Order = 2)]
    public async Task<ActionResult> SubmitPublic(string pageId, CancellationToken cancellationToken = default, string? returnUrl = null)
    {
        var isPublic = await _mediator.Send(new IsPublicForm(pageId), cancellationToken);
        if (!isPublic)
        {
            return NotFound("Could not find form");
        }
        return await Submit(pageId, cancellationToken, returnUrl);
    }
    
    [HttpPost("session/{sessionId}/{pageId}/attachments")]
    public async Task<ActionResult> UploadFile(Guid sessionId, string pageId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new UploadFileRequest(sessionId, pageId), cancellationToken);
        return Ok(result);
    }
    
    [HttpDelete("session/{sessionId}/{pageId}/attachments")]
    public async Task<ActionResult> DeleteFile(Guid sessionId, Guid attachmentId, string pageId, CancellationToken cancellationToken)
    {
        // The handler's result is not used. The action always answers 204 once the handler
        // returns.
        var deleted = await _mediator.Send(new DeleteAttachmentRequest(sessionId, attachmentId, pageId), cancellationToken);
        return NoContent();
    }
    
    [HttpGet("session/{sessionId:guid}/{pageId}/attachments")]
    public async Task<ActionResult> DownloadFile(Guid sessionId, Guid attachmentId, string pageId, CancellationToken cancellationToken)
    {
        var request = new GetAttachmentRequest(sessionId, attachmentId, pageId);
        var result = await _mediator.Send(request, cancellationToken);
        // The stream is opened with DeleteOnClose and FileShare.None, so the file is removed from
        // disk when the stream closes. The File result closes the stream after it is sent, so a
        // second download of the same attachment finds no file.
        var file = result.File.FileSystem.FileStream.Create(result.File.FullName, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose);
        return File(file, "application/octet-stream", result.Name);
    }

    [HttpGet("forms/{pageId}/verification")]
    public async Task<ActionResult> VerificationRequired(string pageId, string savedId,string verificationEmail, CancellationToken cancellationToken)
    {
        var model = await _mediator.Send(new GetSavedDetailsRequest(pageId, savedId, User), cancellationToken);
        // The email from the redirect's query string overwrites whatever the saved-details model
        // holds, so the view shows the address Submit reported.
        model.VerificationEmail = verificationEmail;
        return View("VerificationRequired", model);
    }
    
    [HttpGet("forms/{pageId}/saved")]
    public async Task<ActionResult> Saved(string pageId, string savedId, CancellationToken cancellationToken)
    {
        var model = await _mediator.Send(new GetSavedDetailsRequest(pageId, savedId, User), cancellationToken);
        return View("Saved", model);
    }

    [HttpGet("forms/{pageId}/submitted/download")]
    public async Task<ActionResult> DownloadForm(string pageId, Guid submissionId,  CancellationToken ct)
    {
        var request = new DownloadFormRequest(submissionId, pageId);
        var result = await _mediator.Send(request, ct);
        // A null stream means the submission file is gone or never existed, and the action returns
        // 404 instead of an empty download.
        if (result.Data == null)
        {
            return NotFound("File is no longer available, or does not exist");
        }

        return new FileStreamResult(result.Data, "application/octet-stream")
        {
            FileDownloadName = result.Filename
        };
    }

    [HttpGet("forms/{pageId}/submitted")]
    public async Task<ActionResult> Submitted(string pageId, string submissionId, bool? editingFormTemplate = false, CancellationToken cancellationToken = default)
    {
        var model = await _mediator.Send(new SubmittedRequest(pageId, submissionId, User), cancellationToken);

        // The ViewBag entries are set only when at least one permission holds. Otherwise they stay
        // unset for the layout.
        if (model.CanViewManage || model.CanViewUserControl)
        {
            ViewBag.DfaPageId = pageId;
            ViewBag.CanManagePage = model.CanViewManage;
            ViewBag.UserControlPanelEnabled = model.CanViewUserControl;
        }
        
        // A null flag is read as false. The model is only ever switched on here, never forced off.
        if (editingFormTemplate.GetValueOrDefault())
        {
            model.EditingFormTemplate = true;
        }

        return View(model);
    }

    [HttpGet("forms/{pageId}/generatebarcode")]
    public async Task<ActionResult> GenerateBarcode(string pageId, string barcodeGeneratedURL, CancellationToken cancellationToken)
    {
        var model = await _mediator.Send(new GenerateBarcodeRequest(pageId, barcodeGeneratedURL, User), cancellationToken);
        return View(model);
    }

    [HttpGet("forms/{pageId}/deleted")]
    public ActionResult Deleted(string pageId)
    {
        return View();
    }

    [HttpGet("forms/{formId}/review")]
    public async Task<ActionResult> Review(Guid formId, CancellationToken cancellationToken)
    {
        var model = await _mediator.Send(new ReviewFormRequest(formId), cancellationToken);
        return View(model);
    }

    [HttpPost("forms/{formId}/approve")]
    public async Task<ActionResult> Approve(Guid formId, CancellationToken cancellationToken)
    {
        var form = await Request.ReadFormAsync(cancellationToken);
        var result = await _mediator.Send(new ApproveFormRequest(formId, form), cancellationToken);
        // A result without a form id means the form was not found. Otherwise the browser goes to
        // the URL the handler chose.
        if (!result.FormId.HasValue)
        {
            return NotFound("Could not find form");
        }
        return Redirect(result.RedirectUrl);
    }
}
