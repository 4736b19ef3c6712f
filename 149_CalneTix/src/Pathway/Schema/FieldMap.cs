using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalneTix.Pathway.Schema
{
    /// <summary>
    /// Root of the serialized mapping schema; both the older flat field list and the per-module
    /// lists can be present.
    /// </summary>
    [Serializable]
    [XmlRoot("FieldMap")]
    public class FieldMap
    {
        /// <summary>
        /// Obsolete. Replaced by a modular structure using <seealso cref="Modules"/>.
        /// </summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<Field> Fields { get; set; }

        /// <summary>
        /// Replaces the <seealso cref="Fields"/> to support field maps for multiple modules.
        /// </summary>
        [XmlArray("Modules")]
        [XmlArrayItem("Module")]
        public List<Module> Modules { get; set; }
    }
}
