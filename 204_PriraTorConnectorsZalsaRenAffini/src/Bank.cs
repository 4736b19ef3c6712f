/*
 * Maps a Bank XML element to six text fields of account and bank details. Every value stays a
 * string, so nothing is formatted or validated during serialization.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [XmlRoot("Bank")]
    [XmlType(nameof(Bank))]
    public class Bank
    {
        [XmlElement("AccountName")]
        public string AccountName { get; set; }

        [XmlElement("BankName")]
        public string BankName { get; set; }

        [XmlElement("BankAccountFormat")]
        public string BankAccountFormat { get; set; }

        /// <summary>
        /// The element name has a Detail prefix here, whereas the client-level bank model reads
        /// BSBNumber.
        /// </summary>
        [XmlElement("DetailBSBNumber")]
        public string DetailBSBNumber { get; set; }

        [XmlElement("DetailAccountName")]
        public string DetailAccountName { get; set; }

        [XmlElement("DetailAccountNumber")]
        public string DetailAccountNumber { get; set; }
    }
}
