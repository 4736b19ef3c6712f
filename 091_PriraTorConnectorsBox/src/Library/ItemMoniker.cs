/*
 * Turns a named item into one string and back: the name, the delimiter, then the URI-escaped id.
 */
using System;

namespace PriraTor.Connectors.Box.Library
{
    public class ItemMoniker
    {
        public const string DELIMITER = "||";

        public const int DELIMITER_SIZE = 2;

        public string Name { get; set; } = null!;

        public string Id { get; set; } = null!;

        public string Serialise()
        {
            var name = Name;
            var id = Uri.EscapeDataString(Id);

            // For example, Name "Report" and Id "a b" give "Report || a%20b". Escaping turns any
            // "|" in the id into %7C, so the last delimiter always separates name from id. An
            // empty name leaves only the escaped id.
            return string.IsNullOrEmpty(name) ? id : $"{name} {DELIMITER} {id}";
        }

        /// <summary>
        /// Null or empty input gives null instead of an empty moniker.
        /// </summary>
        public static ItemMoniker? DeserialiseOrNull(string moniker_string) => string.IsNullOrEmpty(moniker_string) is true ? null : Deserialise(moniker_string);

        public static ItemMoniker Deserialise(string moniker_string)
        {
            string name;
            string id;
            // LastIndexOf lets a name that itself contains "||" still round-trip, because the id
            // never holds one.
            var delimiter = moniker_string.LastIndexOf(DELIMITER);

            if (delimiter > -1)
            {
                name = moniker_string[0..delimiter].TrimEnd();
                // Trimming removes the spaces that Serialise puts around the delimiter before the
                // id is unescaped.
                id = Uri.UnescapeDataString(moniker_string[(delimiter + DELIMITER_SIZE)..].TrimStart());
            }
            else
            {
                name = string.Empty;
                // Without a delimiter, the whole string becomes the id unchanged and the name is
                // empty.
                id = moniker_string;
            }

            return new ItemMoniker { Name = name, Id = id };
        }
    }
}
