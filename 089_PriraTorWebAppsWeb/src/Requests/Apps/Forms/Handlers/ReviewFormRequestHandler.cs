/*
 * Builds the data for a review screen of a stored form. It loads the form through MediatR and
 * checks the caller's permission on the form's page. It then assembles the session, page, form and
 * review parts of the response. The session part creates a session from the form and translates
 * the page's fields into display models, filling in upload URLs, file details, attachment lists
 * and the payment provider. Sections come from page separators, and four actions are offered:
 * approve, reject, delete and cancel. The permission guard runs before the page lookup and before
 * session creation, so a denied caller gets an exception before any session is created.
 */
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Web.Helpers.Fields;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Forms.Submissions;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Forms.Throughput;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Enumerable;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

using ISubmission = PriraTor.WebApps.Forms.Submissions.Queries.ISubmission;
/// <summary>
/// MediatR calls this handler for each ReviewFormRequest; it holds no per-request state beyond its
/// injected services.
/// </summary>
public class ReviewFormRequestHandler : IRequestHandler<ReviewFormRequest, ReviewFormResponse>
{
  private readonly IPermissionsService _authz;
  private readonly IPrincipal _user;
  private readonly IMediator _mediator;
  private readonly IPageManagementService _pageManagement;
  private readonly IUrlHelper _urlHelper;
  private readonly IMetadataToFieldMapper _imfMapper;
  private readonly IFormStorageRepository _formRepository;

  /// <summary>
  /// The logger is tagged with this handler type as its source context.
  /// </summary>
  private readonly ILogger _logger = Log.ForContext<ReviewFormRequestHandler>();
  private readonly VuePaymentProviderFactory _vuePaymentProviderFactory;
  private readonly ISessionService _sessionService;
  private readonly IQuotaFacade _quotaFacade;

  public ReviewFormRequestHandler(
    IPermissionsService authz,
    IPrincipal user,
    IMediator mediator,
    IPageManagementService pageManagement,
    IMetadataToFieldMapper imfMapper,
    IUrlHelper urlHelper,
    IFormStorageRepository formRepository,
    VuePaymentProviderFactory vuePaymentProviderFactory,
    ISessionService sessionService,
    IQuotaFacade quotaFacade)
  {
    _authz = authz;
    _user = user;
    _mediator = mediator;
    _pageManagement = pageManagement;
    _imfMapper = imfMapper;
    _urlHelper = urlHelper;
    _formRepository = formRepository;
    _vuePaymentProviderFactory = vuePaymentProviderFactory;
    _sessionService = sessionService;
    _quotaFacade = quotaFacade;
  }

  public async Task<ReviewFormResponse> Handle(ReviewFormRequest request, CancellationToken cancellationToken)
  {
    var formResult = await _mediator.Send(new FormQuery(request.FormId), cancellationToken);
    var form = formResult.Form;

    // Throws before any page lookup or session creation when the caller lacks the create
    // permission on the form's page.
    guard(request, form);

    var page = _pageManagement.GetPage<IFormsPage>(form.PageId);
    var storedForm = await _formRepository.GetForm(form.Id, page.Id, cancellationToken);

    // The initializer awaits its members in order, so the session is created before the submission
    // is queried.
    return new ReviewFormResponse
    {
      Session = await buildSession(form, page, cancellationToken),
      Page = buildPage(page),
      Form = await buildForm(form, cancellationToken),
      Review = buildReview()
    };
  }

  private ReviewModel buildReview()
  {
    return new ReviewModel { };
  }

  private async Task<FormModel> buildForm(PriraTor.WebApps.Forms.Models.FormModel form, CancellationToken cancellationToken)
  {
    // Stays null when the form has no submission id, which selects the timestamp fallback below.
    ISubmission? submission = null;

    if (form.SubmissionId.HasValue)
    {
      submission = await _mediator.Send(new SubmissionQuery(form.SubmissionId.Value), cancellationToken);
    }

    return new FormModel
    {
      Id = form.Id,
      Token = form.Token,
      SubmissionTimestamp = submission?.Timestamp ?? DateTimeOffset.UtcNow
    };
  }

  private PageModel buildPage(IFormsPage page) => new()
  {
    Id = page.Id, Name = page.Name
  };

