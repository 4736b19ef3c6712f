using System;
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models
{
    public class Email : IShortcut
    {
        /// <summary>
        /// The permissions this user has for this item.
        /// </summary>
        [JsonProperty("", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Access { get; set; }

        /// <summary>
        /// Time that this matter was accessed, if available.
        /// </summary>
        [JsonProperty("access_time", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AccessTime { get; set; }

        /// <summary>
        /// The date and time this activity occurred.
        /// </summary>
        [JsonProperty("activity_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ActivityDate { get; set; }

        /// <summary>
        /// True if this item is requested to be archived.
        /// </summary>
        [JsonProperty("arch_req", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ArchReq { get; set; }

        /// <summary>
        /// True if this activity item has been archived.
        /// </summary>
        [JsonProperty("archived", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Archived { get; set; }

        /// <summary>
        /// The unique IMAN of the user that owns this item.
        /// </summary>
        [JsonProperty("author", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Author { get; set; }

        /// <summary>
        /// The user name of the user that owns this item.
        /// </summary>
        [JsonProperty("author_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AuthorDescription { get; set; }

        /// <summary>
        /// If this item has been checked out, shows the checkout comment.
        /// </summary>
        [JsonProperty("checkout_comment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CheckoutComment { get; set; }

        /// <summary>
        /// The number of days this file can be checked out before the due date expires.
        /// </summary>
        [JsonProperty("checkout_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? CheckoutDate { get; set; }

        /// <summary>
        /// Return the due date for the check out file, if any.
        /// </summary>
        [JsonProperty("checkout_due_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? CheckoutDueDate { get; set; }

        /// <summary>
        /// Return the local path to restore a file.
        /// </summary>
        [JsonProperty("checkout_path", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CheckoutPath { get; set; }

        /// <summary>
        /// The three-digit class code for this activity item.
        /// </summary>
        [JsonProperty("class", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Class { get; set; }

        /// <summary>
        /// Description of the class for this activity.
        /// </summary>
        [JsonProperty("class_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ClassDescription { get; set; }

        /// <summary>
        /// Comment for this activity item.
        /// </summary>
        [JsonProperty("comment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Comment { get; set; }

        /// <summary>
        /// Date and time this item was created.
        /// </summary>
        [JsonProperty("create_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Custom field 1.
        /// </summary>
        [JsonProperty("custom1", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom1 { get; set; }

        /// <summary>
        /// Custom field 1 description.
        /// </summary>
        [JsonProperty("custom1_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom1Description { get; set; }

        /// <summary>
        /// Custom field 2.
        /// </summary>
        [JsonProperty("custom2", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom2 { get; set; }

        /// <summary>
        /// Custom field 2 description.
        /// </summary>
        [JsonProperty("custom2_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom2Description { get; set; }

        /// <summary>
        /// Custom field 3.
        /// </summary>
        [JsonProperty("custom3", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom3 { get; set; }

        /// <summary>
        /// Custom field 3 description.
        /// </summary>
        [JsonProperty("custom3_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom3Description { get; set; }

        /// <summary>
        /// Custom field 4.
        /// </summary>
        [JsonProperty("custom4", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom4 { get; set; }

        /// <summary>
        /// Custom field 4 description.
        /// </summary>
        [JsonProperty("custom4_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom4Description { get; set; }

        /// <summary>
        /// Custom field 5.
        /// </summary>
        [JsonProperty("custom5", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom5 { get; set; }

        /// <summary>
        /// Custom field 5 description.
        /// </summary>
        [JsonProperty("custom5_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom5Description { get; set; }

        /// <summary>
        /// Custom field 6.
        /// </summary>
        [JsonProperty("custom6", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom6 { get; set; }

        /// <summary>
        /// Custom field 6 description.
        /// </summary>
        [JsonProperty("custom6_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom6Description { get; set; }

        /// <summary>
        /// Custom field 7.
        /// </summary>
        [JsonProperty("custom7", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom7 { get; set; }

        /// <summary>
        /// Custom field 7 description.
        /// </summary>
        [JsonProperty("custom7_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom7Description { get; set; }

        /// <summary>
        /// Custom field 8.
        /// </summary>
        [JsonProperty("custom8", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom8 { get; set; }

        /// <summary>
        /// Custom field 8 description.
        /// </summary>
        [JsonProperty("custom8_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom8Description { get; set; }

        /// <summary>
        /// Custom field 9.
        /// </summary>
        [JsonProperty("custom9", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom9 { get; set; }

        /// <summary>
        /// Custom field 9 description.
        /// </summary>
        [JsonProperty("custom9_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom9Description { get; set; }

        /// <summary>
        /// Custom field 10.
        /// </summary>
        [JsonProperty("custom10", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom10 { get; set; }

        /// <summary>
        /// Custom field 10 description.
        /// </summary>
        [JsonProperty("custom10_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom10Description { get; set; }

        /// <summary>
        /// Custom field 11.
        /// </summary>
        [JsonProperty("custom11", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom11 { get; set; }

        /// <summary>
        /// Custom field 11 description.
        /// </summary>
        [JsonProperty("custom11_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom11Description { get; set; }

        /// <summary>
        /// Custom field 12.
        /// </summary>
        [JsonProperty("custom12", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom12 { get; set; }

        /// <summary>
        /// Custom field 12 description.
        /// </summary>
        [JsonProperty("custom12_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom12Description { get; set; }

        /// <summary>
        /// Custom field 13.
        /// </summary>
        [JsonProperty("custom13", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom13 { get; set; }

        /// <summary>
        /// Custom field 14.
        /// </summary>
        [JsonProperty("custom14", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom14 { get; set; }

        /// <summary>
        /// Custom field 15.
        /// </summary>
        [JsonProperty("custom15", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom15 { get; set; }

        /// <summary>
        /// Custom field 16.
        /// </summary>
        [JsonProperty("custom16", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom16 { get; set; }

        /// <summary>
        /// Custom field 17.
        /// </summary>
        [JsonProperty("custom17", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Custom17 { get; set; }

        /// <summary>
        /// Custom field 18.
        /// </summary>
        [JsonProperty("custom18", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Custom18 { get; set; }

        /// <summary>
        /// Custom field 19.
        /// </summary>
        [JsonProperty("custom19", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Custom19 { get; set; }

        /// <summary>
        /// Custom field 20.
        /// </summary>
        [JsonProperty("custom20", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Custom20 { get; set; }

        /// <summary>
        /// Custom field 21.
        /// </summary>
        [JsonProperty("custom21", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Custom21 { get; set; }

        /// <summary>
        /// Custom field 22.
        /// </summary>
        [JsonProperty("custom22", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Custom22 { get; set; }

        /// <summary>
        /// Custom field 23.
        /// </summary>
        [JsonProperty("custom23", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Custom23 { get; set; }

        /// <summary>
        /// Custom field 24.
        /// </summary>
        [JsonProperty("custom24", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Custom24 { get; set; }

        /// <summary>
        /// Custom field 25.
        /// </summary>
        [JsonProperty("custom25", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Custom25 { get; set; }

        /// <summary>
        /// Custom field 26.
        /// </summary>
        [JsonProperty("custom26", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Custom26 { get; set; }

        /// <summary>
        /// Custom field 27.
        /// </summary>
        [JsonProperty("custom27", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Custom27 { get; set; }

        /// <summary>
        /// Custom field 28.
        /// </summary>
        [JsonProperty("custom28", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Custom28 { get; set; }

        /// <summary>
        /// Custom field 29.
        /// </summary>
        [JsonProperty("custom29", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom29 { get; set; }

        /// <summary>
        /// Custom29 field description.
        /// </summary>
        [JsonProperty("custom29_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom29Description { get; set; }

        /// <summary>
        /// Custom field 30.
        /// </summary>
        [JsonProperty("custom30", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom30 { get; set; }

        /// <summary>
        /// Custom30 field description.
        /// </summary>
        [JsonProperty("custom30_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom30Description { get; set; }

        /// <summary>
        /// Custom field 31.
        /// </summary>
        [JsonProperty("custom31", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom31 { get; set; }

        /// <summary>
        /// Custom field 31 description.
        /// </summary>
        [JsonProperty("custom31_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Custom31Description { get; set; }

        /// <summary>
        /// The DMS database that stores this item.
        /// </summary>
        [JsonProperty("database", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Database { get; set; }

        /// <summary>
        /// The date this document was declared as a record.
        /// </summary>
        [JsonProperty("declared_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DeclaredDate { get; set; }

        /// <summary>
        /// The document default security.
        /// </summary>
        [JsonProperty("default_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DefaultSecurity? DefaultSecurity { get; set; }

        /// <summary>
        /// The GUID that, along with the DMS database identifier, fully identifies this item.
        /// </summary>
        [JsonProperty("document_number", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? DocumentNumber { get; set; }

        /// <summary>
        /// The most recent edit date for the document content.
        /// </summary>
        [JsonProperty("edit_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// The most recent edit date for the document profile (i.e. metadata).
        /// </summary>
        [JsonProperty("edit_profile_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EditProfileDate { get; set; }

        /// <summary>
        /// The effective security, either explicitly set or derived from other properties.
        /// </summary>
        [JsonProperty("effective_security", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EffectiveSecurity? EffectiveSecurity { get; set; }

        /// <summary>
        /// The file extension for this item.
        /// </summary>
        [JsonProperty("extension", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Extension { get; set; }

        /// <summary>
        /// The most recent creation date of the underlying file on the file system.
        /// </summary>
        [JsonProperty("file_create_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? FileCreateDate { get; set; }

        /// <summary>
        /// The most recent edit date of the underlying file on the file system.
        /// </summary>
        [JsonProperty("file_edit_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? FileEditDate { get; set; }

        /// <summary>
        /// True if the document has one or more attachment.
        /// </summary>
        [JsonProperty("has_attachment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? HasAttachment { get; set; }

        /// <summary>
        /// The GUID that, along with the DMS database identifier, fully identifies this document.
        /// </summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>
        /// True if this item is in use or checked out.
        /// </summary>
        [JsonProperty("in_use", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? InUse { get; set; }

        /// <summary>
        /// The iManage user name that has checked out an item in the worksapce.
        /// </summary>
        [JsonProperty("in_use_by", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InUseBy { get; set; }

        /// <summary>
        /// The non-unique user name that has checked out an item in the workspace.
        /// </summary>
        [JsonProperty("in_use_by_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InUseByDescription { get; set; }

        /// <summary>
        /// True if the document is a record.
        /// </summary>
        [JsonProperty("is_declared", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsDeclared { get; set; }

        /// <summary>
        /// True if this item is checked out.
        /// </summary>
        [JsonProperty("is_checked_out", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsCheckedOut { get; set; }

        /// <summary>
        /// True if this item has been stored in DMS as an external item.
        /// </summary>
        [JsonProperty("is_external", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsExternal { get; set; }

        /// <summary>
        /// True if this item has been saved as a personal document.
        /// </summary>
        [JsonProperty("is_external_as_normal", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsExternalAsNormal { get; set; }

        /// <summary>
        /// True if this document is HIPAA protected.
        /// </summary>
        [JsonProperty("is_hipaa", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsHipaa { get; set; }

        /// <summary>
        /// True if this document is the latest version.
        /// </summary>
        [JsonProperty("is_latest", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsLatest { get; set; }

        /// <summary>
        /// True if this is most recent edit to this item by any user in the workspace.
        /// </summary>
        [JsonProperty("is_most_recent_activity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsMostRecentActivity { get; set; }

        /// <summary>
        /// True if the document has been renamed so the opslog needs to be looked up.
        /// </summary>
        [JsonProperty("is_related", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string IsRelated { get; set; }

        /// <summary>
        /// True if item can be restored from file system.
        /// </summary>
        [JsonProperty("is_restorable", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsRestorable { get; set; }

        /// <summary>
        /// The indexing workspace ID. Blank indicates default or database indexing workspace. 
        /// </summary>
        [JsonProperty("iwl", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Iwl { get; set; }

        /// <summary>
        /// The IMAN of the last user who edited this item.
        /// </summary>
        [JsonProperty("last_user", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LastUser { get; set; }

        /// <summary>
        /// The user name of the last user who edited this item.
        /// </summary>
        [JsonProperty("last_user_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LastUserDescription { get; set; }

        /// <summary>
        /// Hyperlink to document.
        /// </summary>
        [JsonProperty("share_url", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ShareUrl { get; set; }

        /// <summary>
        /// The Microsoft Message Identifier
        /// </summary>
        /// <remarks>
        /// Supported DMSes: eClips 10.6, iManage 10.6
        /// </remarks>
        [JsonProperty("msg_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MsgId { get; set; }

        /// <summary>
        /// The full file name for this item.
        /// </summary>
        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// The unique IMAN of the user that last edited this item.
        /// </summary>
        [JsonProperty("operator", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Operator { get; set; }

        /// <summary>
        /// The user name of the user that last edited this item.
        /// </summary>
        [JsonProperty("operator_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OperatorDescription { get; set; }

        /// <summary>
        /// Number of days this document is recommended to retain.
        /// </summary>
        [JsonProperty("retain_days", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? RetainDays { get; set; }

        /// <summary>
        /// The file size in bytes of the file system file represenatation of this item.
        /// </summary>
        [JsonProperty("size", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Size { get; set; }

        /// <summary>
        /// The subclass assigned to this item
        /// </summary>
        [JsonProperty("subclass", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Subclass { get; set; }

        /// <summary>
        /// The subclass description for this item.
        /// </summary>
        [JsonProperty("subclass_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string SubclassDescription { get; set; }

        /// <summary>
        /// The three-digit type for this item.
        /// </summary>
        [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        /// <summary>
        /// A description that corresponds to the type property.
        /// </summary>
        [JsonProperty("type_description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TypeDescription { get; set; }

        /// <summary>
        /// The version number for this item.
        /// </summary>
        [JsonProperty("version", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Version { get; set; }

        /// <summary>
        /// The iManage database ID where this item resides, unique within an iManage system.
        /// </summary>
        [JsonProperty("workspace_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WorkspaceId { get; set; }

        /// <summary>
        /// The displayable name for the DMS in which the item is stored.
        /// </summary>
        [JsonProperty("workspace_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string WorkspaceName { get; set; }

        /// <summary>
        /// The DMS workspace type of this item.
        /// </summary>
        [JsonProperty("wstype", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public WsType? WsType { get; set; }

        /// <summary>
        /// The total number of conversations
        /// </summary>
        [JsonProperty("conversation_count", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? ConversationCount { get; set; }

        /// <summary>
        /// The conversation ID of an email.
        /// </summary>
        [JsonProperty("conversation_id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ConversationId { get; set; }

        /// <summary>
        /// The conversation name of an email.
        /// </summary>
        [JsonProperty("conversation_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ConversationName { get; set; }

        /// <summary>
        /// The received date of an email.
        /// </summary>
        [JsonProperty("received_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ReceivedDate { get; set; }

        /// <summary>
        /// The sent date of an email.
        /// </summary>
        [JsonProperty("sent_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? SentDate { get; set; }

        /// <summary>
        /// The subject of an email.
        /// </summary>
        [JsonProperty("subject", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Subject { get; set; }

        /// <summary>
        /// Attachment(s) associated with the document
        /// </summary>
        [JsonProperty("attachments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public EmailAttachment[] Attachments { get; set; }
    }
}
