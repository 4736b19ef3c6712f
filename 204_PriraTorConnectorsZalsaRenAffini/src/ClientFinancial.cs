/*
 * Financial settings of a detailed client, mostly text, plus a wrapped list of per-entity limits.
 * The list reads a FinancialTypeList element, and each FinancialType child becomes one
 * ClientFinancialType.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientFinancial")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientFinancial")]
    public class ClientFinancial
    {
        [System.Xml.Serialization.XmlElement("FeeRateCode")]
        public string FeeRateCode { get; set; }

        [System.Xml.Serialization.XmlElement("Overridden")]
        public string Overridden { get; set; }

        [System.Xml.Serialization.XmlElement("WithholdingTax")]
        public string WithholdingTax { get; set; }

        [System.Xml.Serialization.XmlElement("EntityNewMatterAndPackets")]
        public string EntityNewMatterAndPackets { get; set; }

        [System.Xml.Serialization.XmlElement("BranchNewMatterAndPackets")]
        public string BranchNewMatterAndPackets { get; set; }

        [System.Xml.Serialization.XmlElement("TrustStmtNewMatters")]
        public string TrustStmtNewMatters { get; set; }

        [System.Xml.Serialization.XmlElement("DefaultCommissionPlan")]
        public string DefaultCommissionPlan { get; set; }

        /// <summary>
        /// XmlArray names the wrapper element and XmlArrayItem names each child. Because IsNullable
        /// is false, null entries are skipped on write rather than emitted as nil elements.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("FinancialType", IsNullable = false)]
        [System.Xml.Serialization.XmlArray("FinancialTypeList")]
        public ClientFinancialType[] FinancialTypeList { get; set; }
    }

    [System.Xml.Serialization.XmlRootAttribute("FinancialType")]
    [System.Xml.Serialization.XmlTypeAttribute("FinancialType")]
    public class ClientFinancialType
    {
        [System.Xml.Serialization.XmlElement("Entity")]
        public string Entity { get; set; }

        /// <summary>
        /// The limits are int. An absent element reads as 0 and text 5000 reads as 5000, while 12.5
        /// or 5,000 make deserialization throw.
        /// </summary>
        [System.Xml.Serialization.XmlElement("UnbilledFeeLimit")]
        public int UnbilledFeeLimit { get; set; }

        [System.Xml.Serialization.XmlElement("DisbursementsLimit")]
        public int DisbursementsLimit { get; set; }

        /// <summary>
        /// Like the other limits, this element is always written on serialization, even when it is
        /// 0.
        /// </summary>
        [System.Xml.Serialization.XmlElement("TotalExposureLimit")]
        public int TotalExposureLimit { get; set; }
    }
}
