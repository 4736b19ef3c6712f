/*
 * Maps a file extension to a PriraTorFileType by normalising the text and then matching it against
 * fixed groups of extensions. Several extensions can share one type. Anything unmatched, including
 * null, returns Unsupported.
 */
namespace PriraTor.Configuration.Models
{
    public class ImageTypeConverter
    {
        /// <summary>
        /// Accepts the extension with or without leading dots and in any letter case, so ".TIFF",
        /// "tiff" and "..Tiff" all return Tiff, because TrimStart strips every leading dot.
        /// </summary>
        public static PriraTorFileType FromExtension(string extension)
        {
            // A null extension makes the whole expression null, which matches no case and falls
            // through to default. ToLower uses the current culture.
            switch (extension?.TrimStart('.').ToLower())
            {
                case "tif":
                case "tiff":
                    return PriraTorFileType.Tiff;
                case "jpg":
                case "jpeg":
                    return PriraTorFileType.Jpeg;
                case "pdf":
                    return PriraTorFileType.Pdf;
                case "bmp":
                    return PriraTorFileType.Bitmap;
                case "gif":
                    return PriraTorFileType.Gif;
                case "png":
                    return PriraTorFileType.Png;
                case "jp2":
                    return PriraTorFileType.Jpeg2000;
                // Word-processing extensions, including RTF and OpenDocument text and template
                // formats, all share the MicrosoftWord type.
                case "doc":
                case "docx":
                case "docm":
                case "dot":
                case "dotx":
                case "dotm":
                case "rtf":
                case "odt":
                case "ott":
                    return PriraTorFileType.MicrosoftWord;
                // OpenDocument spreadsheet and template extensions map to the same type as the
                // Excel ones.
                case "xls":
                case "xlsx":
                case "xlsm":
                case "ods":
                case "ots":
                    return PriraTorFileType.MicrosoftExcel;
                case "ppt":
                case "pptx":
                case "pptm":
                case "odp":
                case "otp":
                    return PriraTorFileType.MicrosoftPowerpoint;
                case "eml":
                case "msg":
                    return PriraTorFileType.Email;
                case "htm":
                case "html":
                case "mht":
                    return PriraTorFileType.MicrosoftWord;
                case "dwf":
                case "dwg":
                case "dxf":
                    return PriraTorFileType.CadDrawing;
                case "zip":
                    return PriraTorFileType.ZipArchive;
                // An empty string, or one made only of dots, trims to "" and also ends up here.
                default:
                    return PriraTorFileType.Unsupported;
            }
        }
    }
}
