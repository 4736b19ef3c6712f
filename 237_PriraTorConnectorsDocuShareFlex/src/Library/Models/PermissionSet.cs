/*
 * Maps a permission set: two untagged property groups followed by one boolean element per
 * permitted action. XmlSerializer writes every flag, so a serialized set states false explicitly
 * for each action not granted. A deserialized set leaves any flag whose element is absent at
 * false.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("PermissionSet")]
    public class PermissionSet
    {
        /// <summary>
        /// With no XmlElement attribute these serialize under their property names, BaseProps and
        /// Displayable.
        /// </summary>
        public BaseProps BaseProps { get; set; }
        public Displayable Displayable { get; set; }
        
        /// <summary>
        /// Each flag's text must be an xsd:boolean value such as true, false, 1 or 0; other text
        /// fails deserialization with an InvalidOperationException.
        /// </summary>
        [XmlElement("addComment")]
        public bool AddComment { get; set; }

        [XmlElement("addContentRule")]
        public bool AddContentRule { get; set; }

        [XmlElement("addFolderContent")]
        public bool AddFolderContent { get; set; }

        [XmlElement("addVersion")]
        public bool addVersion { get; set; }

        [XmlElement("breakLock")]
        public bool BreakLock { get; set; }

        [XmlElement("changeMembership")]
        public bool ChangeMembership { get; set; }

        [XmlElement("changeOwner")]
        public bool ChangeOwner { get; set; }

        [XmlElement("changePreferredVersion")]
        public bool ChangePreferredVersion { get; set; }

        [XmlElement("changeType")]
        public bool ChangeType { get; set; }

        [XmlElement("deleteComment")]
        public bool DeleteComment { get; set; }

        [XmlElement("deleteContentRule")]
        public bool DeleteContentRule { get; set; }

        [XmlElement("deleteObject")]
        public bool DeleteObject { get; set; }

        [XmlElement("deleteVersion")]
        public bool DeleteVersion { get; set; }

        [XmlElement("editProperties")]
        public bool EditProperties { get; set; }

        [XmlElement("lockUnlock")]
        public bool LockUnlock { get; set; }

        [XmlElement("manageTaskInstances")]
        public bool ManageTaskInstances { get; set; }

        [XmlElement("modifyPermission")]
        public bool ModifyPermission { get; set; }

        [XmlElement("moveObject")]
        public bool MoveObject { get; set; }

        /// <summary>
        /// Read flags and write flags are independent elements; granting editProperties, for
        /// example, does not set readProperties in this model.
        /// </summary>
        [XmlElement("readComment")]
        public bool ReadComment { get; set; }

        [XmlElement("readHistory")]
        public bool ReadHistory { get; set; }

        [XmlElement("readProperties")]
        public bool ReadProperties { get; set; }

        [XmlElement("readVersions")]
        public bool ReadVersions { get; set; }

        [XmlElement("route")]
        public bool Route { get; set; }

        [XmlElement("setObjectPreferences")]
        public bool SetObjectPreferences { get; set; }

        [XmlElement("viewDocContent")]
        public bool ViewDocContent { get; set; }

        [XmlElement("viewPermission")]
        public bool ViewPermission { get; set; }

        /// <summary>
        /// The last four flags follow the same pattern; their declaration order here is the order
        /// XmlSerializer writes them.
        /// </summary>
        [XmlElement("updateTaskState")]
        public bool UpdateTaskState { get; set; }

        [XmlElement("addAnnotation")]
        public bool AddAnnotation { get; set; }

        [XmlElement("readAnnotation")]
        public bool ReadAnnotation { get; set; }

        [XmlElement("deleteAnnotation")]
        public bool DeleteAnnotation { get; set; }
    }
}
