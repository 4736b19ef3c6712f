/*
 * Access rights from no_access through change_security plus an unknown marker; the upper-case
 * members reuse earlier values, so ALL equals FullAccess and NONE equals NoAccess.
 */
namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum SecurityAccess
    {
        
        [EnumMember(Value = @"no_access")]
        NoAccess = 0,
        
        [EnumMember(Value = @"read")]
        Read = 1,
        
        [EnumMember(Value = @"read_write")]
        ReadWrite = 2,
        
        [EnumMember(Value = @"full_access")]
        FullAccess = 3,
        
        [EnumMember(Value = @"change_security")]
        ChangeSecurity = 4,
        
        [EnumMember(Value = @"unknown")]
        Unknown = 5,
        // The names the iManage Work web-app connector (264) uses.
        ALL = FullAccess,
        NONE = NoAccess,
        READ = Read,
        READ_WRITE = ReadWrite,
    }
}
