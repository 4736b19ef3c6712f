/*
 * Describes a matter's collection settings as two repeatable groups, collection plans and payment
 * plans. Each array is bound with XmlElement rather than XmlArray, so its items appear as repeated
 * sibling elements with no wrapper around them. Every value inside a plan is raw text.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterCollection
    {

        /// <summary>
        /// The XML name differs from the property: each &lt;MatterCollectionCollectionPlans&gt;
        /// element becomes one entry here, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MatterCollectionCollectionPlans")]
        public MatterCollectionCollectionPlans[] CollectionPlans { get; set; }

        /// <summary>
        /// Each &lt;MatterCollectionPaymentPlans&gt; element becomes one entry, and document order
        /// is kept.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MatterCollectionPaymentPlans")]
        public MatterCollectionPaymentPlans[] PaymentPlans { get; set; }
    }

    public class MatterCollectionCollectionPlans
    {

        [System.Xml.Serialization.XmlElementAttribute("CollectionPlan")]
        public string CollectionPlan { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ExcludeNewBillsDebtors")]
        public string ExcludeNewBillsDebtors { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ExcludeNewBillsAccount")]
        public string ExcludeNewBillsAccount { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("TrustFunds")]
        public string TrustFunds { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SendFollowUpLetters")]
        public string SendFollowUpLetters { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AttachPreAgreedPayment")]
        public string AttachPreAgreedPayment { get; set; }
    }

    public class MatterCollectionPaymentPlans
    {

        [System.Xml.Serialization.XmlElementAttribute("PaymentPlanTemplate")]
        public string PaymentPlanTemplate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Frequency")]
        public string Frequency { get; set; }

        /// <summary>
        /// Count and percentage arrive as text. For example, "12" and "8.33" are stored unchanged,
        /// and nothing here checks one against the other.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NumberofInstalments")]
        public string NumberofInstalments { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("InstalmentPercentage")]
        public string InstalmentPercentage { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PaymentPlansList")]
        public string PaymentPlansList { get; set; }
    }
}
