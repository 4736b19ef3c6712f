/*
 * Holds a document path's source selector, CSV column index, static path and XML mapping; the
 * member-wise DeepClone shares the StaticValue PathSetting with the original.
 */
namespace PriraTor.Configuration.Models;

public class UploadDocumentPathMapping
{
    public int CsvColumnIndex { get; set; }
    public UploadFieldSources ValueSource { get; set; } = UploadFieldSources.CsvColumnIndexSource;
    public PathSetting StaticValue { get; set; } = PathSetting.Empty;
    public string XmlMapping { get; set; } = string.Empty;

    public UploadDocumentPathMapping DeepClone()
    {
        return (UploadDocumentPathMapping)MemberwiseClone();
    }
}
