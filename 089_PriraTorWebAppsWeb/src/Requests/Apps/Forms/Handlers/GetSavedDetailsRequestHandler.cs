/*
 * Builds the model for the view shown after a form is saved, starting from the forms page located
 * by the request's FormId. A SavedId that is not a GUID yields a model holding only page details.
 * Otherwise the handler polls for the form's token, loads share-link header and footer content
 * when the page is an ILinkedFormsPage, reads a contact email from the stored form's metadata, and
 * asks the mediator for a save message whose content becomes the model's template.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Requests.Apps.Forms;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Sessions.Queries;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using Polly;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

using GetSaveMessageRequest = PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models.GetSaveMessageRequest;
public class GetSavedDetailsRequestHandler(IPageLocator<IFormsPage> pageLocator, IMediator mediator, IUrlHelper urlHelper, IFormStorageRepository formStorage, IPrincipal user) : IRequestHandler<GetSavedDetailsRequest, SavedModel>
{
    private readonly IPageLocator<IFormsPage> _pageLocator = pageLocator;
    private readonly IMediator _mediator = mediator;
    private readonly IUrlHelper _urlHelper = urlHelper;
    private readonly IFormStorageRepository _formStorage = formStorage;
    private readonly IPrincipal _user = user;

    public async Task<SavedModel> Handle(GetSavedDetailsRequest request, CancellationToken cancellationToken)
    {
        var page = getPage(request);

        // Early exit: with an unparsable SavedId no token polling, storage lookup or mediator
        // request happens, and only Page and IsEmbedded are set.
        if (!Guid.TryParse(request.SavedId, out var savedId))
        {
            return new SavedModel
            {
                Page = createPageModel(page),
                IsEmbedded = page is ILinkedFormsPage
            };
        }
        
        // Can take up to the polling timeout before returning; a null result is only rejected
        // further down, after the header and footer requests have already been sent.
        var token = await getToken(savedId, cancellationToken);


        var linkedPage = page as ILinkedFormsPage;

        var header = "";
        var footer = "";
        
        // Header and footer stay empty strings for pages that are not linked, or when a response
        // reports no message.
        if (linkedPage != null)
        {
            var headerResponse = await _mediator.Send(new GetShareLinkHeaderContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()), cancellationToken);
            if (headerResponse.HasMessage)
            {
                header = headerResponse.Content;
            }
            var footerResponse = await _mediator.Send(new GetShareLinkFooterContentRequest(linkedPage.Page.Id, linkedPage.Link.Id.ToString()), cancellationToken);
            if (footerResponse.HasMessage)
            {
                footer = footerResponse.Content;
            }
        }
        // Rejects a missing token before the model is built, so Token and the save message request
        // below always receive a non-null value.
        if (token == null)
        {
            throw new InvalidOperationException("Token for form could not be found");
        }
        
        var savedModel = new SavedModel
        {
            FormId = request.FormId,
            Page = createPageModel(page),
            Token = token,
            IsEmbedded = page is ILinkedFormsPage,
            CssUrl = _urlHelper.Action("GenerateCss", "Forms", new { pageId = page.Id }),
            Footer = footer,
            Header = header,
            PersistToken = page?.Sessions?.PersistSaveTokenInBrowserStorage ?? false,
            SessionContactEmail = await getEmailForNotification(page, request.SavedId, cancellationToken),
            SavedFormId = request.SavedId,
        };

        var getSaveMessageResponse = await _mediator.Send(new GetSaveMessageRequest(page.GetBasePage().Id, token, savedId), cancellationToken);

        // HasTemplate is only ever set to true here; otherwise it keeps whatever the model
        // initialises it to, while TemplateContent below is copied in either case.
        if (getSaveMessageResponse.HasMessage)
        {
            savedModel.HasTemplate = getSaveMessageResponse.HasMessage;
        }

        savedModel.TemplateContent = getSaveMessageResponse.Content;
        return savedModel;
    }

    /// <summary>
    /// Returns an empty string in every case where no address is found: unparsable id, no
    /// configured EmailSource, no stored form, no metadata, or an entry that is not a
    /// SingleMetadataItem with a non-blank value. The metadata entry is looked up using the
    /// EmailSource setting as its key.
    /// </summary>
    private async Task<string> getEmailForNotification(IFormsPage page, string formIdString, CancellationToken cancellationToken)
    {
        if (Guid.TryParse(formIdString, out var formId))
        {
            var sourceField = page.Sessions.Contact;
            
            if(sourceField is not null && !sourceField.EmailSource.IsNullOrWhitespace())
            {
                var form = await _formStorage.GetForm(formId, page.GetBasePage().Id, cancellationToken);

                if (form is null)
                {
                    return string.Empty;
                }

                var metadataCollection = form.Metadata;
                if (metadataCollection is null)
                {
                    return string.Empty;
                }
                
                var metaItem = metadataCollection[sourceField.EmailSource];

                if (metaItem is SingleMetadataItem singleMetaDataItem && !singleMetaDataItem.Value.IsNullOrWhitespace())
                {
                    return singleMetaDataItem.Value;
                }
            }
        }

        return string.Empty;
    }
    
    private async Task<string?> getToken(Guid formId, CancellationToken cancellationToken)
    {
        // Passes PollWithTimeout a predicate matching null or empty tokens, a 30-second limit and
        // a delay of attempt index × 100 ms (index 3 waits 300 ms). The query uses the outer
        // cancellationToken, not the lambda's parameter.
        var token = await PollyHelpers.PollWithTimeout(async token =>
        {
            return await _mediator.Send(new TokenForFormQuery(formId), cancellationToken);
        }, b => b.IsNullOrEmpty(), TimeSpan.FromSeconds(30), i => TimeSpan.FromMilliseconds(i * 100), cancellationToken);
        return token;
    }

    private PageModel createPageModel(IFormsPage page)
    {
        return new PageModel
        {
            Id = page.Id,
            Name = page.Name,
        };
    }

    private IFormsPage getPage(GetSavedDetailsRequest request)
    {
        return _pageLocator.GetPage(request.FormId);
    }
}
