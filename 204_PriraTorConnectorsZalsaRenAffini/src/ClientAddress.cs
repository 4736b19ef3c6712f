/*
 * Holds a client's addresses as text. The street, postal and registered blocks each have location,
 * state, post code, country and mail fields, followed by email and DX details. Every field is a
 * string bound to the element of the same name. An absent element leaves the field null, and
 * values pass through without parsing.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientAddress")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientAddress")]
    public class ClientAddress
    {
        /// <summary>
        /// Read as plain text; this model gives its value no meaning.
        /// </summary>
        [System.Xml.Serialization.XmlElement("AddressLayout")]
        public string AddressLayout { get; set; }

        [System.Xml.Serialization.XmlElement("StreetAddress")]
        public string StreetAddress { get; set; }

        [System.Xml.Serialization.XmlElement("StreetSuburb")]
        public string StreetSuburb { get; set; }

        [System.Xml.Serialization.XmlElement("StreetState")]
        public string StreetState { get; set; }

        /// <summary>
        /// Post codes stay strings, so leading zeros and letters survive a round trip.
        /// </summary>
        [System.Xml.Serialization.XmlElement("StreetPostCode")]
        public string StreetPostCode { get; set; }

        [System.Xml.Serialization.XmlElement("StreetCountry")]
        public string StreetCountry { get; set; }

        [System.Xml.Serialization.XmlElement("StreetMail")]
        public string StreetMail { get; set; }

        [System.Xml.Serialization.XmlElement("PostalAddress")]
        public string PostalAddress { get; set; }

        [System.Xml.Serialization.XmlElement("PostalSuburb")]
        public string PostalSuburb { get; set; }

        [System.Xml.Serialization.XmlElement("PostalState")]
        public string PostalState { get; set; }

        [System.Xml.Serialization.XmlElement("PostalPostCode")]
        public string PostalPostCode { get; set; }

        [System.Xml.Serialization.XmlElement("PostalCountry")]
        public string PostalCountry { get; set; }

        [System.Xml.Serialization.XmlElement("PostalMail")]
        public string PostalMail { get; set; }

        [System.Xml.Serialization.XmlElement("RegisteredAddress")]
        public string RegisteredAddress { get; set; }

        [System.Xml.Serialization.XmlElement("RegisteredSuburb")]
        public string RegisteredSuburb { get; set; }

        [System.Xml.Serialization.XmlElement("RegisteredState")]
        public string RegisteredState { get; set; }

        /// <summary>
        /// This block uses RegisteredPostalCode, while the street and postal blocks use PostCode.
        /// The element name must match exactly.
        /// </summary>
        [System.Xml.Serialization.XmlElement("RegisteredPostalCode")]
        public string RegisteredPostalCode { get; set; }

        [System.Xml.Serialization.XmlElement("RegisteredCountry")]
        public string RegisteredCountry { get; set; }

        [System.Xml.Serialization.XmlElement("RegisteredMail")]
        public string RegisteredMail { get; set; }

        /// <summary>
        /// This is the address-level email, separate from the Email element of the internet model.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Email")]
        public string Email { get; set; }

        [System.Xml.Serialization.XmlElement("EmailRemittance")]
        public string EmailRemittance { get; set; }

        /// <summary>
        /// The DX fields are plain text like the rest, bound to DX, DXLocation, DXState and DXMail.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DX")]
        public string DX { get; set; }

        [System.Xml.Serialization.XmlElement("DXLocation")]
        public string DXLocation { get; set; }

        [System.Xml.Serialization.XmlElement("DXState")]
        public string DXState { get; set; }

        [System.Xml.Serialization.XmlElement("DXMail")]
        public string DXMail { get; set; }
    }
}
