/*
 * Holds constant string names for builtin upload fields. Because they are const, their values are
 * compiled into calling code, so changing a value needs callers to be rebuilt. The names fall into
 * families: locations ending in "Loc", fields for new containers, and record relationships that
 * come in both record and barcode forms.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	/// <summary>
	/// Container for builtin field names
	/// </summary>
	public static class UploadFieldNames
	{
		public const string TITLE = "Title";

		/// <summary>
		/// The constant's name differs from its text, which is "Title (Structured Part)".
		/// </summary>
		public const string GENERATED_TITLE = "Title (Structured Part)";

		public const string RECORD_TYPE = "Record Type";

		/// <summary>
		/// Location field names are single words ending in "Loc" with no spaces, unlike most other
		/// names here, which contain spaces.
		/// </summary>
		public const string AUTO_LOCATION = "AutoLoc";

		public const string ADDRESSEE_LOCATION = "AddresseeLoc";

		public const string ALTERNATIVE_CONTAINER = "Alternative Container";

		public const string AUTHOR_LOCATION = "AuthorLoc";

		public const string CLASSIFICATION = "Classification";

		public const string CLIENT_LOCATION = "ClientLoc";

		public const string CONTAINER = "Container";

		public const string CONTAINER_BARCODE = "Container Barcode";

		/// <summary>
		/// A single combined name whose text contains a slash; it is not two separate fields.
		/// </summary>
		public const string CONTAINER_OR_RECORD_BARCODE = "Container Barcode/Record Barcode";

		public const string CONTAINER_RETENTION_SCHEDULE = "Container Retention Schedule";

		/// <summary>
		/// The "Container New" family below configures a newly created container: its access
		/// controls, classification, field, record action and retention schedule.
		/// </summary>
		public const string CONTAINER_NEW = "Container New";

		public const string CONTAINER_NEW_ACCESS_CONTROLS = "Container New Access Controls";

		public const string CONTAINER_NEW_CLASSIFICATION = "Container New Classification";

		public const string CONTAINER_NEW_FIELD = "Container New Field";

		public const string CONTAINER_NEW_RECORD_ACTION = "Container New Record Action";

		public const string CONTAINER_NEW_RETENTION_SCHEDULE = "Container New Retention Schedule";

		public const string CREATE_RELATED_RECORDS = "Create Related Records";

		public const string CURRENT_LOCATION = "CurrentLoc";

		/// <summary>
		/// Ten custom location slots follow, Custom1Loc through Custom10Loc, with the digit placed
		/// before "Loc".
		/// </summary>
		public const string CUSTOM1_LOCATION = "Custom1Loc";

		public const string CUSTOM2_LOCATION = "Custom2Loc";

		public const string CUSTOM3_LOCATION = "Custom3Loc";

		public const string CUSTOM4_LOCATION = "Custom4Loc";

		public const string CUSTOM5_LOCATION = "Custom5Loc";

		public const string CUSTOM6_LOCATION = "Custom6Loc";

		public const string CUSTOM7_LOCATION = "Custom7Loc";

		public const string CUSTOM8_LOCATION = "Custom8Loc";

		public const string CUSTOM9_LOCATION = "Custom9Loc";

		public const string CUSTOM10_LOCATION = "Custom10Loc";

		public const string DATE_CREATED = "Date Created";

		public const string DATE_DUE = "Date Due";

		public const string EXTERNAL_ID = "External ID";

		public const string ENCLOSED = "Enclosed";

		public const string FINALISE_RECORD = "Finalise Record";

		public const string HOME_LOCATION = "HomeLoc";

		public const string NOTES = "Notes";

		/// <summary>
		/// A separate field from NOTES, named for notes that carry a user stamp.
		/// </summary>
		public const string NOTES_WITH_USER_STAMP = "Notes With User Stamp";

		public const string OWNER_LOCATION = "OwnerLoc";

		public const string OTHER_LOCATION = "OtherLoc";

		public const string PRIMARY_CONTACT_LOCATION = "PrimaryContactLoc";

		public const string RECORD = "Record";

		public const string RECORD_ACCESS_CONTROLS = "Record Access Controls";

		public const string RECORD_ACTION = "Record Action";

		public const string RECORD_BARCODE = "Record Barcode";

		/// <summary>
		/// The barcode names mirror the record names further down in pairs: append, prepend,
		/// redaction of, related to and replace.
		/// </summary>
		public const string RECORD_BARCODE_TO_APPEND_TO = "Record Barcode To Append To";

		public const string RECORD_BARCODE_TO_PREPEND_TO = "Record Barcode To Prepend To";

		public const string RECORD_BARCODE_IS_REDACTION_OF = "Record Barcode Is Redaction Of";

		public const string RECORD_BARCODE_IS_RELATED_TO = "Record Barcode Is Related To";

		public const string RECORD_BARCODE_TO_REPLACE = "Record Barcode To Replace";

		public const string RECORD_IS_ATTACHED_TO = "Record Is Attached To";

		/// <summary>
		/// The "Redaction Of" and "Related To" wording matches the two members of RelationshipType.
		/// </summary>
		public const string RECORD_IS_REDACTION_OF = "Record Is Redaction Of";

		public const string RECORD_IS_RELATED_TO = "Record Is Related To";

		public const string RECORD_NUMBER_PATTERN = "Record Number Pattern";

		public const string RECORD_TO_APPEND_TO = "Record To Append To";

		public const string RECORD_TO_PREPEND_TO = "Record To Prepend To";

		/// <summary>
		/// Unlike the append, prepend and replace fields, "Record To Rendition" and "Record Is
		/// Attached To" have no barcode counterpart.
		/// </summary>
		public const string RECORD_TO_RENDITION = "Record To Rendition";

		public const string RECORD_TO_REPLACE = "Record To Replace";

		public const string RENDITION_DESCRIPTION = "Rendition Description";

		public const string RETENTION_SCHEDULE = "Retention Schedule";

		public const string SECURITY_CAVEAT = "Security Caveat";

		public const string SECURITY_LEVEL = "Security Level";

		public const string TR5_FILE_NAME = "TR5 File Name";

		public const string TR5_OUTPUT_PATH = "TR5 Output Path";

		public const string WORKFLOW_TEMPLATE = "Workflow Template";

		public const string ATTACH_TO_WORKFLOW = "Attach To Workflow";

		/// <summary>
		/// Like the other names, this is a plain string key; nothing here checks it against the
		/// upload dictionary.
		/// </summary>
		public const string MAIL_MESSAGE_ID = "Mail Message ID";
	}
}
