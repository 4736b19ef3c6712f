/*
 * Maps a matter's financial settings onto text properties read from elements of the same name:
 * expected value, fee rate and template, budget limits, trust options and time units.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterFinancial
    {

        [System.Xml.Serialization.XmlElementAttribute("ExpectedValue")]
        public string ExpectedValue { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FeeRateCode")]
        public string FeeRateCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FeeTemplateGroup")]
        public string FeeTemplateGroup { get; set; }

        /// <summary>
        /// The three budget figures are stored as raw text, so "1500.00" stays a string and no sum
        /// or limit check is made against MatterBudgetOverallLimit.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MatterBudgetFees")]
        public string MatterBudgetFees { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("MatterBudgetDisbursements")]
        public string MatterBudgetDisbursements { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("MatterBudgetOverallLimit")]
        public string MatterBudgetOverallLimit { get; set; }

        /// <summary>
        /// Filled only when the element name matches the attribute exactly, letter for letter and
        /// case for case.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TrusBank")]
        public string TrusBank { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("UnitOrMinuteOptions")]
        public string UnitOrMinuteOptions { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Authority")]
        public string Authority { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("InternalTrust")]
        public string InternalTrust { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SendTrustStatement")]
        public string SendTrustStatement { get; set; }
    }
}
