/*
 * Configures a file upload field. The constructor allows multiple files and sets an empty
 * file-type list and a MaxFileSize of zero.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;

namespace PriraTor.WebApps.Administration.Fields;

public class UploadField : Field
{
    public bool Multiple { get; set; }
    public string AllowedFileTypes { get; set; }
    public int MaxFileSize { get; set; }
    public bool ShowViewer { get; set; }

    public UploadField()
    {
        Multiple = true;
        AllowedFileTypes = string.Empty;
        MaxFileSize = 0;
    }
}
