/*
 * Maps a <PhoneBook> summary element through plain attribute mapping: ten text fields plus the
 * integer NName, each from an element of the same name. Matching is case-sensitive, so "Searchkey"
 * and "Postcode" must be spelled exactly that way, whereas PhoneBook's ReadXml lowercases names
 * and accepts any casing. PhoneBook maps "Name" to FullName, while this class keeps it as Name.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("PhoneBook")]
    [System.Xml.Serialization.XmlTypeAttribute("PhoneBook")]
    public class PhoneBook2
    {
        [System.Xml.Serialization.XmlElementAttribute("Searchkey")]
        public string Searchkey { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Title")]
        public string Title { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Suburb")]
        public string Suburb { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("WorkPhone")]
        public string WorkPhone { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("State")]
        public string State { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Postcode")]
        public string Postcode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Code")]
        public string Code { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Address")]
        public string Address { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Country")]
        public string Country { get; set; }

        /// <summary>
        /// A missing element leaves 0, and non-integer text throws.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NName")]
        public int NName { get; set; }
    }
}
