/*
 * One bank entry of a detailed client: six text fields, each bound by element name.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    /// <summary>
    /// There is no XmlRoot here, because the element name comes from the Bank property that holds
    /// this type.
    /// </summary>
    public class ClientBank
    {
        [System.Xml.Serialization.XmlElement("AccountName")]
        public string AccountName { get; set; }

        [System.Xml.Serialization.XmlElement("BankName")]
        public string BankName { get; set; }

        [System.Xml.Serialization.XmlElement("BankAccountFormat")]
        public string BankAccountFormat { get; set; }

        /// <summary>
        /// Reads BSBNumber and, further down, AccountNumber, whereas the standalone Bank model
        /// expects DetailBSBNumber and DetailAccountNumber.
        /// </summary>
        [System.Xml.Serialization.XmlElement("BSBNumber")]
        public string BSBNumber { get; set; }

        [System.Xml.Serialization.XmlElement("DetailAccountName")]
        public string DetailAccountName { get; set; }

        [System.Xml.Serialization.XmlElement("AccountNumber")]
        public string AccountNumber { get; set; }
    }
}
