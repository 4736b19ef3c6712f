/*
 * Two database kinds, each mapped by EnumMember to a lower-case wire string.
 */
namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum DatabaseDataType
    {
        
        [EnumMember(Value = @"worksite")]
        Worksite = 0,
        
        [EnumMember(Value = @"linksite")]
        Linksite = 1,
    }
}
