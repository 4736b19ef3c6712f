/*
 * Returns the raw text of a page's save.html from the injected file system; GetSaveMessageHandler
 * uses it before the placeholders are filled, and a missing file gives an empty string.
 */
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers;

/// <summary>
/// Handles getting a save message content request
/// </summary>
public class GetSaveMessageContentHandler : IRequestHandler<GetSaveMessageContentRequest, GetSaveMessageContentResponse>
{
	private readonly IFileSystem _filesystem;

	/// <summary>
	/// Creates instance of GetSaveMessageContentHandler
	/// </summary>
	public GetSaveMessageContentHandler(IFileSystem filesystem)
	{
		_filesystem = filesystem;
	}

	/// <inheritdoc/>
	public async Task<GetSaveMessageContentResponse> Handle(GetSaveMessageContentRequest request, CancellationToken cancellationToken)
	{
		// GetSaveMessageHandler passes the base page id, so for base page p1 this reads
		// ~/App_Data/Templates/Forms/p1/save.html.
		var filename = "~/App_Data/Templates/Forms/" + request.PageId + "/save.html";

		var response = new GetSaveMessageContentResponse() { Content = "" };

		// Returning early keeps Content as the empty string.
		if (!_filesystem.File.Exists(filename)) return response;

		await using var fs = _filesystem.File.OpenRead(filename);
		using var sr = new StreamReader(fs);
		
		response.Content = await sr.ReadToEndAsync();

		return response;
	}
}
