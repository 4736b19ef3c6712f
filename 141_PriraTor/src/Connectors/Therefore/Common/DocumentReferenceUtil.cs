/*
 * Builds and parses a reference in the form "document ## stream"; Create(12, 3) gives "12 ## 3",
 * and Split turns it back into (12, 3).
 */
using System;

namespace PriraTor.Connectors.Therefore.Common
{
    internal static class DocumentReferenceUtil
    {
        private const string DOCUMENT_ID_DELIMITER = "##";

        internal static string Create(int document_id, int stream_id)
        {
            return $"{document_id} {DOCUMENT_ID_DELIMITER} {stream_id}";
        }

        internal static bool IsReference(string input_text)
        {
            // A null input gives false, because the null-propagated result compared with -1 is
            // false.
            return input_text?.IndexOf(DOCUMENT_ID_DELIMITER, StringComparison.CurrentCultureIgnoreCase) > -1;
        }

        internal static (int document_id, int stream_id) Split(string object_reference)
        {
            // Spaces around the parts are trimmed; text without the delimiter throws
            // IndexOutOfRangeException, and a non-numeric part throws FormatException.
            string[] split_text = object_reference.Split(new string[] { DOCUMENT_ID_DELIMITER }, StringSplitOptions.None);

            int document_id = int.Parse(split_text[0].Trim());
            int stream_id = int.Parse(split_text[1].Trim());

            return (document_id, stream_id);
        }
    }
}
