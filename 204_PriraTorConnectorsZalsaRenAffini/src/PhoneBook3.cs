/*
 * Maps a full phone book entry: a block of text identity fields plus nested groups for addresses,
 * e-mail, document details, miscellaneous settings and bank details. XmlSerializer fills each
 * nested group from its own child element, so an entry without, say, <Email> leaves Email null,
 * and callers must check before reading its members. Unlike PhoneBook and PhoneBook2, this class
 * keeps NName as text, so a non-numeric value loads without error. It shares the root and type
 * name "PhoneBook" with PhoneBook2, which reads a smaller set of elements from the same tag.
 */
using System;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("PhoneBook")]
    [System.Xml.Serialization.XmlTypeAttribute("PhoneBook")]
    public class PhoneBook3
    {
        /// <summary>
        /// Kept as text, so converting it to the integer form used by the other phone book types is
        /// left to the caller.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NName")]
        public string NName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Type")]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Searchname")]
        public string Searchname { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("CorrespondenceName")]
        public string CorrespondenceName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FullTradingName")]
        public string FullTradingName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("MainContact")]
        public string MainContact { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Salutation")]
        public string Salutation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Code")]
        public string Code { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DefaultRef")]
        public string DefaultRef { get; set; }

        /// <summary>
        /// ACN and ABN are stored exactly as received, including any spaces, with no format check.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ACN")]
        public string ACN { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ABN")]
        public string ABN { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("WorkPhone")]
        public string WorkPhone { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Facsimile")]
        public string Facsimile { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Mobile")]
        public string Mobile { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("HomePhone")]
        public string HomePhone { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Direct")]
        public string Direct { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Notes")]
        public string Notes { get; set; }

        /// <summary>
        /// PhoneBookAddress reads this nested element. The XmlRoot on that class applies only when
        /// it is serialized on its own, so the element name given here is the one that counts.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Address")]
        public PhoneBookAddress Address { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Email")]
        public PhoneBookEmail Email { get; set; }

        /// <summary>
        /// DocumentDetails and Bank are read through the mappings on their own types, and each
        /// stays null when its element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DocumentDetails")]
        public DocumentDetails DocumentDetails { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Miscellaneous")]
        public PhoneBookMiscellaneous Miscellaneous { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Bank")]
        public Bank Bank { get; set; }
    }

    /// <summary>
    /// Holds four address groups. The street, postal and registered groups each carry an address,
    /// suburb, state, post code, country and a Mail value, and the fourth group holds DX,
    /// DXLocation, DXState and DXMail. All values are text from elements of the same name, so any
    /// group can be partly filled.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Address")]
    [System.Xml.Serialization.XmlTypeAttribute("Address")]
    public class PhoneBookAddress
    {
        [System.Xml.Serialization.XmlElementAttribute("AddressLayout")]
        public string AddressLayout { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("StreetAddress")]
        public string StreetAddress { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("StreetSuburb")]
        public string StreetSuburb { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("StreetState")]
        public string StreetState { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("StreetPostCode")]
        public string StreetPostCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("StreetCountry")]
        public string StreetCountry { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("StreetMail")]
        public string StreetMail { get; set; }

        /// <summary>
        /// The postal fields are independent of the street ones, and nothing here copies one group
        /// into another when a group is missing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PostalAddress")]
        public string PostalAddress { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PostalSuburb")]
        public string PostalSuburb { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PostalState")]
        public string PostalState { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PostalPostCode")]
        public string PostalPostCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PostalCountry")]
        public string PostalCountry { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PostalMail")]
        public string PostalMail { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegisteredAddress")]
        public string RegisteredAddress { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegisteredSuburb")]
        public string RegisteredSuburb { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegisteredState")]
        public string RegisteredState { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegisteredPostCode")]
        public string RegisteredPostCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegisteredCountry")]
        public string RegisteredCountry { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegisteredMail")]
        public string RegisteredMail { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DX")]
        public string DX { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DXLocation")]
        public string DXLocation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DXState")]
        public string DXState { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DXMail")]
        public string DXMail { get; set; }
    }

    /// <summary>
    /// Holds up to three e-mail addresses, each paired with its DefaultEmailN value, plus an
    /// EmailRemittance value. All of them are text, and none is validated.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Email")]
    [System.Xml.Serialization.XmlTypeAttribute("Email")]
    public class PhoneBookEmail
    {
        [System.Xml.Serialization.XmlElementAttribute("Email1")]
        public string Email1 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DefaultEmail1")]
        public string DefaultEmail1 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Email2")]
        public string Email2 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DefaultEmail2")]
        public string DefaultEmail2 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Email3")]
        public string Email3 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DefaultEmail3")]
        public string DefaultEmail3 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmailRemittance")]
        public string EmailRemittance { get; set; }
    }


    /// <summary>
    /// Holds the website and the account-rendered statement setting as text read from elements of
    /// the same name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Miscellaneous")]
    [System.Xml.Serialization.XmlTypeAttribute("Miscellaneous")]
    public class PhoneBookMiscellaneous
    {
        [System.Xml.Serialization.XmlElementAttribute("Website")]
        public string Website { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AccountRenderedStatement")]
        public string AccountRenderedStatement { get; set; }
    }
}
