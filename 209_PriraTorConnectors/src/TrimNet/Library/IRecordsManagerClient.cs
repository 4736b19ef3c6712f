/*
 * Declares the operations a client offers against a records store. These cover connection state,
 * importing and checking out documents, creating records, attaching versions or renditions, and
 * uploading documents described by an IUploadFieldDictionary. The same interface also browses many
 * object types through dialogs and searches or looks up records, locations and field values.
 * Results come back in several styles: a bool with an out or ref error message, the three-way
 * TrimActionResult, ClientResult wrappers, or bare info objects. Every Browse method takes an nint
 * parent_handle for its dialog's owner.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.TrimNet.Library
{
	public interface IRecordsManagerClient
	{
		string CurrentDatabaseID { get; }

		string CurrentUserID { get; }

		string ImpersonatedLoginName { get; }

		bool IsConnected { get; }

		void Disconnect();

		bool IsDatabaseConnected(string database_id);

		/// <summary>
		/// Both document_path and error_message are out parameters, so the method assigns them on
		/// every normal return, whatever the bool result.
		/// </summary>
		bool ImportRecord(long record_uri, out string document_path, out string error_message);

		/// <summary>
		/// Unlike in ImportRecord, error_message here is ref, so the caller must initialise it, and
		/// the method can read or replace the incoming value.
		/// </summary>
		bool AttachRendition(nint parent_handle, string document_path, long record_uri, string notes_text, string rendition_description, ref string error_message, out RecordInfo record_info);

		bool AttachVersion(nint parent_handle, string document_path, long record_uri, string notes_text, bool replace_existing, ref string error_message, out RecordInfo record_info);

		bool ReplaceRecord(string document_path, long record_uri, ref string error_message, out RecordInfo record_info);

		/// <summary>
		/// Returns TrimActionResult instead of a bool, so a user cancelling when show_ui is set can
		/// be told apart from an error.
		/// </summary>
		TrimActionResult CreateRecord(nint parent_handle, string document_path, CreateRecordOptions options, bool show_ui, ref string error_message, out RecordInfo record_info);

		bool GetOrCreateUploadContainer(IUploadFieldDictionary upload_fields, string container_record_type, bool create_missing_containers, ref string error_message);

		/// <summary>
		/// checkout_path is ref: the caller passes in a value, which the method may use and may
		/// overwrite.
		/// </summary>
		bool CheckOutDocument(long record_uri, ref string checkout_path, ref string error_message);

		/// <summary>
		/// In the upload methods error_message is out rather than ref, so no initial value is
		/// needed.
		/// </summary>
		bool UploadDocument(string document_path, IUploadFieldDictionary upload_fields, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out RecordInfo record_info);

		/// <summary>
		/// Takes the same container and attachment flags as UploadDocument, plus the target
		/// record_uri and replace_version.
		/// </summary>
		bool UploadRevision(string document_path, IUploadFieldDictionary upload_fields, long record_uri, bool replace_version, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out RecordInfo record_info);

		IEnumerable<FieldDefinitionInfo> GetRecordTypeUserFields(string record_type_name);

		ClassificationInfo BrowseClassifications(nint parent_handle, string record_type_name);

		RecordInfo BrowseContainers(nint parent_handle);

		RecordInfo BrowseContainersByClassification(nint parent_handle);

		RecordInfo BrowseContainersByQuery(string saved_search_name, nint parent_handle);

		RecordInfo BrowseRecordsByQuery(string saved_search_name, nint parent_handle);

		ActionInfo BrowseActions(nint parent_handle);

		LocationInfo BrowseLocations(LocationDialogOptions dialog_options, nint parent_handle);

		LocationInfo BrowseResponsibleLocations(LocationDialogOptions dialog_options, nint parent_handle);

		LookupSetInfo BrowseLookupSets(nint parent_handle);

		RecordTypeInfo BrowseRecordTypes(RecordTypeFilters filter, nint parent_handle);

		ScheduleInfo BrowseRetentionSchedules(nint parent_handle);

		SecurityCaveatInfo[] BrowseSecurityCaveats(nint parent_handle);

		SecurityLevelInfo BrowseSecurityLevels(nint parent_handle);

		WorkflowTemplateInfo BrowseWorkflowTemplates(nint parent_handle);

		WorkflowTemplateInfo GetWorkflowTemplate(string workflow_name);

		RecordInfo BrowseRecords(string filter_file_types, nint parent_handle);

		ClientResult<RecordInfo> BrowseContainerRecordUI(nint parent_handle);

		string BrowseLookupSetItems(string lookup_set_name, nint parent_handle);

		RecordSearchInfo BrowseRecordSearches(nint parent_handle);

		/// <summary>
		/// With the defaults, the return_type is SearchResultReturnType.First and max_results is
		/// 200.
		/// </summary>
		List<string> SearchForObjectValue(string object_type, List<SearchFilter> search_filters, string result_format, SearchResultReturnType return_type = SearchResultReturnType.First, int max_results = 200);

		/// <summary>
		/// Unlike SearchForObjectValue, max_results has no default here, and the result comes
		/// wrapped in ClientResult instead of a bare list.
		/// </summary>
		ClientResult<List<ClassificationInfo>> SearchForClassifications(string filter_string, int max_results);

		bool SearchForLocations(List<SearchFilter> search_filters, int max_results, out List<LocationInfo> search_results, out string error_message);

		bool SearchForRecords(IEnumerable<string> record_type_filters, List<SearchFilter> search_filters, int max_results, out List<RecordInfo> search_results, out string error_message);

		bool GetChildRecords(string record_number, out List<RecordInfo> favourites, out string error_message);

		bool GetFavouriteRecords(out List<RecordInfo> favourites, out string error_message);

		ActionInfo GetActionInfo(string name);

		LocationInfo GetLocation(string location_name);

		LocationInfo GetLocationByUri(long location_uri);

		RecordInfo GetRecordInfoByUri(long record_uri);

		RecordInfo GetRecordInfoByNumber(string record_number);

		string GetRecordFieldValue(string record_number, string field_name);

		string GetLocationFieldValue(long location_uri, string field_name);

		/// <summary>
		/// Reports whether a matching record exists and returns its number through the out
		/// record_number.
		/// </summary>
		bool RecordExists(string title, string record_type, string parent_container, CustomField[] fields, out string record_number);

		bool AddRelationship(string record_number, string related_record_number);

		bool SetRecordCustomFields(CustomField[] fields, string record_number, ref string error_message);

		DisplayRecordPropertiesForEditResult DisplayRecordPropertiesForEdit(RecordHandle record_handle, nint parent_window_handle);
		}
}
