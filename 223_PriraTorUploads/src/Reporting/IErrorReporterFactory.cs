/*
 * Builds an error reporter from an upload configuration.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Uploads.Reporting
{
    public interface IErrorReporterFactory
    {
        IErrorReporter Create(UploadConfiguration upload);
    }
}
