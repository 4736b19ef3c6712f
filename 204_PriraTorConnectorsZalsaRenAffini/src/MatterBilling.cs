/*
 * Maps a matter's billing settings, from bill plan and template to tax status and sundry and
 * discount options, onto plain text properties read from elements of the same name.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterBilling
    {

        [System.Xml.Serialization.XmlElementAttribute("BillPlan")]
        public string BillPlan { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BillingTrigger")]
        public string BillingTrigger { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BillingTemplate")]
        public string BillingTemplate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("TaxStatus")]
        public string TaxStatus { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DefaultScale")]
        public string DefaultScale { get; set; }

        /// <summary>
        /// Flag-like values such as this one, ApplySundry, ApplyDiscount and MatterhasMultiParty
        /// are kept as text, so any conversion to true or false is left to the caller.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NonBillableWIP")]
        public string NonBillableWIP { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ApplySundry")]
        public string ApplySundry { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ApplyDiscount")]
        public string ApplyDiscount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("MatterhasMultiParty")]
        public string MatterhasMultiParty { get; set; }
    }
}
