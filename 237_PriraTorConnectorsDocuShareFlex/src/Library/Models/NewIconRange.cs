/*
 * XML-serializable enum, root element new_icon_range, naming time units from minutes to months.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models {
    using System;
    using System.Xml.Serialization;
    
    
    [Serializable()]
    [XmlRoot("new_icon_range", Namespace="", IsNullable=false)]
    public enum NewIconRange {
        minutes,
        
        hours,
        
        days,
        
        weeks,
        
        months,
    }
}
