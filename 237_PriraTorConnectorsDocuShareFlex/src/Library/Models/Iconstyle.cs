/*
 * XML-serializable enum, root element iconstyle, choosing small or large icon style.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models {
    using System;
    using System.Xml.Serialization;
    
    
    [Serializable()]
    [XmlRoot("iconstyle", Namespace="", IsNullable=false)]
    public enum Iconstyle {
        icon_small,
        
        icon_large,
    }
}
