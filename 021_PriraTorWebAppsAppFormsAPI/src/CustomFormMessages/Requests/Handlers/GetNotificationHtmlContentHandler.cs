/*
 * Reads the page's DFA-Dispatch.html through the injected IFileSystem abstraction and returns its
 * text, or an empty string when no such file exists.
 */
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers;

public class GetNotificationHtmlContentHandler : IRequestHandler<GetNotificationHtmlContentRequest, GetNotificationHtmlContentResponse>
{
	private readonly IFileSystem _filesystem;

	/// <summary>
	/// Create GetNotificationHtmlContentHanlder instance
	/// </summary>
	/// <param name="filesystem"></param>
	public GetNotificationHtmlContentHandler(IFileSystem filesystem)
	{
		_filesystem = filesystem;
	}

	/// <inheritdoc />
	public async Task<GetNotificationHtmlContentResponse> Handle(GetNotificationHtmlContentRequest request, CancellationToken cancellationToken)
	{
		// For page id p1 the path is ~/App_Data/Templates/Forms/p1/DFA-Dispatch.html, and the
		// tilde prefix is passed to the file system unchanged.
		var filename = "~/App_Data/Templates/Forms/" + request.PageId + "/DFA-Dispatch.html";

		var response = new GetNotificationHtmlContentResponse() { Content = "" };

		if (!_filesystem.File.Exists(filename)) return response;

		// The stream and reader are disposed when the method exits.
		await using var fs = _filesystem.File.OpenRead(filename);
		using var sr = new StreamReader(fs);

		response.Content = await sr.ReadToEndAsync();

		return response;
	}
}
