namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Default access level for new and existing users. Options are as follows: [view, private, public].
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v12.0.0.0))")]
    public enum AccessRule
    {
        
        [EnumMember(Value = @"public")]
        Public = 0,
        
        [EnumMember(Value = @"view")]
        View = 1,
        
        [EnumMember(Value = @"private")]
        Private = 2,
    }
}