  private async Task<SessionModel> buildSession(PriraTor.WebApps.Forms.Models.FormModel form, IFormsPage page, CancellationToken cancellationToken)
  {
    var sessionId = await _sessionService.CreateFromForm(form.Id, page.Id, cancellationToken);
    // A linked page reads the session under the page it links to, while the session was created
    // above with the outer page's id.
    var session = await _sessionService.GetSession(sessionId, page is ILinkedFormsPage linkedPage ? linkedPage.Page.Id : page.Id, cancellationToken);
    // VueFields below is taken from this same array, so its Vue models are the ones the upload,
    // attachment and payment steps already filled in.
    var fields = itemMetadataFields(session, page, page.Fields)
      .ToArray();

    return new SessionModel
    {
      Id = page.Id,
      ColumnCount = page.ColumnCount,
      Name = page.Name,
      Fields = fields,
      SubmitUrl = _urlHelper.Action("Approve", "Forms", new { formId = form.Id }),
      Sections = getSections(page.Fields, session, page),
      Actions = getActions(page),
      SessionId = session.Id,
      OpenUrl = null,
      TemplateId = null,
      VueFields = fields.Select(i => i.Vue).NonNull().ToArray(),
    };
  }

  /// <summary>
  /// Returns null, not an empty sequence, when the page has no separators. Otherwise each separator
  /// becomes one section. The Select is deferred, so the fields are translated again each time the
  /// result is enumerated.
  /// </summary>
  private IEnumerable<SectionModel>? getSections(IEnumerable<Field> pageFields, IFormSession form, IFormsPage page)
  {
    var fields = pageFields.ToArray();

    if (!fields.OfType<PageSeperator>().Any())
    {
      return null;
    }

    return fields.OfType<PageSeperator>().Select(f =>
      {
        // Translating the separator on its own gives its display model, and its child fields are
        // translated separately for the section body.
        var handler = itemMetadataFields(form, page, [f])?.FirstOrDefault();
        var divided = itemMetadataFields(form, page, f.Fields).ToArray();
        return new SectionModel
        {
          Id = f.FieldName,
          Icon = f.Icon,
          Name = f.DisplayName,
          HelpText = f.HelpText,
          Fields = divided.ToArray(),
          VueFields = divided.Select(field => field.Vue).NonNull().ToArray(),
          SeparatorField = handler
        };
      }
    );
  }

  /// <summary>
  /// An iterator that always yields the same four actions in a fixed order. Property values such as
  /// the quota check are computed only when the caller enumerates.
  /// </summary>
  private IEnumerable<SubmitAction> getActions(IFormsPage page)
  {
    yield return new SubmitAction
    {
      Id = "approve",
      Name = "Approve",
      RequiresPayment = false,
      Icon = "check",
      RequiresPayload = true,
      RequiresValidation = true,
      Style = "success",
      QuotaExceeded = !_quotaFacade.CanProcess().Result,
      RequiresBrilelinSession = page.Outputs.Any(y => y is LegacyIntegrationServerOutput && y.Enabled)
    };

    yield return new SubmitAction
    {
      Id = "reject",
      Name = "Reject",
      RequiresPayment = false,
      Icon = "times",
      RequiresPayload = false,
      RequiresValidation = false,
      Style = "warning",
      Interface = new ActionInterface
      {
        Fields = _imfMapper.Translate(new CustomField[]
        {
          new()
          {
            FieldType = FieldTypes.TextArea,
            FieldName = "reject.comments",
            DisplayName = "Comments",
            FieldValidationSettings = new FieldValidationSettings
            {
              Rules = new List<FieldValidation>
              {
                new RequiredFieldValidation
                {
                  Enabled = true
                }
              }
            }
          }
        }, null, null).Select(field => field.Vue!)
      }
    };

    yield return new SubmitAction
    {
      Id = "delete", Name = "Delete", RequiresPayment = false, Icon = "trash", RequiresPayload = false, RequiresValidation = false,
      Style = "danger",
    };

    yield return new SubmitAction
    {
      Id = "cancel", Name = "Cancel", RequiresPayment = false, Icon = null, RequiresPayload = false, RequiresValidation = false, Style = "default"
    };
  }

