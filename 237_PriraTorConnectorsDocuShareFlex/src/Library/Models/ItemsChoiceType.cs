/*
 * Serializable enum of choice names; @default escapes the C# keyword so a member can be named
 * default.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models {
    using System;
    
    
    [Serializable()]
    public enum ItemsChoiceType {
        applicationData,
        
        auditReportable,
        
        capabilities,
        
        @default,
        
        help,
        
        label,
        
        readRestrictions,
        
        type,
        
        writeRestrictions,
    }
}
