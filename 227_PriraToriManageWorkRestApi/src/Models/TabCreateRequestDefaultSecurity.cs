namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Possible values for the default.security tag.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v12.0.0.0))")]
    public enum TabCreateRequestDefaultSecurity
    {
        
        [EnumMember(Value = @"inherit")]
        Inherit = 0,
        
        [EnumMember(Value = @"public")]
        Public = 1,
        
        [EnumMember(Value = @"view")]
        View = 2,
        
        [EnumMember(Value = @"private")]
        Private = 3,
    }
}
