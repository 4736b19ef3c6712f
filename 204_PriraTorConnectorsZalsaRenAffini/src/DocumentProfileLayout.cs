/*
 * The layout of a document profile: repeated FilterScreen elements with no wrapper, and one
 * SaveDocuments object.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class DocumentProfileLayout
    {
        [System.Xml.Serialization.XmlElement("FilterScreen")]
        public FilterScreen[] FilterScreen { get; set; }

        [System.Xml.Serialization.XmlElement("SaveDocuments")]
        public SaveDocuments SaveDocuments { get; set; }
    }
}
