/*
 * An MVC result that sends a temporary file as a named download and disposes the file once it is
 * written. A seekable stream is rewound first, the work is then handed to FileStreamResult, and
 * the content type defaults to application/octet-stream.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;

namespace PriraTor.WebApps.Seedwork.API.ActionResults
{
    /// <summary>
    /// Serves a temporary file as a download under its name (from its start), then disposes it.
    /// </summary>
    public class TempFileActionResult : IActionResult
    {
        private readonly StreamTemporaryFile _file;

        public TempFileActionResult(StreamTemporaryFile file)
        {
            _file = file;
        }

        public string MimeType { get; set; } = "application/octet-stream";

        public string Name => _file.Name;

        internal StreamTemporaryFile File => _file;

        public async Task ExecuteResultAsync(ActionContext context)
        {
            // The using disposes the file even when writing fails, so an instance can be executed
            // only once.
            using (_file)
            {
                // A stream that cannot seek is sent from wherever it currently stands.
                if (_file.Stream.CanSeek)
                {
                    _file.Stream.Seek(0, SeekOrigin.Begin);
                }

                var result = new FileStreamResult(_file.Stream, MimeType) { FileDownloadName = _file.Name };
                await result.ExecuteResultAsync(context);
            }
        }
    }
}
