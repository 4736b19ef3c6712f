/*
 * Renders a page's save message for one saved form. The handler finds the page, loads the saved
 * form by its id and then that form's stored data. If the page has no save.html, it returns
 * HasMessage false with empty content. Otherwise it builds continue and start-over URLs and puts
 * them, with the page name, save token and form metadata, into a filter context. It then fetches
 * the raw template through GetSaveMessageContentRequest and fills its placeholders.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Forms;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using IForm = PriraTor.WebApps.Forms.Forms.IForm;
using PriraTor.WebApps.Forms.Common;
using PriraTor.WebApps.Util.Filter;
using FormModel = PriraTor.WebApps.Forms.Models.FormModel;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class GetSaveMessageHandler : IRequestHandler<GetSaveMessageRequest, GetSaveMessageResponse>
    {
        private readonly IUrlHelper _urlHelper;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IMediator _mediator;
        private readonly IFormStorageRepository _formStorage;
        private readonly IFileSystem _filesystem;

        public GetSaveMessageHandler(IFileSystem filesystem, IUrlHelper urlHelper, IPageLocator<IFormsPage> pageLocator, 
                                     IMediator mediator, IFormStorageRepository formStorage, PriraTor.WebApps.Forms.Submissions.ISubmissionService submissionService)
        {
            _filesystem = filesystem;
            _urlHelper = urlHelper;
            _pageLocator = pageLocator;
            _mediator = mediator;
            _formStorage = formStorage;
            _formStorage = formStorage;
        }

        public async Task<GetSaveMessageResponse> Handle(GetSaveMessageRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);
            // The form model comes from a FormQuery sent through the mediator; its Id and PageId
            // then key the storage lookup for the form data.
            var form = await getForm(request.SaveId, cancellationToken);
            var formData = await getFormData(form, cancellationToken);
            var templatePath = $"~/App_Data/Templates/Forms/{page.Id}/save.html";
            var response = new GetSaveMessageResponse
            {
                HasMessage = _filesystem.File.Exists(templatePath),
                Content = ""
            };

            if (response.HasMessage == false)
            {
                return response;
            }

            // The continue link adds the save token as a route value, while the start-over link
            // below carries only the page id.
            var continueUrl = _urlHelper.Action("Generate", "Forms", new { id = request.PageId, token = request.SaveToken });
            var startOverUrl = _urlHelper.Action("Generate", "Forms", new { id = page.Id });

            var ctx = new FilterContextBuilderFactory().Default();
            ctx.AddMember(new FilterPrimitive<string>("pageName", page.Name));
            ctx.AddMember(new FilterPrimitive<string>("startOverUrl", startOverUrl));
            ctx.AddMember(new FilterPrimitive<string>("continueUrl", continueUrl));
            ctx.AddMember(new FilterPrimitive<string>("saveToken", request.SaveToken));
            // Form metadata is added alongside the four named string members, so the template can
            // refer to both.
            ctx.AddMetadata(formData.Metadata);

            var filter = new FilterHelper(ctx.Build());
            var content = await _mediator.Send(new GetSaveMessageContentRequest(page.Id), cancellationToken);
            response.Content = await filter.Process(content.Content);
            // HasMessage is recomputed from the processed text, so a template that renders to an
            // empty string reports no message even though the file exists.
            response.HasMessage = !string.IsNullOrEmpty(response.Content);
            return response;
        }

        private async Task<IForm> getFormData(FormModel form, CancellationToken cancellationToken)
        {
            return await _formStorage.GetForm(form.Id, form.PageId, cancellationToken);
        }

        private async Task<FormModel> getForm(Guid formId, CancellationToken cancellationToken)
        {
            var resp = await _mediator.Send(new PriraTor.WebApps.Forms.Queries.FormQuery(formId), cancellationToken);
            return resp.Form;
        }

        private IFormsPage getPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);
            return page;
        }
    }
}
