/*
 * Models a keyword as a name and numeric id, and a keyword value that identifies a keyword by id
 * or name alongside an AutoCreate flag.
 */
namespace PriraTor.Connectors.Therefore.Library.Models
{
    public class Keyword
    {
        public Keyword(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }
        public int Id { get; set; }

        public override string ToString()
        {
            // Example: name Invoice with id 12 prints as "Invoice [12]".
            return $"{Name} [{Id}]";
        }
    }

    internal class KeywordValue
    {
        public KeywordValue(int id, string name, bool auto_create)
        {
            Id = id;
            Name = name;
            AutoCreate = auto_create;
        }

        /// <summary>
        /// The form the upload field readers call: an id, or a name (with create_if_missing, made when missing).
        /// </summary>
        public KeywordValue(int keyword_id, string keyword_value = null, bool? create_if_missing = null)
            : this(keyword_id, keyword_value, create_if_missing ?? false)
        {
        }

        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// False whenever the optional-argument constructor receives a null create_if_missing.
        /// </summary>
        public bool AutoCreate { get; set; }
    }
}
