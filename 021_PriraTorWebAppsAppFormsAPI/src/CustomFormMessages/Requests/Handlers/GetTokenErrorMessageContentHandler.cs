/*
 * Returns the text of a page's tokenError.html through the injected file system, or an empty
 * string when the file is missing, so the token error message can be served from a per-page file.
 */
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers;

/// <summary>
/// Handles getting a token error message content request
/// </summary>
public class GetTokenErrorMessageContentHandler : IRequestHandler<GetTokenErrorMessageContentRequest, GetTokenErrorMessageContentResponse>
{
	private readonly IFileSystem _filesystem;

	/// <summary>
	/// Creates instance of GetTokenErrorMessageContentHandler
	/// </summary>
	public GetTokenErrorMessageContentHandler(IFileSystem filesystem)
	{
		_filesystem = filesystem;
	}

	/// <inheritdoc/>
	public async Task<GetTokenErrorMessageContentResponse> Handle(GetTokenErrorMessageContentRequest request, CancellationToken cancellationToken)
	{
		// For page id p1 the path is ~/App_Data/Templates/Forms/p1/tokenError.html.
		var filename = "~/App_Data/Templates/Forms/" + request.PageId + "/tokenError.html";

		var response = new GetTokenErrorMessageContentResponse() { Content = "" };

		// A missing file is not an error; the empty Content set above is returned instead.
		if (!_filesystem.File.Exists(filename)) return response;

		await using var fs = _filesystem.File.OpenRead(filename);
		using var sr = new StreamReader(fs);

		// The whole file is read into memory as one string.
		response.Content = await sr.ReadToEndAsync();

		return response;
	}
}
