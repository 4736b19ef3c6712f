using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalneTix.Pathway.Schema
{
    /// <summary>
    /// Field map for one module; ID selects which metadata query is used, e.g. "ACR" selects the
    /// XML query.
    /// </summary>
    [Serializable]
    [XmlRoot("Module")]
    public class Module
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// ID used in code to know if the logic for this module matches the logic here, for example `XmlDocumentMetaDataFieldQuery`
        /// </summary>
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlAttribute("EntityName")]
        public string EntityName { get; set; }
                
        /// <summary>
        /// Serialized as a child element, not an attribute like the other members.
        /// </summary>
        [XmlElement("LinkDescription")]
        public string LinkDescription { get; set; }

        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<Field> Fields { get; set; }
    }
}
