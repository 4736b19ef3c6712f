/*
 * XML-serializable enum of column presets; @default escapes the C# keyword to allow a member named
 * default.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models {
    using System;
    using System.Xml.Serialization;
    
    
    [Serializable()]
    [XmlRoot("column_preset", Namespace="", IsNullable=false)]
    public enum ColumnPreset {
        @default,
        
        email,
        
        custom,
    }
}
