/*
 * Opens TRIM SDK selection dialogs parented to a window handle from the caller, and converts the
 * chosen SDK object into the connector's own info models through their FromX factory methods. It
 * also does a few direct lookups by name or uri, and offers a record-properties edit that saves
 * the record. Each public method builds a collection or search from the shared _database
 * connection, and may filter or preselect it. It then calls ChooseOneUI or ChooseManyUI and
 * converts what comes back. Exceptions are caught and logged as warnings, then returned as null,
 * an error ClientResult or an error result object, so a null return can mean either no selection
 * or an error. Lookup-set item browsing takes one of two SDK paths, chosen by the database's
 * SdkVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.HPRecordsManager.Library.Constants;
using PriraTor.Connectors.HPRecordsManager.Library.Models;
using PriraTor.Connectors.HPRecordsManager.Library.Models.RecordsManager;
using HP.RecordsManager;
using Interop.TRIMSDK;


// alias to allow use of non-v85 types - those types used will be those in this version of the SDK
using Database = Interop.TRIMSDK.Database;
using Classification = Interop.TRIMSDK.Classification;
using ActionDef = Interop.TRIMSDK.ActionDef;
using SecurityLevel = Interop.TRIMSDK.SecurityLevel;
using SecurityCaveat = Interop.TRIMSDK.SecurityCaveat;
using Schedule = Interop.TRIMSDK.Schedule;
using WorkflowTemplate = Interop.TRIMSDK.WorkflowTemplate;
using Field = Interop.TRIMSDK.Field;
using Location = Interop.TRIMSDK.Location;
using LookupSet = Interop.TRIMSDK.LookupSet;
using RecordType = Interop.TRIMSDK.RecordType;
using Record = Interop.TRIMSDK.Record;
using RecordSearch = Interop.TRIMSDK.RecordSearch;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    /// <summary>
    /// Provides access to an instance of Records Manager
    /// </summary>
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        #region "browse" methods

        /// <summary>
        /// Prompt the user with the TRIM classification browse dialog
        /// </summary>
        public IRecordInfo BrowseContainersByClassification(IntPtr parent_handle)
        {
            try
            {
                var classifications = (IClassifications)_database.MakeClassifications();
                // Limits the classifications offered in the dialog to those with the
                // record-selection purpose.
                classifications.SetPurposeFilter(cpClassificationPurpose.cpRecordSelection);
                classifications.SelectAll();
                // Every dialog in this file takes the window handle as an int. An explicit
                // IntPtr-to-int conversion throws OverflowException when the handle does not fit
                // in 32 bits, and the catch then returns null.
                var selected_classification = classifications.ChooseOneUI((int)parent_handle);

                // The records in the selected classification are searched and the user picks one
                // of them. If the user cancels the dialog, selected_classification is likely null
                // and the search throws; the catch then turns the cancel into a null return.
                var search = _database.NewRecordSearch();
                search.AddClassificationClause(selected_classification);
                return RecordInfo.FromRecord(search.GetRecords().ChooseOneUI((int)parent_handle));
            }
            catch (Exception ex)
            {
                // Each catch in this file passes the exception and also its full ToString text as
                // the message, so the stack trace appears in the log text itself.
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// With no saved search name, this starts a fresh search limited to the containers tray;
        /// otherwise it loads the named saved search. The user then edits the query. Only if
        /// EditQueryUI returns true are the matching records shown for picking one; a false return
        /// gives null without a log entry.
        /// </summary>
        public IRecordInfo BrowseContainersByQuery(string saved_search_name, IntPtr parent_handle)
        {
            try
            {
                RecordSearch search = null;
                if (string.IsNullOrEmpty(saved_search_name))
                {
                    search = _database.NewRecordSearch();
                    search.AddTrayClause(ttTrayType.ttContainers);
                }
                else
                {
                    // If the name matches no saved search, GetRecordSearch either throws or hands
                    // back nothing that can be used, so the next call fails. Either way the catch
                    // returns null.
                    search = _database.GetRecordSearch(saved_search_name);
                }
                // The query editor opens on the search prepared above, so the default tray clause
                // or the saved search's criteria are its starting point.
                if (search.EditQueryUI((int)parent_handle))
                {
                    return RecordInfo.FromRecord(search.GetRecords().ChooseOneUI((int)parent_handle));
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same flow as BrowseContainersByQuery, except that the default search draws from the
        /// documents tray rather than the containers tray.
        /// </summary>
        public IRecordInfo BrowseRecordsByQuery(string saved_search_name, IntPtr parent_handle)
        {
            try
            {
                RecordSearch search = null;
                if (string.IsNullOrEmpty(saved_search_name))
                {
                    search = _database.NewRecordSearch();
                    search.AddTrayClause(ttTrayType.ttDocuments);
                }
                else
                {
                    search = _database.GetRecordSearch(saved_search_name);
                }
                if (search.EditQueryUI((int)parent_handle))
                {
                    return RecordInfo.FromRecord(search.GetRecords().ChooseOneUI((int)parent_handle));
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with the TRIM action browse dialog
        /// </summary>
        public IActionInfo BrowseActions(IntPtr parent_handle)
        {
            try
            {
                var action_defs = _database.MakeActionDefs();
                // Like the security level and caveat dialogs, this calls SelectAll before showing
                // the chooser; the schedule, lookup set and workflow template dialogs do not.
                action_defs.SelectAll();
                var ad = action_defs.ChooseOneUI((int)parent_handle);

                return ActionInfo.FromActionDef(ad);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with the TRIM location browse dialog
        /// </summary>
        public ILocationInfo BrowseLocations(LocationDialogOptions dialog_options, IntPtr parent_handle)
        {
            try
            {
                var locations = _database.MakeLocations();

                // Logs each of the four visibility flags at debug level before they are passed to
                // SetStatusFilter below.
                Logger.LogDebug(string.Format("Active={0}", dialog_options.ShowActiveLocations));
                Logger.LogDebug(string.Format("Inactive={0}", dialog_options.ShowInactiveLocations));
                Logger.LogDebug(string.Format("Internal={0}", dialog_options.ShowInternalLocations));
                Logger.LogDebug(string.Format("External={0}", dialog_options.ShowExternalLocations));

                // set initial selections
                switch (dialog_options.InitialSelection)
                {
                    // Any InitialSelection other than SelectAll or SelectFavourites matches no
                    // case, so the collection reaches the filter and the dialog with no selection
                    // call made on it.
                    case LocationSelections.SelectAll:
                        locations.SelectAll();
                        break;
                    case LocationSelections.SelectFavourites:
                        locations.SelectFavorites();
                        break;
                }

                if (_database.SdkVersion < 71)
                {
                    Logger.LogInformation("Setting Location status filter for SDK version " + _database.SdkVersion);
                    locations.SetStatusFilter(
                            dialog_options.ShowActiveLocations,
                            dialog_options.ShowInactiveLocations,
                            dialog_options.ShowInternalLocations,
                            dialog_options.ShowExternalLocations,
                            true
                        );
                }
                else
                {
                    Logger.LogInformation("Setting Location status filter for SDK version " + _database.SdkVersion);
                    locations.SetStatusFilter(
                        dialog_options.ShowActiveLocations,
                        dialog_options.ShowInactiveLocations,
                        dialog_options.ShowInternalLocations,
                        dialog_options.ShowExternalLocations,
                        true
                    );
                }

                // launch the browse dialog
                return LocationInfo.FromLocation(locations.ChooseOneUI((int)parent_handle));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with the TRIM location browse dialog
        /// </summary>
        public ILocationInfo BrowseResponsibleLocations(LocationDialogOptions dialog_options, IntPtr parent_handle)
        {
            try
            {
                var locations = _database.MakeLocations();

                Logger.LogInformation("Setting Location purpose filter to WorkflowAssignee");
                // Unlike BrowseLocations, this first restricts the locations to those usable as
                // workflow assignees, before any selection or status filter is applied.
                locations.SetPurposeFilter(ptLocationPurpose.ptWorkflowAssignee);

                switch (dialog_options.InitialSelection)
                {
                    case LocationSelections.SelectAll:
                        locations.SelectAll();
                        break;
                    case LocationSelections.SelectFavourites:
                        locations.SelectFavorites();
                        break;
                }

                // Here the status filter is set with no SdkVersion check, with the same four
                // dialog flags and a trailing true.
                locations.SetStatusFilter(
                        dialog_options.ShowActiveLocations,
                        dialog_options.ShowInactiveLocations,
                        dialog_options.ShowInternalLocations,
                        dialog_options.ShowExternalLocations,
                        true
                    );

                return LocationInfo.FromLocation(locations.ChooseOneUI((int)parent_handle));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public ILookupSetInfo BrowseLookupSets(IntPtr parent_handle)
        {
            try
            {
                var lookup_sets = _database.MakeLookupSets();
                // The chooser opens on the collection as MakeLookupSets returns it, with no
                // selection or filter call first.
                var selected_lookup = lookup_sets.ChooseOneUI((int)parent_handle);

                return LookupSetInfo.FromLookupSet(selected_lookup);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user to select a record type
        /// </summary>
        public IRecordTypeInfo BrowseRecordTypes(RecordTypeFilters filter, IntPtr parent_handle)
        {
            try
            {
                var record_types = _database.MakeRecordTypes();
                // ContainerTypes applies the folder-creation filter. RecordTypes, and any other
                // enum value through default, apply the electronic-for-create filter, so an
                // unknown filter value still behaves like RecordTypes.
                switch (filter)
                {
                    case RecordTypeFilters.ContainerTypes:
                        record_types.SetFilter(rfRecordTypeFilter.rfFolderToCreateElectronic);
                        break;
                    case RecordTypeFilters.RecordTypes:
                    default:
                        record_types.SetFilter(rfRecordTypeFilter.rfElectronicForCreate);
                        break;
                }
                record_types.SelectAll();

                var selected_type = record_types.ChooseOneUI((int)parent_handle);

                return RecordTypeInfo.FromRecordType(selected_type);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with a retention schedule
        /// </summary>
        public IScheduleInfo BrowseRetentionSchedules(IntPtr parent_handle)
        {
            try
            {
                var schedules = _database.MakeSchedules();
                // The schedule chooser opens straight on the new collection, and the chosen
                // schedule is converted by ScheduleInfo.FromSchedule.
                var selected_schedule = schedules.ChooseOneUI((int)parent_handle);

                return ScheduleInfo.FromSchedule(selected_schedule);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with security caveat list
        /// </summary>
        /// <returns>An array of caveats</returns>
        public ISecurityCaveatInfo[] BrowseSecurityCaveats(IntPtr parent_handle)
        {
            try
            {
                var security_caveats = _database.MakeSecurityCaveats();
                security_caveats.SelectAll();
                // ChooseManyUI lets several caveats be picked. The loop reads items by zero-based
                // index, so a Count of 3 reads Item(0), Item(1) and Item(2). A null or empty
                // choice leaves the list empty, and an empty array, not null, is returned. Null
                // from this method therefore means only that an exception was caught.
                var selected_caveats = security_caveats.ChooseManyUI((int)parent_handle);

                var caveats = new List<ISecurityCaveatInfo>();
                if (selected_caveats != null && selected_caveats.Count > 0)
                {
                    for (int i = 0; i < selected_caveats.Count; i++)
                    {
                        Logger.LogDebug("Parsing SecurityCaveat item");
                        caveats.Add(SecurityCaveatInfo.FromSecurityCaveat(selected_caveats.Item(i)));
                    }
                }

                return caveats.ToArray();
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with the security list
        /// </summary>
        public ISecurityLevelInfo BrowseSecurityLevels(IntPtr parent_handle)
        {
            try
            {
                var security_levels = _database.MakeSecurityLevels();
                security_levels.SelectAll();
                // Only one security level can be chosen, unlike caveats; it is converted by
                // SecurityLevelInfo.FromSecurityLevel.
                var sl = security_levels.ChooseOneUI((int)parent_handle);

                return SecurityLevelInfo.FromSecurityLevel(sl);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user with the workflow template list
        /// </summary>
        public IWorkflowTemplateInfo BrowseWorkflowTemplates(IntPtr parent_handle)
        {
            try
            {
                var workflow_templates = _database.MakeWorkflowTemplates();
                // Opens the template chooser without a SelectAll call, as BrowseRetentionSchedules
                // does.
                var wt = workflow_templates.ChooseOneUI((int)parent_handle);

                return WorkflowTemplateInfo.FromWorkflowTemplate(wt);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        #endregion


        /// <summary>
        /// Get the specified workflow template
        /// </summary>
        public IWorkflowTemplateInfo GetWorkflowTemplate(string template_name)
        {
            try
            {
                // No dialog is shown. Any exception from the lookup by name or from the conversion
                // is logged and becomes null.
                var wft = _database.GetWorkflowTemplate(template_name);
                return WorkflowTemplateInfo.FromWorkflowTemplate(wft);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Get the location by name
        /// </summary>
        public ILocationInfo GetLocation(string location_name)
        {
            try
            {
                // Looks up by name through the string overload of GetLocation. GetLocationByUri
                // below uses the int overload with the same error handling.
                return LocationInfo.FromLocation(_database.GetLocation(location_name));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Get the location by uri
        /// </summary>
        public ILocationInfo GetLocationByUri(int location_uri)
        {
            try
            {
                return LocationInfo.FromLocation(_database.GetLocation(location_uri));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Prompt the user to select a record
        /// </summary>
        /// <returns>A record object, or null</returns>
        public RecordInfo BrowseRecords(string filter_file_types, IntPtr parent_handle)
        {
            try
            {
                var record_search = _database.NewRecordSearch();
                // Starts from the documents tray. The file-type filter is added only for a
                // non-empty string, so null or empty offers every document the tray search
                // returns.
                record_search.AddTrayClause(ttTrayType.ttDocuments);

                if (!string.IsNullOrEmpty(filter_file_types))
                {
                    record_search.FilterFileTypes(filter_file_types);
                }

                // Unlike BrowseRecordsByQuery, no query editor is shown: the tray results go
                // straight to the chooser.
                var selected_rec = record_search.GetRecords().ChooseOneUI((int)parent_handle);

                return RecordInfo.FromRecord(selected_rec);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        public ClientResult<RecordInfo> BrowseContainerRecordUI(IntPtr parent_handle)
        {
            try
            {
                // Hands the whole container pick to the SDK's own dialog, passing an empty string
                // and null as its remaining arguments. Unlike the other browse methods, a failure
                // comes back as an error ClientResult carrying the exception instead of null.
                var record = _database.GetContainerRecordUI((int)parent_handle, "", null);
                return ClientResult.Success(RecordInfo.FromRecord(record));
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return ClientResult.Error<RecordInfo>(ex);
            }
        }

        public string BrowseLookupSetItems(string lookup_set_name, IntPtr parent_handle)
        {
            try
            {
                // Version 82 and later search lookup items by set; earlier versions read the set's
                // CdsLookupItems directly. For example, SdkVersion 85 takes the new path and 71
                // takes the old one. Neither helper catches, so both rely on this try.
                if (_database.SdkVersion >= 82)
                {
                    return BrowseLookupSetItemsNew(lookup_set_name, parent_handle);
                }
                else
                {
                    return BrowseLookupSetItemsOld(lookup_set_name, parent_handle);
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }
        
        private string BrowseLookupSetItemsOld(string lookup_set_name, IntPtr parent_handle)
        {
            var lookup = _database.GetLookupSet(lookup_set_name);
            // The null-conditional yields a null name when the chooser returns no item, instead of
            // throwing.
            var affiliation = lookup.CdsLookupItems.ChooseOneUI((int)parent_handle);
            return affiliation?.Name;
        }
        
        /// <summary>
        /// Prompt the user with the TRIM location browse dialog - displays only LookupItems for the given LookupSet
        /// </summary>
        /// <returns>The selected LookupItem.Name</returns>
        private string BrowseLookupSetItemsNew(string lookup_set_name, IntPtr parent_handle)
        {
           
            // Casting the shared _database to the version-82 interop Database exposes
            // MakeLookupItems. This path runs only when SdkVersion is 82 or higher, and a failed
            // cast throws InvalidCastException into the caller's catch.
            var db82 = (Interop.TRIMSDK82.Database)_database;
            var lookup_set = db82.GetLookupSet(lookup_set_name);
            var lookups = db82.MakeLookupItems();
            // The search string is built from the Name the SDK returns for the set; for a set
            // named Regions it becomes set:Regions, so only that set's items are listed.
            lookups.SearchString = string.Format("set:{0}", lookup_set.Name);
            var selected_lookup_item = lookups.ChooseOneUI((int)parent_handle);

            return selected_lookup_item?.Name;
        }

        public IRecordSearchInfo BrowseRecordSearches(IntPtr parent_handle)
        {
            try
            {
                var record_searches = _database.MakeRecordSearches();
                // Lists the saved record searches; the chosen one is converted by
                // RecordSearchInfo.FromRecordSearch.
                var saved_search = record_searches.ChooseOneUI((int)parent_handle);

                return RecordSearchInfo.FromRecordSearch(saved_search);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Display the UI for the specifiec record
        /// </summary>
        public DisplayRecordPropertiesForEditResult DisplayRecordPropertiesForEdit(RecordHandle record_handle, IntPtr parent_window_handle)
        {
            try
            {
                Record record = null;

                // Uri takes priority, so when both Uri and Number are set, Number is ignored. When
                // neither is set, GetRecord is called with a null Number.
                if ( record_handle.Uri != null)
                {
                    Logger.LogInformation($"Getting record by uri '{record_handle.Uri}'");
                    record = _database.GetRecord(record_handle.Uri.Value);
                }
                else
                {
                    Logger.LogInformation(@"Getting record by number '" + record_handle.Number + @"'");
                    record = _database.GetRecord(record_handle.Number);
                }
             
                // A null from either lookup gives an Error result with a fixed message rather than
                // an exception.
                if (record == null)
                {
                    Logger.LogWarning("Could not find record");
                    return new DisplayRecordPropertiesForEditResult(TrimActionResult.Error, "Could not find record.");
                }

                Logger.LogInformation("Displaying properties UI");
                // Save runs only when PropertiesUI returns true. A false return gives a Cancel
                // result, and the record is not saved.
                if (record.PropertiesUI((int)parent_window_handle))
                {
                    Logger.LogInformation(@"Saving record changes");
                    // Success after Save is judged by ErrorCode. A value of 0 returns Success; any
                    // other value is logged with the record's message and returns Error carrying
                    // that message.
                    record.Save();

                    // check error code
                    if (record.ErrorCode == 0)
                    {
                        return new DisplayRecordPropertiesForEditResult(TrimActionResult.Success);

                    }
                    else
                    {
                        Logger.LogWarning($"Save failed - {record.ErrorMessage} [{record.ErrorCode}]");
                        return new DisplayRecordPropertiesForEditResult(TrimActionResult.Error, record.ErrorMessage);
                    }
                }
                else
                {
                    Logger.LogInformation("User cancelled dialog");
                    return new DisplayRecordPropertiesForEditResult(TrimActionResult.Cancel);
                }

            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                // Exceptions from the lookup, the dialog or Save become an Error result carrying
                // ex.Message, so every path through this method returns a non-null result.
                return new DisplayRecordPropertiesForEditResult(TrimActionResult.Error, ex.Message);
            }
        }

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

        private enum FinaliseOptions
        {
            /// <summary>
            /// Ignore is 0, the enum's default value, so an unassigned FinaliseOptions field reads
            /// as Ignore.
            /// </summary>
            Ignore = 0,
            DontFinalise = 1,
            Finalise = 2
        }
    }
}
