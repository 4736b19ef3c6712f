/*
 * Carries an item's indexing state: three required flags plus an optional change time, status and
 * error text.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("NeedsIndexing")]
	public class NeedsIndexing
	{
        [XmlElement("indexingNeeded")]
        public bool IndexingNeeded { get; set; }

        [XmlElement("indexContent")]
        public bool IndexContent { get; set; }

        [XmlElement("omitContent")]
        public bool OmitContent { get; set; }

        /// <summary>
        /// IsNullable makes a null ChangeTime serialize as an empty element marked xsi:nil instead
        /// of being left out.
        /// </summary>
        [XmlElement("changeTime", IsNullable = true)]
        public DateTime? ChangeTime { get; set; }

        [XmlElement("indexStatus", IsNullable = true)]
        public string IndexStatus { get; set; }

        [XmlElement("indexingError", IsNullable = true)]
        public string IndexingError { get; set; }
    }
}
