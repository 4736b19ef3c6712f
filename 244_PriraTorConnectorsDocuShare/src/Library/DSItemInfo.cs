/*
 * Describes one server item: title, handle as text and as a number, parent handle, type, MIME
 * type, and the collection and lock flags.
 */
namespace PriraTor.Connectors.DocuShare.Library
{
    public class DSItemInfo
    {
        public string Title { get; set; }

        public string Handle { get; set; }

        public int HandleNum { get; set; }

        public string ParentHandle { get; set; }

        public string Type { get; set; }

        public string MimeType { get; set; }

        public bool IsCollection { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// Builds "Title separator handle". For example, title Report, the default separator and
        /// HandleNum 42 give "Report -cf 42". A null separator yields two spaces, and short_format
        /// false uses Handle instead.
        /// </summary>
        internal string GetHandleString(string separator_text = "-cf", bool short_format = true)
        {
            separator_text = (separator_text ?? "").Trim();

            if (short_format)
            {
                return $"{Title} {separator_text} {HandleNum}";
            }

            return $"{Title} {separator_text} {Handle}";
        }
    }
}
