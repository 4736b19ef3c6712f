/*
 * Class default security levels; EnumMember gives each one an upper-case wire string, unlike the
 * lower-case DefaultSecurity.
 */
namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum ClassDefaultSecurity
    {
        
        [EnumMember(Value = @"PUBLIC")]
        PUBLIC = 0,
        
        [EnumMember(Value = @"PRIVATE")]
        PRIVATE = 1,
        
        [EnumMember(Value = @"VIEW")]
        VIEW = 2,
    }
}
