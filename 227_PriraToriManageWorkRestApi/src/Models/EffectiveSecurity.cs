/*
 * Effective access levels numbered upward from no access to full access, each mapped to a
 * snake-case wire string.
 */
namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum EffectiveSecurity
    {
        
        [EnumMember(Value = @"no_access")]
        NoAccess = 0,
        
        [EnumMember(Value = @"read")]
        Read = 1,
        
        [EnumMember(Value = @"read_write")]
        ReadWrite = 2,
        
        [EnumMember(Value = @"full_access")]
        FullAccess = 3,
    }
}
