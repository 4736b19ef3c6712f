/*
 * Creates OCR engines that load their Tesseract data from the tessdata folder under the
 * application's base directory, handing each engine the logger given to the factory.
 */
using Microsoft.Extensions.Logging;
using System.IO;
using PriraTor.WebApps.Ocr;
using PriraTor.WebApps.Ocr.Tesseract;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors
{
    internal class TessEngineFactory : IEngineFactory
    {
        private readonly ILogger _logger;

        public TessEngineFactory(ILogger logger)
        {
            _logger = logger;
        }

        public IEngine Create()
        {
            var path = Path.Combine(System.AppContext.BaseDirectory, "tessdata");

            return new Engine(path, _logger);
        }
    }
}
