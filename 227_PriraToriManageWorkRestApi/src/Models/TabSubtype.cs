namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v12.0.0.0))")]
    public enum TabSubtype
    {
        
        [EnumMember(Value = @"Q")]
        Q = 0,
    }
}
