/*
 * Reports whether a file extension is supported and creates a markup writer for an upload and a
 * file extension.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Uploads.Markup
{
    public interface IMarkupWriterFactory
    {
        bool IsSupported(string file_extension);
        IMarkupWriter Create(UploadConfiguration upload, string file_extension);
    }
}
