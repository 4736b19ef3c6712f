/*
 * Builds the model a browser needs to render a forms page. It resolves the page, checks access,
 * picks or creates a form session, then maps the page's fields against that session into sections,
 * actions and client-side field models. Handle runs the guards in a fixed order (page and
 * permission, disabled link, token requirement, expiry) and returns an early model whenever one
 * applies. The session comes from an existing form id, a saved token, a given session id or a new
 * session, in that order of precedence. buildModel then reads the session, the user's profile and
 * any stored form, and handleDFAData overlays values passed in the request onto the built fields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using Microsoft.Net.Http.Headers;
using System.Security.Principal;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Requests.Apps.Forms;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Enumerable;
using PriraTor.WebApps.Web.Helpers;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using ILogger = Serilog.ILogger;
using PaymentModel = PriraTor.WebApps.Web.Models.Apps.Forms.PaymentModel;
using RejectionModel = PriraTor.WebApps.Web.Models.Apps.Forms.RejectionModel;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

// The form a FormQuery answers (051) and its status, over this project's request FormModel and the global FormStatus alias.
using FormModel = PriraTor.WebApps.Forms.Models.FormModel;
using FormStatus = PriraTor.WebApps.Forms.Models.FormStatus;

/// <summary>
/// MediatR handler that turns a GenerateFormRequest into a GenerateModel; it either returns a guard
/// model without a session or a full model bound to a session.
/// </summary>
public class GenerateFormRequestHandler : IRequestHandler<GenerateFormRequest, GenerateModel>
{
        
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IUrlHelper _urlHelper;
    private readonly IMediator _mediator;
    private readonly IMetadataToFieldMapper _imfMapper;
    private readonly IPermissionsService _authz;
    private readonly VuePaymentProviderFactory _vuePaymentProviderFactory;
    private readonly ISessionService _sessionStorage;
    /// <summary>
    /// Principal used for the profile lookup, the permission checks and the template ownership
    /// test; the request also carries a user, but only guardPage uses that one.
    /// </summary>
    private readonly IPrincipal _user;
    private readonly IProfileService _profileService;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IFormTemplateService _formTemplateService;
    private readonly SettingsModel _settingsModel;
    /// <summary>
    /// Serilog logger tagged with this class as its source context.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<GenerateFormRequestHandler>();

    public GenerateFormRequestHandler(IPageLocator<IFormsPage> pageLocator, IUrlHelper urlHelper, IMediator mediator, 
        IMetadataToFieldMapper imfMapper, IPermissionsService authz, VuePaymentProviderFactory vuePaymentProviderFactory,
        ISessionService sessionStorage, IPrincipal user, IProfileService profileService, IHttpContextAccessor httpContextAccessor, IFormTemplateService formTemplateService,
        SettingsModel settingsModel)
    {
        _pageLocator = pageLocator;
        _urlHelper = urlHelper;
        _mediator = mediator;
        _imfMapper = imfMapper;
        _authz = authz;
        _vuePaymentProviderFactory = vuePaymentProviderFactory;
        _sessionStorage = sessionStorage;
        _user = user;
        _profileService = profileService;
        _httpContextAccessor = httpContextAccessor;
        _formTemplateService = formTemplateService;
        _settingsModel = settingsModel;
    }
        
    /// <summary>
    /// A null page means a non-linked page that is disabled, which surfaces as
    /// InvalidOperationException. The disabled-link check runs before the token check, so a
    /// disabled link never asks for a token. The token check runs before the expiry check, so an
    /// expired link that needs a token and has none answers with the token model rather than the
    /// expired one.
    /// </summary>
    public async Task<GenerateModel> Handle(GenerateFormRequest request, CancellationToken cancellationToken)
    {
        var page = guardPage(request, request.User);
        if(page is null) throw new InvalidOperationException();

        if (isDisabledLinkedPage(request, page, cancellationToken, out var disabledLinkedPage))
        {
            return disabledLinkedPage;
        }
            
        if (requiresToken(request, page, cancellationToken, out var tokenResponse))
        {
            return tokenResponse;
        }
            
        if (isExpiredLinkedPage(request, page, cancellationToken, out var expired))
        {
            return expired;
        }
        // Only the new-form branch below can set this, and only when a template id parses and that
        // template enables auto submit.
        var autoSubmit = false;
        Guid sessionId;
        // Editing a template skips session resolution and DFA data entirely and returns the edit
        // model directly.
        if (request.Editing != null)
        {
            if (isPublicLinked(page, out var link))
            {
                // Currently we do not allow links to edit
                throw new HttpResponseException(HttpStatusCode.NotFound, $"Could not find form {request.Id}");
            }
            var editModel = await editTemplate(page, request.Editing, cancellationToken);
            return editModel;
        }

        // A form id takes precedence over a saved token, which takes precedence over a raw session
        // id; a null result from openForm means the form is on another page or is not open, and
        // the caller gets TokenValid = false instead of an exception.
        if (request.Id != null)
        {
            var templateFormId = await openForm((Guid)request.Id, page, cancellationToken);
            if (!templateFormId.HasValue)
                return new GenerateModel { TokenValid = false, Page = buildPageModel(page)};
            
            sessionId = templateFormId.Value;
        }
        else if(request.SavedToken is not null)
        {
            var fentaZoessionId = await openForm(request.SavedToken, page, cancellationToken);
            if (!fentaZoessionId.HasValue)
                return new GenerateModel { TokenValid = false, Page = buildPageModel(page) };
            
            sessionId = fentaZoessionId.Value;
        }
        else if (request.SessionId is not null)
        {
            sessionId = request.SessionId.Value;

        }
        else
        {

            // A TemplateId that is missing or not a GUID starts a blank session; a valid one seeds
            // the new session from that template.
            Guid? templateId = Guid.Empty;
            //pull the template for the new form
            if (Guid.TryParse(request.TemplateId, out Guid tempId))
            {
                templateId = tempId;
                
                //load the template to determine if auto submit is enabled
                var template = await _formTemplateService.LoadTemplate(page.GetBasePage().Id, tempId);
                autoSubmit = template.AutoSubmit;
            }
            else
            {
                templateId = null;
            }

            sessionId = await createNew(page, cancellationToken, templateId);
        }
        
        // The model is built only after the session exists, because field mapping reads the
        // session's metadata and attachments.
        var formModel = await buildModel(page, sessionId, cancellationToken);
        formModel.Session.AutoSubmit = autoSubmit;

        //handle DFA passed data
        if (request.FormData != null && request.FormData.Count > 0)
        {
            handleDFAData(formModel, request.FormData);
        }
        
        return formModel;
    }

    /// <summary>
    /// Lets a template's owner, or anyone with the create permission on the base page, reopen a
    /// template for editing. Any non-GUID id throws. The session store is cleared under the
    /// template id for this page before a new session seeded from that template is created, so each
    /// edit starts from the stored template. The default actions are replaced by a single save
    /// action that skips validation and payment.
    /// </summary>
    private async Task<GenerateModel> editTemplate(IFormsPage page, string templateId, CancellationToken cancellationToken)
    {
        Guid guid;
        if (!Guid.TryParse(templateId, out guid))
        {
            throw new InvalidOperationException();
        }
            
        var template = await _formTemplateService.LoadTemplate(page.Id, guid);
        // The owner check compares user ids case-insensitively; a different user passes only with
        // the create permission.
        if (!string.Equals(template.UserId, IdentityHelper.GetUserId(_user), StringComparison.InvariantCultureIgnoreCase) &&
            !_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#create"))
        {
            _logger.Warning("Unable to edit template for another user");
            throw new UnauthorizedAccessException("You don't have permission to edit this template");
        }

        await _sessionStorage.Delete(guid, page.Id, cancellationToken);
        var sessionId = await _sessionStorage.CreateNew(page.Id, cancellationToken, guid);
        var editModel = await buildModel(page, sessionId, cancellationToken);
        editModel.Session.TemplateId = templateId;
        editModel.Session.Actions = new[] { new SubmitAction
        {
            Id = "save",
            Icon = "save",
            Name = "Save template",
            Style = "success",
            RequiresValidation = false,
            RequiresPayload = true,
            RequiresPayment = false,
            RequiresBrilelinSession = false
        }
        };
        return editModel;
    }

    /// <summary>
    /// Linked pages skip the Enabled check here because isDisabledLinkedPage handles them with a
    /// proper response. A public link returns the page without any permission check; every other
    /// page needs the view permission on its base page or throws UnauthorizedAccessException.
    /// </summary>
    private IFormsPage guardPage(GenerateFormRequest request, IPrincipal user)
    {
        var page = _pageLocator.GetPage(request.PageId);
        if (!(page is ILinkedFormsPage) && !page.Enabled) return null;
        if (isPublicLinked(page, out _)) return page;
        if (_authz.Authorize(user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#view")) return page;
        throw new UnauthorizedAccessException();
    }

    /// <summary>
    /// A page counts as public only when it is a linked page whose link is public; on false the out
    /// value is always null.
    /// </summary>
    private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
    {
        linked = null;
        if (page is not ILinkedFormsPage maybeLinked || !maybeLinked.Link.IsPublic) return false;

        linked = maybeLinked;
        return true;
    }

    /// <summary>
    /// A link with no expiry never expires; otherwise it expires once its expiry is earlier than
    /// the current UTC time. Example: an expiry one minute in the past yields a model with
    /// IsExpired set and no session.
    /// </summary>
    private bool isExpiredLinkedPage(GenerateFormRequest request, IFormsPage page, CancellationToken cancellationToken, [NotNullWhen(true)]out GenerateModel response)
    {
        response = null;
        // The property pattern only matches when Expiry has a value, so the comparison never runs
        // against a null expiry.
        var expired = page is ILinkedFormsPage { Link.Expiry: { } } lp && lp.Link.Expiry < DateTimeOffset.UtcNow;

        if (page is ILinkedFormsPage linkedPage && expired)
        {
            response = new GenerateModel
            {
                Page = buildPageModel(page),
                Session = null,
                RequireToken = true,
                IsEmbedded = true,
                RefererUrl = linkedPage.Link.Referrer,
                Expiry = linkedPage.Link.Expiry,
                CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
                Footer = buildFooter(page, cancellationToken).Result,
                Header = buildHeader(page, cancellationToken).Result,
                IsExpired = expired
            };
            
            return expired;
        }
        
        return false;
    }
    
    /// <summary>
    /// A linked page is disabled when either the link itself or the page it wraps is disabled; the
    /// response carries the link's header, footer and styling but no session.
    /// </summary>
    private bool isDisabledLinkedPage(GenerateFormRequest request, IFormsPage page, CancellationToken cancellationToken, [NotNullWhen(true)]out GenerateModel response)
    {
        response = null;
        if (page is ILinkedFormsPage linkedPage)
        {
            var disabled = !linkedPage.Link.IsEnabled || !linkedPage.Page.Enabled;
            if (disabled)
            {
                response = new GenerateModel
                {
                    Page = buildPageModel(page),
                    Session = null,
                    RequireToken = true,
                    IsEmbedded = true,
                    RefererUrl = linkedPage.Link.Referrer,
                    Expiry = linkedPage.Link.Expiry,
                    CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
                    Footer = buildFooter(page, cancellationToken).Result,
                    Header = buildHeader(page, cancellationToken).Result,
                    Disabled = disabled
                };
                
                return disabled;
            }
        }
        return false;
    }

    /// <summary>
    /// The response is filled for every linked page, but the method returns true only when the link
    /// demands a token and the request brings no saved token. Example: RequireToken true and
    /// SavedToken null returns true; the same link with a token returns false, and Handle ignores
    /// the prepared model.
    /// </summary>
    private bool requiresToken(GenerateFormRequest request, IFormsPage page, CancellationToken cancellationToken, [NotNullWhen(true)] out GenerateModel response)
    {
        response = null;
        if (page is ILinkedFormsPage linkedPage)
        {
            response = new GenerateModel
            {
                Page = buildPageModel(page),
                Session = null,
                RequireToken = true,
                IsEmbedded = true,
                RefererUrl = linkedPage.Link.Referrer,
                Expiry = linkedPage.Link.Expiry,
                CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
                Footer = buildFooter(page, cancellationToken).Result,
                Header = buildHeader(page, cancellationToken).Result
            };
            
            return linkedPage.Link.RequireToken && request.SavedToken is null;
        }
        return false;
    }

    /// <summary>
    /// Resolves a saved token to its form and then applies the same checks as opening by id; an
    /// unknown token yields null.
    /// </summary>
    private async Task<Guid?> openForm(string savedToken, IFormsPage page, CancellationToken cancellationToken)
    {
        var form = await _mediator.Send(new FindFormForTokenQuery(savedToken), cancellationToken);
        if (form is null) return null;
            
        return await openForm(form.Id, page, cancellationToken);
    }

    /// <summary>
    /// Opens an existing form as a new session. The form must belong to the base page (the wrapped
    /// page for a linked page) and be in the Open state, or null is returned. A campaign that has
    /// closed or expired throws a 404 instead. An opened event is recorded before the session is
    /// created from the form.
    /// </summary>
    private async Task<Guid?> openForm(Guid formId, IFormsPage page, CancellationToken cancellationToken)
    {
        var form = await _mediator.Send(new FormQuery(formId), cancellationToken);

        var basePageId = page is ILinkedFormsPage lp ? lp.Page.Id : page.Id;
        if (form.Form.PageId != basePageId)
        {
            _logger.Debug("Form {formId} does not belong to page {pageId}", formId, basePageId);
            return null;
        }
        
        if (form.Form.Status != FormStatus.Open)
        {
            _logger.Debug("Form is not in an openable state by end users. Current state: {state}",  form.Form.Status);
            return null;
        }
                
        await guardCampaign(form.Form);
        await addFormOpenedEvent(formId);    
        // The session is keyed by the form's own page id, which the check above has already
        // matched to the base page.
        var recoveredSession = await _sessionStorage.CreateFromForm(formId, form.Form.PageId, cancellationToken, false);
        return recoveredSession;
    }

    /// <summary>
    /// Records who opened the form: the remote IP address may be null, and a missing User-Agent
    /// header yields an empty string rather than null.
    /// </summary>
    private async Task addFormOpenedEvent(Guid formId)
    {
        var ipAddress = _httpContextAccessor.HttpContext!.Connection.RemoteIpAddress?.ToString();
        var userAgent = _httpContextAccessor.HttpContext!.Request.Headers[HeaderNames.UserAgent].ToString();
        
        await _mediator.Send(new AddFormOpenedEventCommand(formId, _user?.GetUserId(), ipAddress, userAgent));
    }

    /// <summary>
    /// Forms outside a campaign pass; a campaign that is expired or closed hides the form behind a
    /// generic 404, so the caller cannot tell it exists.
    /// </summary>
    private async Task guardCampaign(FormModel form)
    {
        if (!form.CampaignId.HasValue) return;

        var campaign = await _mediator.Send(new CampaignSummaryQuery(form.CampaignId.Value));
        if (campaign.Expired || campaign.Status == CampaignStatus.Closed)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, "Could not find the requested form");
        }
    }

    /// <summary>
    /// New sessions always belong to the base page, so sessions started through a share link are
    /// stored under the wrapped page.
    /// </summary>
    private async Task<Guid> createNew(IFormsPage page, CancellationToken cancellationToken = default(CancellationToken), Guid? templateId = null)
    {
        return await _sessionStorage.CreateNew(page is ILinkedFormsPage lp ? lp.Page.Id : page.Id, cancellationToken, templateId);
    }

    /// <summary>
    /// Assembles the full model. The session is read under the base page id, the profile of the
    /// current user feeds field filtering, and the stored form is queried only when the session is
    /// tied to one. A session with no form therefore has null rejection and payment. Embedded,
    /// title, referrer and expiry come from the share link and stay empty for a plain page.
    /// </summary>
    private async Task<GenerateModel> buildModel(IFormsPage page, Guid sessionId, CancellationToken cancellationToken)
    {
        var session = await _sessionStorage.GetSession(sessionId, page is ILinkedFormsPage ? ((ILinkedFormsPage)page).Page.Id : page.Id, cancellationToken);
        var profile = await _profileService.GetSummary(_user.GetUserId());
        var fields = getFields(page.Fields, session, page, profile);
        var linkedPage = page as ILinkedFormsPage;
        FormQueryResult form = null;
        if (session.FormId.HasValue)
        {
            form = await _mediator.Send(new FormQuery(session.FormId.Value), cancellationToken);
        }
        
        var model = new GenerateModel
        {
            ShareLinkId = linkedPage?.Link?.Id,
            Session = buildFormModel(page, sessionId, fields, session, profile),
            Rejection = buildRejectionModel(form?.Form?.Rejection),
            Payment = buildPaymentModel(form?.Form?.Payment),
            IsEmbedded = linkedPage is not null,
            Title = linkedPage?.Link.Title,
            RefererUrl = linkedPage?.Link.Referrer,
            Expiry = linkedPage?.Link.Expiry,
            Page = buildPageModel(page),
            CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
            Footer = await buildFooter(page, cancellationToken),
            Header = await buildHeader(page, cancellationToken),
            UserControlPanelEnabled = page.ControlPanel.UserEnabled,
            CanManagePage = getCanViewManage(page)
        };

        return model;
    }

    /// <summary>
    /// Managing needs the create permission on the base page, the same check editTemplate uses for
    /// other users' templates.
    /// </summary>
    private bool getCanViewManage(IFormsPage page)
    {
        return _authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#create");
    }

    /// <summary>
    /// Only linked pages have a footer; a plain page, or a link whose content has no message, gets
    /// an empty string, never null.
    /// </summary>
    private async Task<string> buildFooter(IFormsPage page, CancellationToken cancellationToken)
    {
        string footer = "";
        if (page is ILinkedFormsPage linkedPage)
        {
            var content = await _mediator.Send(new GetShareLinkFooterContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()), cancellationToken);
            if (content.HasMessage)
            {
                footer = content.Content;
            }
        }

        return footer;
    }
    
    /// <summary>
    /// Mirrors buildFooter for header content: empty string unless a linked page's share link
    /// supplies a message.
    /// </summary>
    private async Task<string> buildHeader(IFormsPage page, CancellationToken cancellationToken)
    {
        string header = "";
        if (page is ILinkedFormsPage linkedPage)
        {
            var content = await _mediator.Send(new GetShareLinkHeaderContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()), cancellationToken);
            if (content.HasMessage)
            {
                header = content.Content;
            }
        }

        return header;
    }

    /// <summary>
    /// Copies only status and transaction id into the web payment model; a null payment stays null.
    /// </summary>
    private PaymentModel? buildPaymentModel(PriraTor.WebApps.Forms.Models.PaymentModel? payment)
    {
        if (payment is null) return null;
        return new PaymentModel
        {
            Status = payment.Status,
            TransactionId = payment.TransactionId
        };
    }
    
    /// <summary>
    /// Copies only comments and timestamp into the web rejection model; a null rejection stays
    /// null.
    /// </summary>
    private RejectionModel? buildRejectionModel(PriraTor.WebApps.Forms.Models.RejectionModel? rejection)
    {
        if (rejection is null) return null;
        return new RejectionModel
        {
            Comments = rejection.Comments,
            Timestamp = rejection.Timestamp
        };
    }

    private PageModel buildPageModel(IFormsPage page)
    {
        return new PageModel
        {
            Id = page.Id,
            Name = page.Name
        };
    }
        
    /// <summary>
    /// The fields are materialised once so the Fields and VueFields arrays come from the same
    /// mapped objects, and changes made later to one are seen through the other. OpenUrl is set
    /// only when the page allows saving, so the client can reopen a saved form only then.
    /// </summary>
    private SessionModel buildFormModel(
        IFormsPage page,
        Guid sessionId,
        IEnumerable<ItemMetaDataField> fields,
        IFormSession formSession,
        IProfile profile)
    {
        var itemMetaDataFields = fields as ItemMetaDataField[] ?? fields.ToArray();
        return new SessionModel
        {
            Id = page.Id,
            ColumnCount = page.ColumnCount,
            Fields = itemMetaDataFields.ToArray(),
            SubmitUrl = _urlHelper.Action("Submit", "Forms", new { pageId = page.Id }),
            Sections = getSections(page.Fields, formSession, page, profile),
            Actions = getActions(page),
            SessionId = sessionId,
            Name = page.Name,
            VueFields = itemMetaDataFields.Select(f => f.Vue).NonNull().ToArray(),
            OpenUrl = page.Sessions.EnableSaving ? _urlHelper.Action("Generate", "Forms", new { pageId = page.Id }) : null,
            ShowInvalidFieldsModal = page.ShowInvalidFieldsModal
        };
    }

    /// <summary>
    /// Returns null when every page separator is disabled, and also when there are none, because
    /// All is true on an empty sequence; the page then renders its flat field list. Each enabled
    /// separator becomes a section holding the separator itself, mapped on its own, plus its child
    /// fields. The Select is deferred, so every enumeration maps the fields again and builds new
    /// objects.
    /// </summary>
    private IEnumerable<SectionModel> getSections(IEnumerable<Field> pageFields, IFormSession formSession, IFormsPage page, IProfile profile)
    {
        var fieldsArray = pageFields.ToArray();
        
        bool isAllSeparatorsDisabled = fieldsArray.OfType<PageSeperator>().All(f => f.Disabled);
        
        if (isAllSeparatorsDisabled) { return null; }
        
        return fieldsArray.OfType<PageSeperator>()
            .Where(f => !f.Disabled)
            .Select(f =>
            {
                var separatorField = getFields(new List<Field> { f }, formSession, page, profile)?.FirstOrDefault();
                var itemMetaDataFields = getFields(f.Fields, formSession, page, profile).ToArray();
                return new SectionModel
                {
                    Id = f.FieldName,
                    Icon = f.Icon,
                    Name = f.DisplayName,
                    HelpText = f.HelpText,
                    Fields = itemMetaDataFields.ToArray(),
                    VueFields = itemMetaDataFields.Select(field => field.Vue).NonNull().ToArray(),
                    SeparatorField = separatorField
                };
            });
    }

    /// <summary>
    /// Maps raw page fields to display fields using a filter built from the session metadata and
    /// the user's profile. It then fills in the session-specific parts: upload fields at the top
    /// level, inside enabled columns and inside every grid row, attachment viewers, and the single
    /// payment field.
    /// </summary>
    private IEnumerable<ItemMetaDataField> getFields(IEnumerable<Field> fields, IFormSession formSession, IFormsPage page, IProfile profile)
    {
        var filter = buildFilter(formSession.Metadata, profile);
        var resultFields = _imfMapper.Translate(fields, filter, formSession.Metadata).ToList();
        
        foreach (var upload in resultFields.Where(i => i.FieldType == FieldTypes.Upload))
        {
            prepareUploadField(formSession, page, upload);
        }

        foreach (var upload in resultFields.Where(y => y.Columns is not null)
                     .Select(y => y.Columns).SelectMany(y => y).Where(y => !y.Disabled).Where(i => i.FieldType == FieldTypes.Upload))
        {
            prepareUploadField(formSession, page, upload);
        }

        foreach (var itemMetaDataField in resultFields.Where(y => y.GridRows is not null).Select(y => y.GridRows))
        {
            foreach (var gridRow in itemMetaDataField)
            {
                foreach (var itemMetaDataColumn in gridRow.Where(y => y.FieldType == FieldTypes.Upload))
                {
                    prepareUploadField(formSession, page, itemMetaDataColumn);
                }
            }
        }

        foreach (var attachmentViewer in resultFields.Where(i => i.FieldType == FieldTypes.AttachmentViewer))
        {
            prepareAttachmentViewerField(formSession, page, attachmentViewer);
        }

        preparePaymentField(page, resultFields, filter);

        return resultFields;
    }

    /// <summary>
    /// Throws if more than one enabled payment field exists, because SingleOrDefault rejects
    /// duplicates. It also throws if the payment field's client model is not a payment model. The
    /// provider is chosen from the page's payment settings with the same filter used for the
    /// fields.
    /// </summary>
    private void preparePaymentField(IFormsPage page, IEnumerable<ItemMetaDataField> itemMetaDataFields, IFilterContext filter)
    {
        var paymentField = itemMetaDataFields.SingleOrDefault(i => i.FieldType == FieldTypes.Payment && !i.Disabled);
        
        if(paymentField == null) return;
        
        _logger.Debug("Getting payment field settings");

        if (!(paymentField.Vue is VuePaymentFieldModel paymentFieldModel))
        {
            _logger.Error("Vue field is not a valid payment type");
            throw new InvalidOperationException("Vue field is not a valid type");
        }
        paymentFieldModel.Provider = _vuePaymentProviderFactory.For(page.Payments, filter);
    }

    /// <summary>
    /// Binds an upload field to the session: its upload, download and delete URLs all carry the
    /// session and page ids. Each listed file takes its name and length from the matching session
    /// attachment. A file with no attachment keeps its own name or falls back to its id. A file id
    /// that is not a GUID makes Guid.Parse throw.
    /// </summary>
    private void prepareUploadField(IFormSession formSession, IFormsPage page, ItemMetaDataField upload)
    {
        var model = (VueUploadFieldModel)upload.Vue;
        model.SessionId = formSession.Id;
        model.UploadFileUrl = _urlHelper.Action("UploadFile", "Forms", new { sessionId = formSession.Id, pageId = page.Id });
        model.DownloadUrl = _urlHelper.Action("DownloadFile", "Forms", new { sessionId = formSession.Id, pageId = page.Id });
        model.DeleteUrl = _urlHelper.Action("DeleteFile", "Forms", new { sessionId = formSession.Id, pageId = page.Id });

        if(model.Files is null) return;
                
        foreach (var file in model.Files)
        {
            var attachment = formSession.Attachments.FirstOrDefault(a => a.Id == Guid.Parse(file.Id));
            if (attachment != null)
            {
                file.Name = attachment.Name;
                file.Length = attachment.Length;
            }
            else
            {
                file.Name = file.Name ?? file.Id;
            }
        }
    }

    /// <summary>
    /// Gives an attachment viewer the session id and a copy of every session attachment's id, name
    /// and length.
    /// </summary>
    private void prepareAttachmentViewerField(IFormSession formSession, IFormsPage page, ItemMetaDataField attachmentViewerField)
    {
        ((VueAttachmentViewerFieldModel)attachmentViewerField.Vue).SessionId = formSession.Id;
        ((VueAttachmentViewerFieldModel)attachmentViewerField.Vue).Attachments = formSession.Attachments.Select((attachment) => new SessionAttachment() { Id = attachment.Id, Name = attachment.Name, Length = attachment.Length }).ToArray();
    }

    /// <summary>
    /// The builder gets the user, then global placeholders, then session metadata, in that order,
    /// before the filter is built.
    /// </summary>
    private IFilterContext buildFilter(IReadOnlyMetadataCollection metadata, IProfile profile)
    {
        var builder = new FilterContextBuilderFactory().Default();
        builder.AddUser(profile);
        builder.AddGlobalPlaceholders(_settingsModel);
        builder.AddMetadata(metadata);
        return builder.Build();
    }

    /// <summary>
    /// Overlays name/value data from the request onto both the server-side fields and their client
    /// models. Sections are materialised once into a list and written back at the end. Because
    /// getSections is deferred, re-enumerating it would rebuild fresh objects and lose these edits.
    /// Each single item is matched by field name in the sections when there are any, otherwise in
    /// the flat field list.
    /// </summary>
    private void handleDFAData(GenerateModel page, System.Collections.Specialized.NameValueCollection DFAData)
    {
        var metadataCollection = NameValueMetadataParser.Parse(DFAData);
        var sections = page.Session.Sections?.ToList();
        foreach (var iMetaDataItem in metadataCollection)
        {
            if (iMetaDataItem is SingleMetadataItem singleDataItem)
            {
                ItemMetaDataField foundFormField = null;
                if (page.Session.Sections is not null && page.Session.Sections.Any())
                {
                    foundFormField = sections.SelectMany(y => y.Fields).Where(y => y.FieldName == singleDataItem.Id).FirstOrDefault();
                }
                else
                {
                    foundFormField = page.Session.Fields.Where(y => y.FieldName == singleDataItem.Id).FirstOrDefault();
                }
                if (foundFormField != null)
                {
                    // The raw value is stored first; for lookup types it is then replaced by the
                    // parsed id below.
                    foundFormField.FieldValue = singleDataItem.Value;
                    if (!string.IsNullOrEmpty(singleDataItem.Value))
                    {
                        if (foundFormField.FieldType == FieldTypes.Lookup)
                        {
                            // A lookup value containing a brace is read as a JSON attribute. Its
                            // Value becomes the field value and connector id, its Key becomes the
                            // connector name, and the attribute is appended to the item so the
                            // client step below can read it.
                            if (singleDataItem.Value.Contains("{"))
                            {
                                var formmattedJsonAttribute =
                                    JsonConvert.DeserializeObject<MetaDataItemAttribute>(foundFormField.FieldValue);
                                foundFormField.FieldValue = formmattedJsonAttribute.Value;
                                foundFormField.ConnectorExistingValueId = formmattedJsonAttribute.Value;
                                foundFormField.ConnectorExistingValueName = formmattedJsonAttribute.Key;
                                iMetaDataItem.Attributes.Add(formmattedJsonAttribute);
                            }
                        }
                        else if (foundFormField.FieldType == FieldTypes.LookupSearch)
                        {
                            // A lookup-search value is JSON with display and value entries; when
                            // both are present they form an attribute used the same way as for a
                            // plain lookup, and otherwise the raw value stays.
                            if (singleDataItem.Value.Contains("{"))
                            {
                                JObject o = JObject.Parse(foundFormField.FieldValue);
                                if (o != null && o["display"] != null && o["value"] != null)
                                {
                                    var formmattedJsonAttribute =
                                        new MetaDataItemAttribute(o["display"].ToString(), o["value"].ToString());
                                    foundFormField.FieldValue = formmattedJsonAttribute.Value;
                                    foundFormField.ConnectorExistingValueId = formmattedJsonAttribute.Value;
                                    foundFormField.ConnectorExistingValueName = formmattedJsonAttribute.Key;
                                    iMetaDataItem.Attributes.Add(formmattedJsonAttribute);
                                }
                            }
                        }
                    }
                }

                // The client-side model is matched separately by id; it can be found even when no
                // server-side field matched, in which case only the field name is carried over.
                VueFieldModel foundVueField = null;
                if (page.Session.Sections is not null && page.Session.Sections.Any())
                {
                    foundVueField = sections.SelectMany(y => y.VueFields).Where(y => y.Id == singleDataItem.Id).FirstOrDefault();
                }
                else
                {
                    foundVueField = page.Session.VueFields.Where(y => y.Id == singleDataItem.Id).FirstOrDefault();
                }
                if (foundVueField != null)
                {
                    var itemMetaData = new ItemMetaDataField()
                    {
                        FieldName = singleDataItem.Id,
                        SelectedValue = foundFormField?.FieldValue,
                        DefaultValue = foundFormField?.DefaultValue,
                        ConnectorExistingValueId = foundFormField?.ConnectorExistingValueId,
                        ConnectorExistingValueName = foundFormField?.ConnectorExistingValueName
                    };

                    // For lookups, the connector name and id come from the item's first attribute,
                    // which is the one added above when the item had none before, overriding the
                    // values copied from the field.
                    if (((foundFormField?.FieldType == FieldTypes.Lookup)
                         || (foundFormField?.FieldType == FieldTypes.LookupSearch))
                        && singleDataItem.Attributes.Any())
                    {
                        itemMetaData.ConnectorExistingValueName = singleDataItem.Attributes.First().Key;
                        itemMetaData.ConnectorExistingValueId = singleDataItem.Attributes.First().Value;
                    }
                    VueHelper.ApplyMetadata(foundVueField, itemMetaData);
                }
            }
        }

        // Writing the list back makes the mutated section objects the ones the model returns.
        if (page.Session.Sections is not null && page.Session.Sections.Any())
        {
            page.Session.Sections = sections;
        }
        
    }

    /// <summary>
    /// Iterator that yields a save action only when the page allows saving, then always a submit
    /// action. Submit requires validation, requires payment whenever page payments are enabled, and
    /// needs the extra session flag only when an enabled legacy integration output exists and
    /// review is disabled.
    /// </summary>
    private IEnumerable<SubmitAction> getActions(IFormsPage page)
    {
        if (page.Sessions.EnableSaving)
        {
            yield return new SubmitAction
            {
                Id = "save",
                Name = "Save",
                Icon = "save",
                Style = "primary",
                RequiresValidation = false,
                RequiresPayload = true,
                RequiresPayment = false
            };
        }

        yield return new SubmitAction
        {
            Id = "submit",
            Name = "Submit",
            Icon = "paper-plane",
            Style = "success",
            RequiresValidation = true,
            RequiresPayload = true,
            RequiresPayment = page.Payments.Enabled,
            RequiresBrilelinSession = page.Outputs.Any(y => y is LegacyIntegrationServerOutput && y.Enabled)
                                    && !page.Review.Enabled
        };
    }
}
