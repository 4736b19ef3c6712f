/*
 * Converts data from a source stream into an output stream, both supplied by the caller.
 */
using System.IO;

namespace PriraTor.Core.Documents.Renderers.Text;

public interface IPdfDocumentToTextFormatConverter
{
    void Convert(Stream source_stream, Stream output_stream);
}
