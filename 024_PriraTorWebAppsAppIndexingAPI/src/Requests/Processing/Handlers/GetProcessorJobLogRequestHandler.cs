/*
 * Copies a processing job's log into memory and returns it as a response stream. If the repository
 * reports no log, the handler ends with 404.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

public class GetProcessorJobLogRequestHandler : IRequestHandler<GetProcessorJobLogRequest, GetProcessorJobLogResponse>
{
    private readonly IJobLogRepository _logs;
    
    public GetProcessorJobLogRequestHandler(IJobLogRepository logs)
    {
        _logs = logs;
    }

    public async Task<GetProcessorJobLogResponse> Handle(GetProcessorJobLogRequest request, CancellationToken cancellationToken)
    {
        
        // On success the stream is not disposed here, because the response takes ownership of it.
        var ms = new MemoryStream();
        if (!await _logs.GetLog(request.JobId, ms))
        {
            await ms.DisposeAsync();
            throw new HttpResponseException(HttpStatusCode.NotFound);
        }
        // Writing leaves the position at the end, so the stream is rewound to let readers start at
        // the first byte.
        ms.Position = 0;
        

        return new GetProcessorJobLogResponse(ms, request.JobId);
    }
}
