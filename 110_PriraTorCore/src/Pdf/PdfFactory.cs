/*
 * Wraps the two PDF toolkits' load and create calls in static methods that take a logger and
 * forward it to the toolkit's factory.
 */
using PriraTor.Core.IO;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Aspose;
using Mivoza = PriraTor.Pdf.Toolkits.Mivoza;
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.Core.Pdf
{
    public static class PdfFactory
    {
        /// <summary>
        /// Aspose loaders; the Mivoza loaders below also take a temp-path generator.
        /// </summary>
        public static PdfDocument LoadAsposeDocument(string file_path, ILogger logger)
        {
            return PdfDocument.FromFile(logger, file_path);
        }

        public static PdfDocument LoadAsposeDocument(Stream input, ILogger logger)
        {
            return PdfDocument.FromStream(logger, input);
        }

        /// <summary>
        /// Declared as an extension, so a caller can write stream.LoadMivozaDocument(logger); the
        /// stream is not disposed here and stays with the caller.
        /// </summary>
        public static Mivoza::PdfDocument LoadMivozaDocument(this Stream stream, ILogger logger)
        {
            return Mivoza::PdfDocument.FromStream(logger, stream, new TempFilePathGenerator(logger));
        }

        public static Mivoza::PdfDocument LoadMivozaDocument(string file_path, ILogger logger)
        {
            // Unlike the stream overload, this one opens the file itself and disposes that stream
            // as soon as FromStream returns.
            using (var stream = File.OpenRead(file_path))
                return Mivoza::PdfDocument.FromStream(logger, stream, new TempFilePathGenerator(logger));
        }

        public static Mivoza::PdfDocument CreateMivozaDocument(PdfVersions spec_version, ILogger logger)
        {
            return Mivoza::PdfDocument.Create(logger, spec_version, new TempFilePathGenerator(logger));
        }
    }
}
