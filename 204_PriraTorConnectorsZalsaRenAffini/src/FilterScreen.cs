/*
 * Maps a filter screen XML payload onto two wrapped lists: the fields on the screen and the
 * section-to-column entries. XmlSerializer reads each list from a container element that holds
 * repeated item elements. Every value stays as the raw element text.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class FilterScreen
    {
        [System.Xml.Serialization.XmlArrayAttribute("FilterScreenFields")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FilterScreenField", IsNullable=false)]
        public FilterScreenField[] FilterScreenFields { get; set; }

        /// <summary>
        /// The property name differs from its XML: items come from a &lt;FilterSectionFields&gt;
        /// wrapper, each as a &lt;FilterSectionField&gt; element, and with IsNullable false a null
        /// entry is left out instead of being written as nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("FilterSectionFields")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FilterSectionField", IsNullable = false)]
        public FilterSectionField[] FilterSection { get; set; }
    }

    public class FilterScreenField
    {
        [System.Xml.Serialization.XmlElementAttribute("NField")]
        public string NField { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Caption")]
        public string Caption { get; set; }

        /// <summary>
        /// Kept as text, so a non-numeric length deserializes without error and any numeric parsing
        /// is up to the caller.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MaxLength")]
        public string MaxLength { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FilterSection")]
        public string FilterSection { get; set; }
    }

    public class FilterSectionField
    {
        [System.Xml.Serialization.XmlElementAttribute("SectionName")]
        public string SectionName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Column")]
        public string Column { get; set; }
    }
}
