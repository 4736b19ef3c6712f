namespace PriraTor.Connectors.Google.Drive.Library
{
    /// <summary>
    /// A name and an id packed into one string, "name || id", so a display name can travel with the
    /// id it labels.
    /// </summary>
    public class ItemMoniker
    {
        /// <summary>
        /// The delimiter used to separate name and id in the serialized string
        /// </summary>
        public const string DELIMITER = "||";

        /// <summary>
        /// The length of the delimiter
        /// </summary>
        public const int DELIMITER_SIZE = 2;

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Id of the item
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Serialise the item moniker to a string using || and url escaping for the id
        /// </summary>
        /// <returns></returns>
        public string Serialise()
        {
            var name = Name;
            // The id is escaped so any "||" inside it is encoded and cannot be taken for the
            // delimiter.
            var id = Uri.EscapeDataString(Id);

            // With no name only the escaped id is written. Example: Name "Reports", Id "a b" gives
            // "Reports || a%20b".
            return string.IsNullOrEmpty(name) ? id : $"{name} {DELIMITER} {id}";
        }

        /// <summary>
        /// Deserialise the item moniker from a string using || and url unescaping for the id
        /// </summary>
        /// <param name="moniker_string"></param>
        /// <returns></returns>
        public static ItemMoniker DeserialiseOrNull(string moniker_string)
        {
            // Null or empty input gives null instead of a moniker with an empty id.
            return !string.IsNullOrEmpty(moniker_string) ? Deserialise(moniker_string) : null;
        }

        /// <summary>
        /// Deserialise the item moniker from a string using || and url unescaping for the id
        /// </summary>
        /// <param name="moniker_string"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public static ItemMoniker Deserialise(string moniker_string)
        {
            string name;
            string id;

            // The last delimiter is used because the name is not escaped and may contain "||"
            // itself.
            var delimiter_pos = moniker_string.LastIndexOf(DELIMITER);
            if (delimiter_pos > -1)
            {
                name = moniker_string.Substring(0, delimiter_pos).TrimEnd();
                // The id side is only trimmed at the start. Trailing spaces stay in the unescaped
                // id.
                id = Uri.UnescapeDataString(moniker_string.Substring(delimiter_pos + DELIMITER_SIZE).TrimStart());
            }
            else
            {
                name = "";
                // With no delimiter the whole string is the id and is not unescaped, unlike ids
                // read from the delimited form.
                id = moniker_string;
            }

            return new ItemMoniker()
            {
                Name = name,
                Id = id
            };
        }
    }
}
