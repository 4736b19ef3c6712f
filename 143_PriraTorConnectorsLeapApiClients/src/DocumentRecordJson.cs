using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// Represents a document that exists in a Leap Card
	/// </summary>
	[DataContract]
	public class DocumentRecordJson
    {
		/// <summary>
		/// Id of the document
		/// </summary>
		[DataMember(Name = "documentId", EmitDefaultValue = false)]
		public string DocumentId { get; set; }

		/// <summary>
		/// Id of the Matter the Document is in
		/// </summary>
		[DataMember(Name = "matterId", EmitDefaultValue = false)]
		public string MatterId { get; set; }

		/// <summary>
		/// Id of the Precedent used to make the document
		/// </summary>
		[DataMember(Name = "precedentId", EmitDefaultValue = false)]
		public string PrecedentId { get; set; }
		
		/// <summary>
		/// ID of the custom precedent used to make the document
		/// </summary>
		[DataMember(Name = "customPrecedentId", EmitDefaultValue = false)]
		public string CustomPrecedentId { get; set; }
		
		/// <summary>
		/// Version of the document
		/// </summary>
		[DataMember(Name = "version", EmitDefaultValue = false)]
		public int? Version { get; set; }
		
		/// <summary>
		/// Document name
		/// </summary>
		[DataMember(Name = "name", EmitDefaultValue = false)]
		public string Name { get; set; }
		
		/// <summary>
		/// Document type
		/// </summary>
		[DataMember(Name = "type", EmitDefaultValue = false)]
		public string Type { get; set; }
		
		/// <summary>
		/// File name stored for the document. It is a string and is never checked against Name or
		/// Type.
		/// </summary>
		[DataMember(Name = "fileName", EmitDefaultValue = false)]
		public string FileName { get; set; }
		
		/// <summary>
		/// Kept as the raw string the service sends rather than a DateTime, so no date parsing or
		/// time zone conversion happens when reading. Callers that compare dates must parse it
		/// themselves.
		/// </summary>
		[DataMember(Name = "createDate", EmitDefaultValue = false)]
		public string CreateDate { get; set; }

		/// <summary>
		/// Whether the document has been deleted
		/// </summary>
		[DataMember(Name = "deleteCode", EmitDefaultValue = false)]
		public int? DeleteCode { get; set; }
		
		/// <summary>
		/// Last Modified Date TimeStamp
		/// </summary>
		[DataMember(Name = "lastModified", EmitDefaultValue = false)]
		public string LastModified { get; set; }
		
		/// <summary>
		/// List of attachments to the document
		/// </summary>
		[DataMember(Name = "attachments", EmitDefaultValue = false)]
		public List<AttachmentJson> Attachments { get; set; }
		
		/// <summary>
		/// Initialise of the person who last modified the document
		/// </summary>
		[DataMember(Name = "lastModifiedBy", EmitDefaultValue = false)]
		public string LastModifiedBy { get; set; }
		
		/// <summary>
		/// Initialise of the person who created the document
		/// </summary>
		[DataMember(Name = "staffInitials", EmitDefaultValue = false)]
		public string StaffInitials { get; set; }
		
		/// <summary>
		/// Sender or recipient text for the entry, passed through as sent.
		/// </summary>
		[DataMember(Name = "toFrom", EmitDefaultValue = false)]
		public string ToFrom { get; set; }
		
		/// <summary>
		/// Free-form string from the service. No set of allowed values is enforced here.
		/// </summary>
		[DataMember(Name = "transferMode", EmitDefaultValue = false)]
		public string TransferMode { get; set; }
		
		/// <summary>
		/// Firm the document belongs to. It is a string here, while the packet and register models
		/// use Guid? ids.
		/// </summary>
		[DataMember(Name = "firmId", EmitDefaultValue = false)]
		public string FirmId { get; set; }
		
		/// <summary>
		/// UTC timestamp of when the document was created
		/// </summary>
		[DataMember(Name = "timestamp", EmitDefaultValue = false)]
		public string Timestamp { get; set; }
		
		/// <summary>
		/// A string in this model. DocumentUpdate sends the same field name as DocTypeIdEnum
		/// ("document", "comment", "voiceFile").
		/// </summary>
		[DataMember(Name = "docTypeId", EmitDefaultValue = false)]
		public string DocTypeId { get; set; }
		
		/// <summary>
		/// These default table, order and person ids travel together as plain strings. Null values
		/// are left out of serialized output because EmitDefaultValue is false.
		/// </summary>
		[DataMember(Name = "defaultTableId", EmitDefaultValue = false)]
		public string DefaultTableId { get; set; }
		
		[DataMember(Name = "defaultTableOrder", EmitDefaultValue = false)]
		public string DefaultTableOrder { get; set; }
		
		[DataMember(Name = "defaultPersonId", EmitDefaultValue = false)]
		public string DefaultPersonId { get; set; }
		
		/// <summary>
		/// Template name, id and version describe the template behind the document. Any of them may
		/// be absent.
		/// </summary>
		[DataMember(Name = "templateName", EmitDefaultValue = false)]
		public string TemplateName { get; set; }
		
		[DataMember(Name = "templateId", EmitDefaultValue = false)]
		public string TemplateId { get; set; }

		[DataMember(Name = "templateVersion", EmitDefaultValue = false)]
		public int? TemplateVersion { get; set; }
		
		/// <summary>
		/// Nullable, so "not sent" (null) stays distinct from false.
		/// </summary>
		[DataMember(Name = "usingContentControls", EmitDefaultValue = false)]
		public bool? UsingContentControls { get; set; }
		
		/// <summary>
		/// Null and an empty list are different. A null list is omitted on output, but an empty
		/// list is still written.
		/// </summary>
		[DataMember(Name = "fields", EmitDefaultValue = false)]
		public List<DocumentFieldJson> Fields { get; set; }
		
		/// <summary>
		/// Nullable, so a missing value reads as null rather than unlocked.
		/// </summary>
		[DataMember(Name = "locked", EmitDefaultValue = false)]
		public bool? Locked { get; set; }
		
		/// <summary>
		/// Message id, typically set on e-mail entries. Null when the service omits it.
		/// </summary>
		[DataMember(Name = "messageId", EmitDefaultValue = false)]
		public string MessageId { get; set; }
		
		/// <summary>
		/// Staff assignment as sent by the service, kept as a plain string.
		/// </summary>
		[DataMember(Name = "assignedToStaff", EmitDefaultValue = false)]
		public string AssignedToStaff { get; set; }

		/// <summary>
		/// Macro fields use the TemplateField type, unlike Fields, which uses DocumentFieldJson.
		/// </summary>
		[DataMember(Name = "macroFields", EmitDefaultValue = false)]
		public List<TemplateField> MacroFields { get; set; }
		
		/// <summary>
		/// The document number is a string, so leading zeros or non-numeric numbers survive a round
		/// trip.
		/// </summary>
		[DataMember(Name = "number", EmitDefaultValue = false)]
		public string Number { get; set; }
	}
}
