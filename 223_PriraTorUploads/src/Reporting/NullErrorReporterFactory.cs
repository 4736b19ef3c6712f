using PriraTor.Configuration.Models;

namespace PriraTor.Uploads.Reporting;

/// <summary>
/// Default / no-op factory for creating instances of IErrorReporter.
/// </summary>
public class NullErrorReporterFactory : IErrorReporterFactory
{
    /// <summary>
    /// Ignores the upload and always returns a new no-op reporter.
    /// </summary>
    public IErrorReporter Create(UploadConfiguration upload)
    {
        return new NullErrorReporter();
    }
}
