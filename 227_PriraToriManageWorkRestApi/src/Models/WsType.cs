namespace PriraTor.iManageWork.RestApi.Models {
    using System.Runtime.Serialization;
    
    
    public enum WsType
    {
        
        /// <summary>
        /// Shortcut kinds are kept apart from the items they point to; the wire strings must match
        /// the service exactly.
        /// </summary>
        [EnumMember(Value = @"document")]
        Document = 0,
        
        [EnumMember(Value = @"folder")]
        Folder = 1,
        
        [EnumMember(Value = @"workspace")]
        Workspace = 2,
        
        [EnumMember(Value = @"email")]
        Email = 3,
        
        [EnumMember(Value = @"document_shortcut")]
        DocumentShortcut = 4,
        
        [EnumMember(Value = @"folder_shortcut")]
        FolderShortcut = 5,
        
        [EnumMember(Value = @"workspace_shortcut")]
        WorkspaceShortcut = 6,
        // A folder outside any workspace (264 lists its subfolders as a folder\'s).
        [EnumMember(Value = @"public_folder")]
        PublicFolder = 7,
        // The desktop connector (224) also lists subfolders of a user's personal folder and desktop.
        [EnumMember(Value = @"personal")]
        Personal = 8,

        [EnumMember(Value = @"desktop")]
        DeskTop = 9,
    }
}
