/*
 * Holds one field mapping read from XML attributes: a Pathway column, a TRIMField name and an
 * optional XPath for XML document metadata.
 */
using System;
using System.Xml.Serialization;

namespace CalneTix.Pathway.Schema
{
    [Serializable]
    [XmlRoot("Field")]
    public class Field
    {
        [XmlAttribute("PathwayColumn")]
        public string PathwayColumn { get; set; }

        [XmlAttribute("TRIMField")]
        public string TRIMField { get; set; }

        [XmlAttribute("DocMetaDataXPath")]
        public string DocMetaDataXPath { get; set; }
    }
}
