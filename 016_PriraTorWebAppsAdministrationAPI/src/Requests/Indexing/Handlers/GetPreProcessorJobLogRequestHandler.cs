/*
 * Copies a pre-processing job's stored log into a new temporary file and returns that file with
 * the job id. When the repository gives no stream or an empty one, it raises a 404 HTTP response
 * exception instead. Both streams are closed before the response is built, so the file content is
 * complete when it is handed on.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using MediatR;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing.Handlers
{
    public class GetPreProcessorJobLogRequestHandler : IRequestHandler<GetPreProcessorJobLogRequest, GetJobLogResponse>
    {
        private readonly IPreProcessingRepository _jobRepository;
        private readonly ITemporaryFileFactory _temporaryFileFactory;

        public GetPreProcessorJobLogRequestHandler(IPreProcessingRepository jobRepository,
            ITemporaryFileFactory temporaryFileFactory)
        {
            _jobRepository = jobRepository;
            _temporaryFileFactory = temporaryFileFactory;
        }

        public async Task<GetJobLogResponse> Handle(GetPreProcessorJobLogRequest request,
            CancellationToken cancellationToken)
        {
            var tempFile = _temporaryFileFactory.Create();
            bool found;

            using (var fs = tempFile.Open())
            {
                using (var log = _jobRepository.GetLog(request.JobId))
                {
                    // Found is decided from the stream length before copying. A null stream is
                    // skipped and an empty one copies nothing, so both end in the 404 below.
                    found = log != null && log.Length > 0;
                    if (log != null)
                        await log.CopyToAsync(fs);
                }
            }

            // The throw comes after both using blocks, so the log and temp file streams are
            // already disposed.
            if (!found)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            return new GetJobLogResponse(tempFile, request.JobId);
        }
    }
}
