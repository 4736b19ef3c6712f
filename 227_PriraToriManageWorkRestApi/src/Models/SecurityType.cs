namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum SecurityType
    {
        
        /// <summary>
        /// The wire value decides whether the entry is read as a user or a group.
        /// </summary>
        [EnumMember(Value = @"user")]
        User = 0,
        
        [EnumMember(Value = @"group")]
        Group = 1,
        // The names the iManage Work web-app connector (264) uses.
        UserACL = User,
        GroupACL = Group,
    }
}
