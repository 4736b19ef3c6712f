/*
 * Builds and parses a reference that joins an object name and an integer ID with a fixed
 * delimiter; Create("Invoice", 7) gives "Invoice -obj$ID 7", and Split returns "Invoice" and 7.
 */
using System;

namespace PriraTor.Connectors.Therefore.Common
{
    internal static class ObjectReferenceUtil
    {
        private const string OBJECT_ID_DELIMITER = "-obj$ID";

        internal static string Create(string object_name, int object_id)
        {
            return $"{object_name} {OBJECT_ID_DELIMITER} {object_id}";
        }

        internal static bool IsReference(string input_text)
        {
            // A null input gives false rather than throwing.
            return input_text?.IndexOf(OBJECT_ID_DELIMITER, StringComparison.CurrentCultureIgnoreCase) > -1;
        }

        internal static void Split(string object_reference, out string object_name, out int object_id)
        {
            string[] split_text = object_reference.Split(new string[] { OBJECT_ID_DELIMITER }, StringSplitOptions.None);

            // The name is only the text before the first delimiter; without a delimiter, reading
            // the ID throws IndexOutOfRangeException.
            object_name = split_text[0].Trim();
            object_id = int.Parse(split_text[1].Trim());
        }
    }
}