  private IEnumerable<ItemMetaDataField> itemMetadataFields(
    IFormSession form,
    IFormsPage page,
    IEnumerable<Field> fields)
  {
    // A fresh default filter context is built on every call, so each field set is filtered the
    // same way.
    var filterContext = new FilterContextBuilderFactory().Default().Build();
    var result = _imfMapper.Translate(fields, filterContext, form.Metadata).ToList();

    // Top-level upload fields get session and URL data first.
    foreach (var upload in result.Where(i => i.FieldType == FieldTypes.Upload))
    {
      prepareUploadField(form, page, upload);
    }

    // Upload fields nested as columns are handled next, skipping disabled columns.
    foreach (var upload in result
               .Where(y => y.Columns != null)!
               .SelectMany(y => y.Columns!)
               .Where(y => !y.Disabled)
               .Where(i => i.FieldType == FieldTypes.Upload))
    {
      prepareUploadField(form, page, upload);
    }

    // Upload fields inside grid rows are filled in last. Attachment viewers and the payment field
    // are looked up only among top-level fields.
    foreach (var gridRows in result.Where(y => y.GridRows != null).Select(y => y.GridRows!))
    {
      foreach (var gridRow in gridRows)
      {
        foreach (var upload in gridRow.Where(y => y.FieldType == FieldTypes.Upload))
        {
          prepareUploadField(form, page, upload);
        }
      }
    }

    foreach (var attachmentViewer in result.Where(i => i.FieldType == FieldTypes.AttachmentViewer))
    {
      prepareAttachmentViewerField(form, attachmentViewer);
    }

    preparePaymentField(page, result);

    return result;
  }

  /// <summary>
  /// Requires the Vue model to be a VueAttachmentViewerFieldModel, otherwise the cast throws. It
  /// lists every attachment of the session, not only those tied to this field.
  /// </summary>
  private void prepareAttachmentViewerField(IFormSession formSession, ItemMetaDataField attachmentViewerField)
  {
    ((VueAttachmentViewerFieldModel)attachmentViewerField.Vue!).SessionId = formSession.Id;
    ((VueAttachmentViewerFieldModel)attachmentViewerField.Vue!).Attachments = formSession.Attachments.Select(attachment =>
      new SessionAttachment
      {
        Id = attachment.Id, Name = attachment.Name, Length = attachment.Length
      }).ToArray();
  }

  private void prepareUploadField(IFormSession session, IFormsPage page, ItemMetaDataField upload)
  {
    // If Vue is not a VueUploadFieldModel, the as-cast yields null and the next line throws.
    var uploadFieldModel = (upload.Vue as VueUploadFieldModel)!;
    uploadFieldModel.SessionId = session.Id;
    // The session id is passed as the formId route value, next to the page id.
    uploadFieldModel.UploadFileUrl = _urlHelper.Action("UploadFile", "Forms", new { formId = session.Id, pageId = page.Id })!;
    uploadFieldModel.DownloadUrl = _urlHelper.Action("DownloadFile", "Forms", new { formId = session.Id, pageId = page.Id })!;
    uploadFieldModel.DeleteUrl = _urlHelper.Action("DeleteFile", "Forms", new { formId = session.Id, pageId = page.Id })!;

    if (uploadFieldModel.Files == null)
    {
      return;
    }

    foreach (var file in uploadFieldModel.Files)
    {
      // Each file id must parse as a Guid or the constructor throws. An id such as one with no
      // match in the session keeps its own name.
      var attachment = session.Attachments.FirstOrDefault(a => a.Id == new Guid(file.Id));

      if (attachment != null)
      {
        file.Name = attachment.Name;
        file.Length = attachment.Length;
      }
      else
      {
        // An unmatched file without a name falls back to showing its id.
        file.Name = file.Name ?? file.Id;
      }
    }
  }

  private void preparePaymentField(IFormsPage page, IEnumerable<ItemMetaDataField> itemMetaDataFields)
  {
    // SingleOrDefault throws if the translated set holds more than one payment field, and does
    // nothing when it holds none.
    var paymentField = itemMetaDataFields.SingleOrDefault(i => i.FieldType == FieldTypes.Payment);
    if (paymentField != null)
    {
      _logger.Debug("Getting payment field settings");
      if (paymentField.Vue is not VuePaymentFieldModel paymentFieldModel)
      {
        _logger.Error("Vue field is not a valid payment type");
        throw new InvalidOperationException("Vue field is not a valid type");
      }

      // The provider is chosen from the page's payment settings, with null for the factory's
      // second argument.
      paymentFieldModel.Provider = _vuePaymentProviderFactory.For(page.Payments, null);
    }
  }

  private void guard(ReviewFormRequest request, PriraTor.WebApps.Forms.Models.FormModel form)
  {
    // A denied check is reported as 404 "Form not found" instead of a forbidden status.
    if (!_authz.Authorize(_user, FormsResource.ForPage(form.PageId), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
    {
      throw new HttpResponseException(HttpStatusCode.NotFound, "Form not found");
    }
  }
}
