/*
 * Checks case-insensitively whether an id begins with a letter prefix; each pattern is anchored
 * only at the start, so the rest of the id is never checked.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common
{
    internal static class ObjectiveFunctions
    {
        public static bool StartsWithDocumentIdPrefix(string document_id)
        {
            // Any id that starts with a letter matches, including ids starting with q, f or eobj.
            return Regex.IsMatch(document_id, "^[A-Z]{1,2}", RegexOptions.IgnoreCase);
        }

        public static bool StartsWithFileIdPrefix(string file_id)
        {
            // At least one letter must follow "q": "QA1" passes and "q1" fails.
            return Regex.IsMatch(file_id, "^q[A-Z]{1,2}", RegexOptions.IgnoreCase);
        }

        public static bool StartsWithFolderIdPrefix(string folder_id)
        {
            return Regex.IsMatch(folder_id, "^f[A-Z]{1,2}", RegexOptions.IgnoreCase);
        }

        public static bool StartsWithElectronicObjectIdPrefix(string electronic_object)
        {
            // "eobjX" passes, but "eobj" on its own fails.
            return Regex.IsMatch(electronic_object, "^eobj[A-Z]{1,2}", RegexOptions.IgnoreCase);
        }
    }
}
