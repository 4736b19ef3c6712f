// Written for the build (not shipped): renders one source page as a field zone's image (the routing
// server's and the desktop's ZoneImageRenderer), and the factory that makes one per capture.
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Kfis.Models;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.Imaging;

public interface IZoneImageRenderer
{
    ZoneImageRenderResult Render(IFilePageReference source_page, PriraTorTargetFileTypes file_type, string target_file_path, AppContext app_context, ReplacePlaceholdersDelegate replace_placeholders, BatchSources batch_source, Func<PdfMetadata> pdf_metadata, Func<string> scan_settings_text, Func<string> enhance_settings_text);
}

public interface IZoneImageRendererFactory
{
    IZoneImageRenderer Create();
}
