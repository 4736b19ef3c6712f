/*
 * Sets out the contract for a records manager client and the read-only info types it hands back. A
 * caller connects to a database, optionally impersonating a login, and can then list databases,
 * browse and search for records, containers, locations and other objects, and create, upload,
 * version or attach documents. Most operations return a bool or a TrimActionResult and pass
 * failure text through an error_message parameter, so callers check the result before using the
 * out values. Browse methods take a parent window handle, and IUploadFieldDictionary carries the
 * named field values that the upload methods use.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Library;

// INFO: Interface for the library

public interface IRecordsManagerClient{

  ILogger Logger {get; set;}

  string CurrentDatabaseID {get;}

  string CurrentUserID {get;}

  string ImpersonatedLoginName {get;}

  bool IsConnected {get;}

  /// <summary>
  /// error_message is an out parameter, so the implementation must assign it on every normal
  /// return, including success.
  /// </summary>
  bool Connect(string database_id, string impersonate_login,
    out string error_message);

  /// <summary>
  /// Names and ids are returned as two separate out arrays, and both must be assigned even when the
  /// call returns false.
  /// </summary>
  bool GetDatabases(out string[] names, out string[] ids, out string error_message);

  void Disconnect();

  bool IsDatabaseConnected(string database_id);

  bool ImportRecord(int record_uri, out string document_path, out string error_message);

  /// <summary>
  /// error_message is ref here, so the caller must initialise it before the call and an
  /// implementation may leave it unchanged; record_info is out and is assigned on every normal
  /// return.
  /// </summary>
  bool AttachRendition(
    IntPtr parent_handle,
    string document_path,
    int record_uri,
    string notes_text,
    string rendition_description,
    ref string error_message,
    out IRecordInfo record_info);

  bool AttachVersion(
    IntPtr parent_handle,
    string document_path,
    int record_uri,
    string notes_text,
    bool replace_existing,
    ref string error_message,
    out IRecordInfo record_info);

  /// <summary>
  /// Unlike AttachVersion and AttachRendition, this returns the concrete RecordInfo type rather
  /// than IRecordInfo.
  /// </summary>
  bool ReplaceRecord(string document_path, int record_uri, ref string error_message, out RecordInfo record_info);

  /// <summary>
  /// Returns the three-way TrimActionResult instead of a bool, so a cancelled call can be told
  /// apart from one that failed.
  /// </summary>
  TrimActionResult CreateRecord(IntPtr parent_handle, string document_path, CreateRecordOptions options,
    bool show_ui, ref string error_message, out IRecordInfo record_info );

  bool GetOrCreateUploadContainer(IUploadFieldDictionary upload_fields, string container_record_type, bool create_missing_containers, ref string error_message);

  bool CheckOutDocument(int record_uri, ref string checkout_path, ref string error_message);

  /// <summary>
  /// Unlike CreateRecord, error_message is out here, so the caller passes no initial text and
  /// always gets a value back.
  /// </summary>
  bool UploadDocument(string document_path, IUploadFieldDictionary upload_fields, string container_record_type,
     bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out IRecordInfo record_info);

  bool UploadRevision(string document_path, IUploadFieldDictionary upload_fields, int record_uri, bool replace_version,
    string container_record_type, bool create_missing_containers, bool attach_document_to_record,
    bool latest_file_part_when_closed, out string error_message, out IRecordInfo record_info);

  IEnumerable<FieldDefinitionInfo> GetRecordTypeUserFields(string record_type_name);

  IClassificationInfo BrowseClassifications(IntPtr parent_handle, string record_type_name);

  IRecordInfo BrowseContainers(IntPtr parent_handle);

  IRecordInfo BrowseContainersByClassification(IntPtr parent_handle);

  IRecordInfo BrowseContainersByQuery(string saved_search_name, IntPtr parent_handle);

  IRecordInfo BrowseRecordsByQuery(string saved_search_name, IntPtr parent_handle);

  IActionInfo BrowseActions(IntPtr parent_handle);

  ILocationInfo BrowseLocations(LocationDialogOptions dialog_options, IntPtr parent_handle);

  ILocationInfo BrowseResponsibleLocations(LocationDialogOptions dialog_options, IntPtr parent_handle);

  ILookupSetInfo BrowseLookupSets(IntPtr parent_handle);

  IRecordTypeInfo BrowseRecordTypes(RecordTypeFilters filter, IntPtr parent_handle);

  IScheduleInfo BrowseRetentionSchedules(IntPtr parent_handle);

  ISecurityCaveatInfo[] BrowseSecurityCaveats(IntPtr parent_handle);

  ISecurityLevelInfo BrowseSecurityLevels(IntPtr parent_handle);

  IWorkflowTemplateInfo BrowseWorkflowTemplates(IntPtr parent_handle);

  IWorkflowTemplateInfo GetWorkflowTemplate(string workflow_name);

  /// <summary>
  /// Returns the concrete RecordInfo type, unlike the other record browse methods, which return
  /// IRecordInfo.
  /// </summary>
  RecordInfo BrowseRecords(string filter_file_types, IntPtr parent_handle);

  ClientResult<RecordInfo> BrowseContainerRecordUI(IntPtr parent_handle);

  string BrowseLookupSetItems(string lookup_set_name, IntPtr parent_handle);

  IRecordSearchInfo BrowseRecordSearches(IntPtr parent_handle);

  /// <summary>
  /// If no mode or limit is given, return_type defaults to First and max_results to 200; values
  /// come back as strings shaped by result_format.
  /// </summary>
  List<string> SearchForObjectValue(string object_type, List<SearchFilter> search_filters, string result_format, SearchResultReturnType return_type = SearchResultReturnType.First, int max_results = 200);

  /// <summary>
  /// Wraps its list in ClientResult rather than using the bool-plus-out pattern, and it has no
  /// default for max_results.
  /// </summary>
  ClientResult< List<ClassificationInfo> > SearchForClassifications(string filter_string, int max_results);

  bool SearchForLocations(List<SearchFilter> search_filters, int max_results, out List<ILocationInfo> search_results, out string error_message);

  /// <summary>
  /// record_type_filters is a sequence of type names, separate from the field filters in
  /// search_filters.
  /// </summary>
  bool SearchForRecords(IEnumerable<string> record_type_filters, List<SearchFilter> search_filters, int max_results, out List<IRecordInfo> search_results, out string error_message);

  bool GetChildRecords(string record_number, out List<IRecordInfo> favourites, out string error_message);

  bool GetFavouriteRecords(out List<IRecordInfo> favourites, out string error_message);

  IActionInfo GetActionInfo(string name);

  ILocationInfo GetLocation(string location_name);

  ILocationInfo GetLocationByUri(int location_uri);

  IRecordInfo GetRecordInfoByUri(int record_uri);
  
  IRecordInfo GetRecordInfoByNumber(string record_number);

  string GetRecordFieldValue(string record_number, string field_name);

  string GetLocationFieldValue(int location_uri, string field_name);

  /// <summary>
  /// Reports whether a matching record exists; record_number is out, so it is assigned even when
  /// the answer is false.
  /// </summary>
  bool RecordExists(string title, string record_type, string parent_container, CustomField[] fields, out string record_number);

  bool AddRelationship(string record_number, string related_record_number);

  bool SetRecordCustomFields(CustomField[] fields, string record_number, ref string error_message);

  /// <summary>
  /// Uses the Models namespace for both its handle and its result type, unlike the rest of this
  /// interface.
  /// </summary>
  Models.DisplayRecordPropertiesForEditResult DisplayRecordPropertiesForEdit(Models.RecordHandle record_handle, IntPtr parent_window_handle);
}

public interface IActionInfo {

  string ActionName { get; }

  ILocationInfo RespLocation { get; }
}

public interface IRecordTypeInfo {

  string Name { get; }

  int Uri { get; }

  bool AllowReplace { get; }

  bool AllowVersions { get; }

  bool HasElectronicStore { get; }

}

/// <summary>
/// Read-only view of a record as returned by the browse, search and lookup calls.
/// </summary>
public interface IRecordInfo {

  string Title { get; }

  int Uri { get; }

  string Number { get; }

  bool IsElectronic { get; }

  bool IsContainer { get; }

  string Extension { get; }

  /// <summary>
  /// This is the concrete RecordTypeInfo type, not the IRecordTypeInfo interface.
  /// </summary>
  RecordTypeInfo RecordType { get; }

  DateTime DateModified { get; }

  string CheckedOutPath { get; }
}

public interface IRecordSearchInfo {

  string Name { get; }

  int Uri { get; }
}

public interface ILookupSetInfo {

  string Name { get; }

  int Uri { get; }
}

public interface ILocationInfo {

  int Uri { get; }

  string SortName { get; }

  string FullFormattedName { get; }

  string EmailAddress { get; }

  string IdNumber { get; }
}

public interface IScheduleInfo {

  string Name { get; }

  int Uri { get; }
}

public interface ISecurityLevelInfo {

  string Name { get; }

  int Uri { get; }

}

public interface ISecurityCaveatInfo  {

  string Name { get; }

  int Uri { get; }
}

public interface IClassificationInfo {

  string IdNumber { get; }

  string Name { get; }

  string Title { get; }

  int Uri { get; }
}

public interface IWorkflowTemplateInfo {

  string Name { get; }

  int Uri { get; }
}

/// <summary>
/// Upload fields can be reached by position or by name; the position indexer can also replace an
/// entry, but new fields can only be added through Add.
/// </summary>
public interface IUploadFieldDictionary {

  int Count { get; }

  /// <summary>
  /// The setter replaces the field at an existing position.
  /// </summary>
  UploadFieldInfo this[int index] { get; set; }

  /// <summary>
  /// Get-only, so a field can be looked up by name but not assigned through this indexer.
  /// </summary>
  UploadFieldInfo this[string field_name] { get; }

  void Add(UploadFieldInfo upload_field);
}
