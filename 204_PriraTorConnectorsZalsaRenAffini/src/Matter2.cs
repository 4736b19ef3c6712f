/*
 * Reads the same <Matter> element names as Matter, but its property names follow the XML spelling
 * (MatterID, Client, Clientcode) and it implements no interface. Both types declare "Matter" as
 * their root and type name, so a <Matter> element deserialized into either one yields the same
 * values under different property names.
 */
using System;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Matter")]
    [System.Xml.Serialization.XmlTypeAttribute("Matter")]
    public class Matter2
    {
        [System.Xml.Serialization.XmlElementAttribute("MatterID")]
        public string MatterID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Client")]
        public string Client { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Author")]
        public string Author { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Description")]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Partner")]
        public string Partner { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Type")]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Completed")]
        public string Completed { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AlphaID")]
        public string AlphaID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Controller")]
        public string Controller { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Entity")]
        public string Entity { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Branch")]
        public string Branch { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Department")]
        public string Department { get; set; }

        /// <summary>
        /// Note the lowercase "c": an element written as &lt;ClientCode&gt; is not matched, and
        /// this property stays null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Clientcode")]
        public string Clientcode { get; set; }

        /// <summary>
        /// Parsed as an integer. An absent element gives 0, and non-numeric text throws while
        /// deserializing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NMatter")]
        public int NMatter { get; set; }
    }
}
