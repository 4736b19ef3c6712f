/*
 * Collects a matter's miscellaneous settings: workflow, client role, completion dates, final bill
 * and several further markers. All values are kept as text from elements of the same name. The
 * date fields are not parsed, so a malformed date is accepted as it is.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterMiscellaneous
    {

        [System.Xml.Serialization.XmlElementAttribute("Workflow")]
        public string Workflow { get; set; }

        /// <summary>
        /// The lowercase first letter matches the XML element exactly, and XmlSerializer compares
        /// names case-sensitively.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("emPower")]
        public string emPower { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ClientRole")]
        public string ClientRole { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ExpectedCompletion")]
        public string ExpectedCompletion { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("DateOfCompletion")]
        public string DateOfCompletion { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FinalBill")]
        public string FinalBill { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Agency")]
        public string Agency { get; set; }

        /// <summary>
        /// Speculation, Event, Litigation, Gratis and the conflict-search setting are likewise raw
        /// text, and nothing here restricts them to particular values.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Speculation")]
        public string Speculation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Event")]
        public string Event { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Litigation")]
        public string Litigation { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Gratis")]
        public string Gratis { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SuppressDetailInConflictSearch")]
        public string SuppressDetailInConflictSearch { get; set; }
    }
}
