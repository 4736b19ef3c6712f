/*
 * The folder levels and file location of a document profile: four text values, each bound by
 * element name.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class DocumentProfileOptions
    {
        /// <summary>
        /// The three folder levels are independent strings, and nothing here combines them into a
        /// path.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FolderLevel1")]
        public string FolderLevel1 { get; set; }

        [System.Xml.Serialization.XmlElement("FolderLevel2")]
        public string FolderLevel2 { get; set; }

        [System.Xml.Serialization.XmlElement("FolderLevel3")]
        public string FolderLevel3 { get; set; }

        [System.Xml.Serialization.XmlElement("FileLocation")]
        public string FileLocation { get; set; }
    }
}
