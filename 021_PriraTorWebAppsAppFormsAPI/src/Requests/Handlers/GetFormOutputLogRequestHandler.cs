/*
 * Serves a stored form output log as a temporary file. The handler creates a temp file and copies
 * into it the repository's log stream for the page, form and output ids. It then returns the file
 * wrapped with the output id. An empty log is reported as HTTP 404, but only after the copy has
 * run.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Forms.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers;

public class GetFormOutputLogRequestHandler(
    IFormOutputRepository formOutputRepository,
    ITemporaryFileFactory temporaryFileFactory
) : IRequestHandler<GetFormOutputLogRequest, GetFormOutputLogResponse>
{
    private readonly IFormOutputRepository _formOutputRepository = formOutputRepository;
    private readonly ITemporaryFileFactory _temporaryFileFactory = temporaryFileFactory;

    public async Task<GetFormOutputLogResponse> Handle(
        GetFormOutputLogRequest request,
        CancellationToken cancellationToken
    )
    {
        var tempFile = _temporaryFileFactory.Create();

        bool found;
        // The file stream is disposed at the end of this block, so the temp file is fully written
        // and closed before it is handed to the response.
        using (var fs = tempFile.Open())
        {
            var log = _formOutputRepository.GetLog(
                request.PageId,
                request.FormId,
                request.FormOutputId
            );
            // Captured inside the block so the check can run after the file is closed; a
            // zero-length log counts as not found.
            found = log is { Length: > 0 };
            await log.CopyToAsync(fs);
        }

        if (!found)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }

        return new GetFormOutputLogResponse(tempFile, request.FormOutputId);
    }
}
