/*
 * Contract for writing an ExportBundle to a stream and reading one back.
 */
using System.IO;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public interface IExportService
{
    string ExportExtension { get; }
        
    void ExportToStream(Stream writeTo, ExportBundle bundle);
    ExportBundle ImportFromStream(Stream readFrom);
}
