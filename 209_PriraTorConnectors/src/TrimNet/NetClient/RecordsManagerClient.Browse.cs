/*
 * Adds to RecordsManagerClient the operations that open selection and editing dialogs over the
 * database held in _database, each owned by the window handle passed in. Most Browse methods build
 * a TrimMainObjectSearch for one object type, hand it to ObjectSelector for a single or multiple
 * pick, and convert the picked SDK object into an Info type. Failures are logged as warnings and
 * turned into null, or into an error result for BrowseContainerRecordUI and
 * DisplayRecordPropertiesForEdit. Callers must therefore check the return value rather than catch
 * exceptions.
 */
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.NetClient
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        public LookupSetInfo BrowseLookupSets(nint parent_handle)
        {
            try
            {
                // The search covers every lookup set in the database, with no further clauses, and
                // the dialog lets the user pick one.
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.LookupSet);
                return LookupSetInfo.FromLookupSet((LookupSet)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public RecordTypeInfo BrowseRecordTypes(RecordTypeFilters filter, nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.RecordType);
                // Only ContainerTypes selects purpose 10; every other filter value, including the
                // default, uses purpose 3.
                if (filter != default(RecordTypeFilters) && filter == RecordTypeFilters.ContainerTypes)
                {
                    search.SetPurpose(10);
                }
                else
                {
                    search.SetPurpose(3);
                }

                // SelectAll is called here and in BrowseSecurityCaveats and BrowseSecurityLevels,
                // but not in the other searches in this class.
                search.SelectAll();
                return RecordTypeInfo.FromRecordType((RecordType)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public ScheduleInfo BrowseRetentionSchedules(nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.Schedule);
                return ScheduleInfo.FromSchedule((Schedule)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public SecurityCaveatInfo[] BrowseSecurityCaveats(nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.SecurityCaveat);
                search.SelectAll();
                // SelectMany lets the user pick several caveats, each converted in the loop below.
                var results = ObjectSelector.SelectMany(parent_handle, search);
                var list = new List<SecurityCaveatInfo>();

                // A null selection gives an empty array, while an exception gives null, so callers
                // can tell the two cases apart.
                if (results != null)
                {
                    foreach (SecurityCaveat item in results)
                    {
                        Logger.LogDebug("Parsing SecurityCaveat item");
                        list.Add(SecurityCaveatInfo.FromSecurityCaveat(item));
                    }
                }

                return list.ToArray();
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public SecurityLevelInfo BrowseSecurityLevels(nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.SecurityLevel);
                search.SelectAll();
                return SecurityLevelInfo.FromSecurityLevel((SecurityLevel)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public WorkflowTemplateInfo BrowseWorkflowTemplates(nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.WorkflowTemplate);
                return WorkflowTemplateInfo.FromWorkflowTemplate((WorkflowTemplate)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public WorkflowTemplateInfo GetWorkflowTemplate(string template_name)
        {
            try
            {
                // This looks the template up by name through the SDK constructor instead of a
                // dialog. Any exception from the lookup or the conversion returns null.
                return WorkflowTemplateInfo.FromWorkflowTemplate(new WorkflowTemplate(_database, template_name));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public LocationInfo GetLocation(string location_name)
        {
            try
            {
                return LocationInfo.FromLocation(new Location(_database, location_name));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public LocationInfo GetLocationByUri(long location_uri)
        {
            try
            {
                // The long is cast to TrimURI so that the constructor which loads by unique
                // identifier is chosen instead of the one that takes a name.
                return LocationInfo.FromLocation(new Location(_database, (TrimURI)location_uri));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public RecordInfo BrowseRecords(string filter_file_types, nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);

                // The document-record clause is always added. The file-type clause is added only
                // for a non-null, non-empty filter, and the filter string is passed unchanged as
                // its criteria. Both clauses go into the same search.
                var documents_filter = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.DocumentRecord);
                search.AddSearchClause(documents_filter);

                if (!string.IsNullOrEmpty(filter_file_types))
                {
                    var custom_filter = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.DocumentFileType);
                    custom_filter.SetCriteriaFromString(filter_file_types);
                    search.AddSearchClause(custom_filter);
                }

                return RecordInfo.FromRecord((Record)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public ClientResult<RecordInfo> BrowseContainerRecordUI(nint parent_handle)
        {
            try
            {
                // Unlike the other browse methods, this one returns the exception inside the
                // result instead of replacing it with null.
                return ClientResult.Success(RecordInfo.FromRecord(ObjectSelector.SelectContainerRecord(parent_handle, _database, null, null)));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error<RecordInfo>(ex);
            }
        }

        public string BrowseLookupSetItems(string lookup_set_name, nint parent_handle)
        {
            try
            {
                // The search is scoped to the items of the named lookup set. Only the selected
                // item's Name is returned, or null when SelectOne returns null.
                var search = new TrimMainObjectSearch(new LookupSet(_database, lookup_set_name));
                return ObjectSelector.SelectOne(parent_handle, search)?.Name;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public RecordSearchInfo BrowseRecordSearches(nint parent_handle)
        {
            try
            {
                var search = new TrimMainObjectSearch(_database, BaseObjectTypes.SavedSearch);
                return RecordSearchInfo.FromRecordSearch((SavedSearch)ObjectSelector.SelectOne(parent_handle, search));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        // Added to support TRIM version 8.2 that does not support the DisplayEditRecordPropertiesDialog method.
        public DisplayRecordPropertiesForEditResult DisplayRecordPropertiesForEdit(RecordHandle record_handle, IntPtr parent_window_handle)
        {
            try
            {
                Record record;

                // The URI takes precedence when present; the record number is used only when Uri
                // is null.
                if (record_handle.Uri != null)
                {
                    Logger.LogInformation($"Getting record by uri '{record_handle.Uri}'");
                    record = new Record(_database, (TrimURI)record_handle.Uri);
                }
                else
                {
                    Logger.LogInformation("Getting record by number '" + record_handle.Number + "'");
                    record = new Record(_database, record_handle.Number);
                }

                if (record == null)
                {
                    Logger.LogWarning("Could not find record");
                    return new DisplayRecordPropertiesForEditResult(TrimActionResult.Error, "Could not find record.");
                }

                Logger.LogInformation("Displaying properties UI");
                // EditModal's return value decides the outcome: true saves the record and checks
                // its error code, while false reports Cancel without saving.
                if (PropertyEditor.EditModal(parent_window_handle, record))
                {
                    Logger.LogInformation("Saving record changes");
                    record.Save();

                    // A zero ErrorCode after Save counts as success; any other code returns Error
                    // with the record's message.
                    if (record.Error.ErrorCode == 0)
                    {
                        return new DisplayRecordPropertiesForEditResult(TrimActionResult.Success, null);
                    }
                    else
                    {
                        Logger.LogWarning($"Save failed - {record.ErrorMessage} [{record.Error.ErrorCode}]");
                        // This path returns Error along with the error message, so callers can
                        // see the save failure from the result code.
                        return new DisplayRecordPropertiesForEditResult(TrimActionResult.Error, record.ErrorMessage);
                    }
                }
                else
                {
                    Logger.LogInformation("User cancelled dialog");
                    return new DisplayRecordPropertiesForEditResult(TrimActionResult.Cancel, null);
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                // Exceptions, including any from loading or saving the record, become an Error
                // result that carries only the exception message.
                return new DisplayRecordPropertiesForEditResult(TrimActionResult.Error, ex.Message);
            }
        }

        /// <summary>
        /// Pairs a logical operator with a predicate on a string.
        /// </summary>
        private struct TitleMatchFilter
        {
            public LogicalOperators LogicalOperator { get; set; }
            public Func<string, bool> Predicate { get; set; }
        }

        private class NewContainerField
        {
            public string Name { get; set; }
            public string Type { get; set; }
            public string Value { get; set; }
            public bool Processed { get; set; }
        }

        /// <summary>
        /// Ignore is listed first, so it is the value of default(FinaliseOptions).
        /// </summary>
        private enum FinaliseOptions
        {
            Ignore,
            DontFinalise,
            Finalise
        }
    }
}
