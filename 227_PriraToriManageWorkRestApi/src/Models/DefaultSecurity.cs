/*
 * Default security settings with an inherit option; Viewable has the same numeric value as View,
 * so the two compare equal.
 */
namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum DefaultSecurity
    {
        
        [EnumMember(Value = @"inherit")]
        Inherit = 0,
        
        [EnumMember(Value = @"public")]
        Public = 1,
        
        [EnumMember(Value = @"view")]
        View = 2,
        
        [EnumMember(Value = @"private")]
        Private = 3,
        // The iManage Work web-app connector (264) names View so.
        Viewable = View,
    }
}
