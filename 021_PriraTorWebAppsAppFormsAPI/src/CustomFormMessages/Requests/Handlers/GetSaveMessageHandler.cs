/*
 * Builds the HTML save message for a saved form. It resolves the page and loads the saved form and
 * its stored data. If the base page has a save.html, it fetches the raw text through
 * GetSaveMessageContentHandler. It then runs that text through a filter filled with the page name,
 * the continue and start-over URLs, the save token and the form's metadata.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers;

/// <summary>
/// Handles getting a save message request
/// </summary>
public class GetSaveMessageHandler : IRequestHandler<GetSaveMessageRequest, GetSaveMessageResponse>
{
	/// <summary>
	/// Creates instance of GetSaveMessageHandler
	/// </summary>
	/// <param name="filesystem"></param>
	/// <param name="urlHelper"></param>
	/// <param name="pageLocator"></param>
	/// <param name="mediator"></param>
	/// <param name="formStorage"></param>
	public GetSaveMessageHandler(IFileSystem filesystem, IUrlHelper urlHelper, IPageLocator<IFormsPage> pageLocator,
		IMediator mediator, IFormStorageRepository formStorage)
	{
		_filesystem = filesystem;
		_urlHelper = urlHelper;
		_pageLocator = pageLocator;
		_mediator = mediator;
		_formStorage = formStorage;
		_formStorage = formStorage;
	}

	/// <inheritdoc/>
	public async Task<GetSaveMessageResponse> Handle(GetSaveMessageRequest request, CancellationToken cancellationToken)
	{
		// The page and both form lookups run before the file check, so they happen even when no
		// message file exists.
		var page = getPage(request.PageId);
		var form = await getForm(request.SaveId, cancellationToken);
		var formData = await getFormData(form, cancellationToken);

		// The base page's id is used, so pages that resolve to the same base page share one
		// save.html.
		var filename = "~/App_Data/Templates/Forms/" + page.GetBasePage().Id + "/save.html";

		var response = new GetSaveMessageResponse() { HasMessage = _filesystem.File.Exists(filename), Content = "" };

		if (!response.HasMessage) return response;

		FilterHelper filter = buildFilter(request, page, formData);

		var contentRequest = new GetSaveMessageContentRequest(page.GetBasePage().Id);
		var content = await _mediator.Send(contentRequest, cancellationToken);

		// The filter fills the template from the members added in buildFilter, and its result is
		// cast to string.
		response.Content = (string)await filter.Process(content.Content, false);

		// Recomputed so that a file which exists but yields empty content still reports no
		// message.
		response.HasMessage = !string.IsNullOrEmpty(response.Content);
		
		return response;
	}

	private FilterHelper buildFilter(GetSaveMessageRequest request, IFormsPage page, IForm formData)
	{
		// continueUrl carries the request page id and the save token to the Forms Generate action,
		// while startOverUrl passes only the resolved page's id.
		var continueUrl = _urlHelper.Action("Generate", "Forms", new { request.PageId, savedToken = request.SaveToken });
		var startOverUrl = _urlHelper.Action("Generate", "Forms", new { pageId = page.Id });

		var builder = new FilterContextBuilderFactory().Default();

		builder.AddMember(new FilterPrimitive<string>("pageName", page.Name));
		builder.AddMember(new FilterPrimitive<string>("startOverUrl", startOverUrl));
		builder.AddMember(new FilterPrimitive<string>("continueUrl", continueUrl));
		builder.AddMember(new FilterPrimitive<string>("saveToken", request.SaveToken));

		// Adds the stored form's metadata alongside the four string members.
		builder.AddMetadata(formData.Metadata);

		return new FilterHelper(builder.Build());
	}

	private async Task<IForm> getFormData(FormModel form, CancellationToken cancellationToken)
	{
		return await _formStorage.GetForm(form.Id, form.PageId, cancellationToken);
	}

	private async Task<FormModel> getForm(Guid formId, CancellationToken token)
	{
		// FormQuery looks up the saved form by the request's save id, and its Form supplies the Id
		// and PageId used for the storage lookup.
		var result = await _mediator.Send(new FormQuery(formId), token);

		return result.Form;
	}

	private IFormsPage getPage(string pageId) => _pageLocator.GetPage(pageId);

	private readonly IFileSystem _filesystem;
	private readonly IUrlHelper _urlHelper;
	private readonly IPageLocator<IFormsPage> _pageLocator;
	private readonly IMediator _mediator;
	private readonly IFormStorageRepository _formStorage;
}
