/*
 * Names shared by archive files and folders on disk.
 */
namespace PriraTor.Connectors.Archiver.Library;

public class ArchiverConstants
{
    public static readonly string DOCUMENT_FOLDER = "Documents";
    /// <summary>
    /// Numbered document folder name, zero-padded to four digits; for example, 3 becomes
    /// "Documents0003".
    /// </summary>
    public static readonly string DOCUMENT_FOLDER_FORMAT = "Documents{0:D4}";
    public static readonly string INDEX_FILENAME = "store.xml";
    public static readonly string USAGE_FILENAME = "Volume_Disk_Usage.cfg";
    public static readonly string HTML_SOURCE_FOLDER = "Archiver Search HTML";
}
