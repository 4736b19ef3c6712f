/*
 * Answers a request for one processor job's log by having the job log repository write that log
 * into a newly created temporary file, then returning the file together with the job id. When the
 * repository reports that no log exists, the handler throws an HTTP 404 exception instead of
 * returning a response.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Handlers;

public class GetProcessorJobLogRequestHandler : IRequestHandler<GetProcessorJobLogRequest, GetJobLogResponse>
{
    private readonly IJobLogRepository _logs;
    private readonly ITemporaryFileFactory _temporaryFileFactory;

    public GetProcessorJobLogRequestHandler(IJobLogRepository logs, ITemporaryFileFactory temporaryFileFactory)
    {
        _logs = logs;
        _temporaryFileFactory = temporaryFileFactory;
    }

    public async Task<GetJobLogResponse> Handle(GetProcessorJobLogRequest request, CancellationToken cancellationToken)
    {
        var tempFile = _temporaryFileFactory.Create();
        
        bool logExists;
        // The stream is disposed before the response is built, so the returned file is no longer
        // held open by this handler.
        using (var fs = tempFile.Open())
        {
            logExists = await _logs.GetLog(request.JobId, fs);
        }

        // The repository's boolean return decides between the 404 and the file response.
        if (!logExists)
            throw new HttpResponseException(HttpStatusCode.NotFound, null);

        return new GetJobLogResponse(tempFile, request.JobId);
    }
}
