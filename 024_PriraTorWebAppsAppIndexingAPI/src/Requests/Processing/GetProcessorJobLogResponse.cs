/*
 * Pairs a job id with an in-memory log stream; disposing the response also disposes that stream,
 * so callers must finish reading first.
 */
using System;
using System.IO;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{

    public class GetProcessorJobLogResponse : IDisposable
    {
        public GetProcessorJobLogResponse(MemoryStream stream, Guid jobId)
        {
            Stream = stream;
            JobId = jobId;
        }

        public MemoryStream Stream { get; }
        public Guid JobId { get; }

        public void Dispose()
        {
            // The null-conditional call lets a response built with a null stream be disposed
            // without throwing.
            Stream?.Dispose();
        }
    }
}
