using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	/// <summary>
	/// Builds a query document: a query root with optional select, from, where, count, offset, size
	/// and scope children and a name attribute. Reference-typed children left null are omitted when
	/// serialized, so only the parts the caller sets appear.
	/// </summary>
	[XmlRoot("query", Namespace = "", IsNullable = false)]
	public class SearchQuery
	{
        [XmlElement("select")]
        public Select Select { get; set; }

        [XmlElement("from")]
        public From From { get; set; }

        [XmlElement("where")]
        public Where Where { get; set; }

        [XmlElement("count")]
        public Count Count { get; set; }

        /// <summary>
        /// Offset and size are strings typed nonNegativeInteger, so callers format the numbers
        /// themselves, e.g. "0" and "50".
        /// </summary>
        [XmlElement("offset", DataType = "nonNegativeInteger")]
        public string Offset { get; set; }

        [XmlElement("size", DataType = "nonNegativeInteger")]
        public string Size { get; set; }

        [XmlElement("scope")]
        public Scope Scope { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Has no members, so only presence matters: an instance writes an empty count element, null
    /// writes none.
    /// </summary>
    [XmlRoot("count", Namespace = "", IsNullable = false)]
    public class Count
    {
    }

    [XmlRoot("from", Namespace = "", IsNullable = false)]
    public class From
    {
        [XmlElement("fieldName")]
        public string FieldName { get; set; }
    }

    [XmlRoot("scope", Namespace = "", IsNullable = false)]
    public class Scope
    {
        [XmlElement("fieldName")]
        public string FieldName { get; set; }

        [XmlElement("value")]
        public string Value { get; set; }

        /// <summary>
        /// allLevels has no Specified companion, so it is always written, as allLevels="false" when
        /// unset.
        /// </summary>
        [XmlAttribute("allLevels")]
        public bool AllLevels { get; set; }
    }

    [XmlRoot("select", Namespace = "", IsNullable = false)]
    public class Select
    {
        [XmlElement("applicationName")]
        public string ApplicationName { get; set; }

        [XmlElement("preferenceName")]
        public string PreferenceName { get; set; }

        [XmlElement("preferenceHandle")]
        public string PreferenceHandle { get; set; }

        [XmlElement("preferences")]
        public Preferences Preferences { get; set; }
    }

}
