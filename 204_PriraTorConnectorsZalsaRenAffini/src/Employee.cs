/*
 * Maps an Employee XML element to many text properties covering identity, roles, filters and
 * defaults. Every property is a string, so numbers, dates and flags pass through unparsed, and an
 * absent element leaves its property null. Callers interpret the values.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Employee")]
    [System.Xml.Serialization.XmlTypeAttribute("Employee")]
    public class Employee
    {
        /// <summary>
        /// The first four properties use the named ElementName form and the rest use the positional
        /// form; both forms bind the same way.
        /// </summary>
        [XmlElement(ElementName = "Code")]
        public string Code { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "NetworkId")]
        public string NetworkId { get; set; }

        [XmlElement(ElementName = "Phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Birthdate is text, so any date format in the XML is kept without conversion.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Birthdate")]
        public string Birthdate { get; set; }

        [System.Xml.Serialization.XmlElement("Experience")]
        public string Experience { get; set; }

        [System.Xml.Serialization.XmlElement("Calendar")]
        public string Calendar { get; set; }

        /// <summary>
        /// Several element names have unusual casing, such as Securitylevel and Creditcontroller,
        /// and they must match the XML exactly.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Securitylevel")]
        public string Securitylevel { get; set; }

        [System.Xml.Serialization.XmlElement("Active")]
        public string Active { get; set; }

        /// <summary>
        /// Role flags such as IsPartner and IsAuthor are strings, so a value is never turned into a
        /// bool.
        /// </summary>
        [System.Xml.Serialization.XmlElement("IsPartner")]
        public string IsPartner { get; set; }

        [System.Xml.Serialization.XmlElement("IsAuthor")]
        public string IsAuthor { get; set; }

        [System.Xml.Serialization.XmlElement("IsController")]
        public string IsController { get; set; }

        [System.Xml.Serialization.XmlElement("Creditcontroller")]
        public string Creditcontroller { get; set; }

        [System.Xml.Serialization.XmlElement("IsEquityPartner")]
        public string IsEquityPartner { get; set; }

        [System.Xml.Serialization.XmlElement("LimittoPrint")]
        public string LimittoPrint { get; set; }

        /// <summary>
        /// Names such as MFiltertoEDep bind only to that exact spelling. Changing the attribute
        /// changes which XML element is read.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MFiltertoEDep")]
        public string MFiltertoEDep { get; set; }

        [System.Xml.Serialization.XmlElement("MFiltertoEBran")]
        public string MFiltertoEBran { get; set; }

        [System.Xml.Serialization.XmlElement("StdandDboardFilter")]
        public string StdandDboardFilter { get; set; }

        /// <summary>
        /// Read as text, so no numeric parsing or range check happens here.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Ropenlistlength")]
        public string Ropenlistlength { get; set; }

        [System.Xml.Serialization.XmlElement("Reftime")]
        public string Reftime { get; set; }

        [System.Xml.Serialization.XmlElement("DefNotify")]
        public string DefNotify { get; set; }

        [System.Xml.Serialization.XmlElement("DefEmpDepFee")]
        public string DefEmpDepFee { get; set; }

        [System.Xml.Serialization.XmlElement("DefEmpBranFee")]
        public string DefEmpBranFee { get; set; }

        /// <summary>
        /// The mailbox value is kept as raw text.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ExMailbox")]
        public string ExMailbox { get; set; }

        [System.Xml.Serialization.XmlElement("Emptype")]
        public string Emptype { get; set; }

        [System.Xml.Serialization.XmlElement("Department")]
        public string Department { get; set; }

        [System.Xml.Serialization.XmlElement("Branch")]
        public string Branch { get; set; }

        [System.Xml.Serialization.XmlElement("Entity")]
        public string Entity { get; set; }

        /// <summary>
        /// MinUnits, Gracedays and RemPastdays are text as well, so callers must parse them before
        /// doing arithmetic.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MinUnits")]
        public string MinUnits { get; set; }

        [System.Xml.Serialization.XmlElement("Gracedays")]
        public string Gracedays { get; set; }

        [System.Xml.Serialization.XmlElement("RemPastdays")]
        public string RemPastdays { get; set; }
    }
}
