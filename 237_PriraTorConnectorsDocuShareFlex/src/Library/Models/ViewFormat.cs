/*
 * XML-serializable enum, root element view_format, choosing a listing or thumbnail view.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models {
    using System;
    using System.Xml.Serialization;
    
    
    [Serializable()]
    [XmlRoot("view_format", Namespace="", IsNullable=false)]
    public enum ViewFormat {
        listing,
        
        thumbnail,
    }
}
