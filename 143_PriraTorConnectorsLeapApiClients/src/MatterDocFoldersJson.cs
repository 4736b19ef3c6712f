/*
 * Maps one folder node to and from JSON: its own id, its parent's id, its name, document entries
 * as plain strings and child nodes of the same type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterDocFoldersJson 
    {
        [DataMember(Name = "parentId", EmitDefaultValue = false)]
        public string? ParentId { get; set; }

        [DataMember(Name = "folderName", EmitDefaultValue = false)]
        public string? FolderName { get; set; }

        [DataMember(Name = "folderId", EmitDefaultValue = false)]
        public string? FolderId { get; set; }

        [DataMember(Name = "documents", EmitDefaultValue = false)]
        public List<string>? Documents { get; set; }

        /// <summary>
        /// Folders nests this same type, so one payload decodes into a tree of any depth; an absent
        /// key leaves Folders null rather than empty, so code walking the tree must check for null
        /// at every level.
        /// </summary>
        [DataMember(Name = "folders", EmitDefaultValue = false)]
        public List<MatterDocFoldersJson>? Folders { get; set; }
    }
}
