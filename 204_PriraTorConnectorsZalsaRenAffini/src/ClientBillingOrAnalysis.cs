/*
 * Billing and analysis settings of a detailed client. All values are kept as text, so defaults,
 * flags and codes pass through exactly as the XML spells them.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientBillingOrAnalysis")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientBillingOrAnalysis")]
    public class ClientBillingOrAnalysis
    {
        /// <summary>
        /// The element name uses a lower-case "on" in DefaultTaxStatusonBill, and matching is case
        /// sensitive.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DefaultTaxStatusonBill")]
        public string DefaultTaxStatusonBill { get; set; }

        [System.Xml.Serialization.XmlElement("BillTemplate")]
        public string BillTemplate { get; set; }

        [System.Xml.Serialization.XmlElement("DefaultScale")]
        public string DefaultScale { get; set; }

        /// <summary>
        /// The Apply flags are strings, not booleans, so whatever text they hold is kept unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ApplySundry")]
        public string ApplySundry { get; set; }

        [System.Xml.Serialization.XmlElement("ApplyDiscount")]
        public string ApplyDiscount { get; set; }

        [System.Xml.Serialization.XmlElement("ReferredBy")]
        public string ReferredBy { get; set; }

        [System.Xml.Serialization.XmlElement("BusinessSource")]
        public string BusinessSource { get; set; }

        [System.Xml.Serialization.XmlElement("IndustryClassification")]
        public string IndustryClassification { get; set; }

        [System.Xml.Serialization.XmlElement("DefaultSourceCountry")]
        public string DefaultSourceCountry { get; set; }

        /// <summary>
        /// Kept as text; callers must interpret the option value themselves.
        /// </summary>
        [System.Xml.Serialization.XmlElement("UnitOrMinuteOption")]
        public string UnitOrMinuteOption { get; set; }
    }
}
