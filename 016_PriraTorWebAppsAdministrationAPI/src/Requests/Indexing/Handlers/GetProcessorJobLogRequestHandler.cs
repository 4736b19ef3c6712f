/*
 * Writes a processing job's log into a new temporary file through the job log repository. The
 * repository fills the open file stream and reports whether the log exists. The stream is disposed
 * before a missing log is answered with a 404 HTTP response exception; otherwise the file and job
 * id are returned.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using MediatR;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing.Handlers
{
    public class GetProcessorJobLogRequestHandler : IRequestHandler<GetProcessorJobLogRequest, GetJobLogResponse>
    {
        private readonly IJobLogRepository _logs;
        private readonly ITemporaryFileFactory _temporaryFileFactory;

        public GetProcessorJobLogRequestHandler(IJobLogRepository logs, ITemporaryFileFactory temporaryFileFactory)
        {
            _logs = logs;
            _temporaryFileFactory = temporaryFileFactory;
        }

        public async Task<GetJobLogResponse> Handle(GetProcessorJobLogRequest request,
            CancellationToken cancellationToken)
        {
            var tempFile = _temporaryFileFactory.Create();
            bool found;

            using (var fs = tempFile.Open())
            {
                // Here found comes from the repository's own result, not from the number of bytes
                // written.
                found = await _logs.GetLog(request.JobId, fs);
            }

            if (!found)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            return new GetJobLogResponse(tempFile, request.JobId);
        }
    }
}
