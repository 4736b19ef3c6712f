/*
 * Builds the model for the page shown after a form is submitted. Handle finds the forms page and
 * returns null when the page is unknown or when a submission id is given but is not a GUID.
 * Otherwise it fills a SubmittedResponse with page data, share-link header and footer, and two
 * permission flags. When a submission is given, it is loaded through the mediator.
 * buildSuccessMessage then renders a per-page success.html template through a FilterHelper holding
 * the page name, start-over and download URLs, the form token and the stored form's metadata.
 * Linked pages are embedded and take their title from the link.
 */
using PriraTor.WebApps.Administration.API.Requests.Apps.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class SubmittedRequestHandler : IRequestHandler<SubmittedRequest, SubmittedResponse>
{
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IMediator _mediator;
    private readonly IUrlHelper _urlHelper;
    private readonly IFileSystem _filesystem;
    private readonly IFormStorageRepository _formStorage;
    private readonly SettingsModel _settingsModel;
    /// <summary>
    /// Principal checked by both permission flags.
    /// </summary>
    private readonly IPrincipal _user;
    private readonly IPermissionsService _authz;

    public SubmittedRequestHandler(IPageLocator<IFormsPage> pageLocator,
        IPermissionsService authz,
        IMediator mediator,
        IUrlHelper urlHelper,
        IFileSystem filesystem,
        IFormStorageRepository formStorage,
        SettingsModel settingsModel,
        IPrincipal user)
    {
        _pageLocator = pageLocator;
        _mediator = mediator;
        _urlHelper = urlHelper;
        _filesystem = filesystem;
        _formStorage = formStorage;
        _settingsModel = settingsModel;
        _authz = authz;
        _user = user;
    }

    public async Task<SubmittedResponse> Handle(SubmittedRequest request, CancellationToken cancellationToken)
    {
        // An unknown form id yields a null response rather than an exception.
        var page = _pageLocator.GetPage(request.FormId);
        if (page == null)
        {
            return null;
        }

        // Null for an ordinary page, so Title below becomes null through the ?. operator.
        var linkedPage = page as ILinkedFormsPage;
        
        // Without a submission there is no token, form id, CSS URL or template, and Downloadable
        // stays false because there is nothing to generate from.
        if (request.SubmissionId == null)
        {
            return new SubmittedResponse
            {
                Token = null,
                Page = getPageModel(page),
                SubmissionId = null,
                Downloadable = false,
                IsEmbedded = page is ILinkedFormsPage,
                Title = linkedPage?.Link.Title,
                ShowStartOverButton = page.ShowStartOverButton,
                Footer = await buildFooter(page, cancellationToken),
                Header = await buildHeader(page, cancellationToken),
                CanViewManage = getCanViewManage(page),
                CanViewUserControl = getCanViewUserManage(page),
            };
        }

        // A submission id such as "abc" returns null, just like an unknown page.
        if (!Guid.TryParse(request.SubmissionId, out var submissionId))
        {
            return null;
        }

        var submission = await getSubmission(page, submissionId, cancellationToken);
        var model = new SubmittedResponse
        {
            Token = submission.Form.Token,
            FormId = request.FormId,
            Page = getPageModel(page),
            SubmissionId = submissionId.ToString(),
            Downloadable = page.Generators.Any(),
            IsEmbedded = page is ILinkedFormsPage,
            CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
            Title = linkedPage?.Link.Title,
            Footer = await buildFooter(page, cancellationToken),
            Header = await buildHeader(page, cancellationToken),
            ShowStartOverButton = page.ShowStartOverButton,
            CanViewManage = getCanViewManage(page),
            CanViewUserControl = getCanViewUserManage(page),
        };

        // Runs after the model exists because it writes HasTemplate and TemplateContent onto it.
        await buildSuccessMessage(page, submission, model, cancellationToken);

        return model;
    }

    private bool getCanViewManage(IFormsPage page)
    {
        // Checked against the base page, so a linked page inherits the rights of the page it
        // points to.
        return _authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#create");
    }

    private bool getCanViewUserManage(IFormsPage page)
    {
        // The && skips the authorization call entirely when the control panel has user access
        // switched off.
        return page.ControlPanel.UserEnabled && _authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#view");
    }

    private async Task buildSuccessMessage(IFormsPage page, ISubmission submission, SubmittedResponse model,
        CancellationToken cancellationToken)
    {
        // The path uses the base page id, so every linked page shares its base page's success
        // template.
        var templateFile =
            _filesystem.FileInfo.FromFileName("~/App_Data/Templates/Forms/" + page.GetBasePage().Id + "/success.html");
        if (!templateFile.Exists)
        {
            model.HasTemplate = false;
            return;
        }

        model.HasTemplate = true;
        // For a linked page the stored form is found under the underlying page's id; otherwise
        // under the page's own id.
        var form = (page as ILinkedFormsPage) != null
            ? await _formStorage.GetForm(submission.Form.Id, ((ILinkedFormsPage)page).Page.Id, cancellationToken)
            : await _formStorage.GetForm(submission.Form.Id, page.Id, cancellationToken);

        var filterHelper = buildFilterHelper(page, submission, form);

        using (var fs = templateFile.OpenRead())
        using (var sr = new System.IO.StreamReader(fs))
        {
            // The whole template is read into memory before placeholder processing, and the result
            // is cast back to string.
            model.TemplateContent = (string)(await filterHelper.Process(await sr.ReadToEndAsync()));
        }

        // A template that renders to nothing but whitespace counts as no template: content becomes
        // null and HasTemplate false.
        if (string.IsNullOrWhiteSpace(model.TemplateContent) || string.IsNullOrEmpty(model.TemplateContent))
        {
            model.TemplateContent = null;
            model.HasTemplate = false;
        }
    }

    private FilterHelper buildFilterHelper(IFormsPage page, ISubmission submission,
        PriraTor.WebApps.Forms.Forms.IForm form)
    {
        // Both URLs use this page's own id, not the base page id, so a linked page links back to
        // itself.
        var startOverUrl = _urlHelper.Action("Generate", "Forms", new { pageId = page.Id });
        var downloadFormUrl = _urlHelper.Action("DownloadForm", "Forms", new { pageId = page.Id, submissionId = submission.Id });

        // Exposes the global settings placeholders plus pageName, startOverUrl, downloadForm,
        // formToken and the form's metadata to the template.
        var contextBuilder = new FilterContextBuilderFactory().Default();
        contextBuilder.AddGlobalPlaceholders(_settingsModel);
        contextBuilder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
        contextBuilder.AddMember(new FilterPrimitive<string>("startOverUrl", startOverUrl));
        contextBuilder.AddMember(new FilterPrimitive<string>("downloadForm", downloadFormUrl));
        contextBuilder.AddMember(new FilterPrimitive<string>("formToken", submission.Form.Token));
        contextBuilder.AddMetadata(form.Metadata);

        var helper = new FilterHelper(contextBuilder.Build(), null);
        
        return helper;
    }

    private PageModel getPageModel(IFormsPage page)
    {
        return new PageModel
        {
            Id = page.Id,
            Name = page.Name,
        };
    }

    private async Task<ISubmission> getSubmission(IFormsPage page, Guid submissionId,
        CancellationToken cancellationToken)
    {
        var submission = await _mediator.Send(new SubmissionQuery(submissionId), cancellationToken);
        return submission;
    }

    private async Task<string> buildFooter(IFormsPage page, CancellationToken cancellationToken)
    {
        // Returns an empty string, not null, for ordinary pages or when the share link has no
        // footer message.
        var linkedPage = page as ILinkedFormsPage;

        string footer = "";

        if (linkedPage != null)
        {
            // The footer is looked up by the underlying page id together with the link id as a
            // string.
            var response = await _mediator.Send(
                new GetShareLinkFooterContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()),
                cancellationToken);

            if (response.HasMessage)
            {
                footer = response.Content;
            }
        }

        return footer;
    }

    private async Task<string> buildHeader(IFormsPage page, CancellationToken cancellationToken)
    {
        // Same lookup as buildFooter, using the share-link header request.
        var linkedPage = page as ILinkedFormsPage;
        string header = "";
        if (linkedPage != null)
        {
            var response = await _mediator.Send(
                new GetShareLinkHeaderContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()),
                cancellationToken);
            if (response.HasMessage)
            {
                header = response.Content;
            }
        }

        return header;
    }
}
