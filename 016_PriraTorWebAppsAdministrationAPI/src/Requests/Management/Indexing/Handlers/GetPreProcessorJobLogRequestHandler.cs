/*
 * Serves a pre-processing job's log as a temporary file. The log stream for the job id is copied
 * into a newly created temporary file, and the file stream is closed before the response wraps
 * that file together with the job id.
 */
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Handlers
{
    public class GetPreProcessorJobLogRequestHandler :
        IRequestHandler<GetPreProcessorJobLogRequest, GetJobLogResponse>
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
                using var logContent =
                    _jobRepository.GetLog(request.JobId, false);
                // An empty stream counts as not found, so a zero-length log gets the same 404 as a
                // null one.
                found = logContent != null && logContent.Length > 0;
                
                if (logContent != null)
                    await logContent.CopyToAsync(fs);
            }
                
            // Checked after the using block, so both streams are disposed before the exception is
            // thrown.
            if (!found)
                throw new HttpResponseException(HttpStatusCode.NotFound);

            return new GetJobLogResponse(tempFile, request.JobId);
        }
    }
}
