/*
 * Runs searches and interactive pickers against the records-management SDK database held in
 * _database. The public SearchForLocations and SearchForRecords call private overloads that turn
 * each SearchFilter into a TrimSearchClause chosen by the filter's field name, run the
 * TrimMainObjectSearch, and collect up to max_results SDK objects, which the public methods then
 * convert into the library's Info types. Search failures come back as false plus an error message
 * rather than as exceptions. The Browse methods build a search, pass it to ObjectSelector to show
 * a selection dialog owned by the given window handle, and convert the one chosen object,
 * returning null when an exception is caught. Dispose releases the connection through Disconnect
 * on its first call only.
 */
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using TRIM.SDK;
using ActionInfo = PriraTor.Connectors.TrimNet.Library.ActionInfo;
using ClassificationInfo = PriraTor.Connectors.TrimNet.Library.ClassificationInfo;
using LocationInfo = PriraTor.Connectors.TrimNet.Library.LocationInfo;
using Record = TRIM.SDK.Record;
using RecordInfo = PriraTor.Connectors.TrimNet.Library.RecordInfo;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.TrimNet.NetClient;

/// <summary>
///     .NET client for EDRMS Records Manager
/// </summary>
public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
{
    /// <summary>
    ///     Search for locations
    /// </summary>
    /// <param name="search_filters"></param>
    /// <param name="max_results"></param>
    /// <param name="search_results"></param>
    /// <param name="error_message"></param>
    /// <returns></returns>
    public bool SearchForLocations(
        List<SearchFilter> search_filters, 
        int max_results, 
        out List<LocationInfo> search_results,
        out string error_message)
    {
        // Delegates to the private overload, which does all clause building and SDK iteration and
        // fills error_message in both outcomes, so this wrapper only converts the results.
        if (SearchForLocations(search_filters, max_results, out List<Location> sdk_results, out error_message))
        {
            // Each SDK Location is mapped through LocationInfo.FromLocation; the result list keeps
            // the SDK iteration order and is never longer than the private overload's list.
            search_results = sdk_results.Select(location => LocationInfo.FromLocation(location)).Cast<LocationInfo>().ToList();

            return true;
        }

        // On failure the caller gets a null list rather than an empty one, so callers must check
        // the boolean before using search_results.
        search_results = null;

        return false;
    }

    /// <summary>
    ///     Search for locations using filters
    /// </summary>
    /// <param name="search_filters"></param>
    /// <param name="max_results"></param>
    /// <param name="search_results"></param>
    /// <param name="error_message"></param>
    /// <returns>
    ///     True if successful, false if not
    /// </returns>
    private bool SearchForLocations(List<SearchFilter> search_filters, int max_results, 
        out List<Location> search_results,
        out string error_message)
    {
        // Both out parameters are set before the try so every return path, including the early
        // return for an invalid field, leaves them assigned.
        search_results = null;

        error_message = "";

        try
        {
            Logger.LogInformation("Creating locations search");

            // create the search
            var location_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Location);

            // Filters are applied in list order, and each one adds exactly one clause to
            // location_search; no And or Or call is made between them.
            for (var index = 0; index < search_filters.Count(); index++)
            {

                var search_filter = search_filters.ElementAt(index);

                // The LogicalOperator is read only to log this warning; it has no other effect on
                // the location query.
                if (search_filter.LogicalOperator == LogicalOperators.Or)
                {
                    Logger.LogWarning("Logical operator 'Or' is not supported by the SDK for Location queries, forcing to 'And' instead");
                }

                Logger.LogInformation($"Adding clause: Field={search_filter.Field} Operator={search_filter.Operator} Value={search_filter.Value}");

                // The field name is matched case-insensitively, so "name", "Name" and "NAME" all
                // take the LocationForm clause; any name not listed falls to the default branch
                // and is treated as a field definition name.
                switch (search_filter.Field.ToUpper())
                {
                    case "NAME":

                        var name_clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationForm);

                        name_clause.SetCriteriaFromString(search_filter.Value);

                        location_search.AddSearchClause(name_clause);

                        // continue and break behave the same here, because nothing follows the
                        // switch inside the loop body.
                        continue;

                    case "IDNUMBER":

                        // add a search clause
                        var id_number_clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationIDNumber);

                        id_number_clause.SetCriteriaFromString(search_filter.Value);

                        location_search.AddSearchClause(id_number_clause);

                        continue;

                    case "LOGINNAME":

                        var login_name_clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationLoginName);

                        login_name_clause.SetCriteriaFromString(search_filter.Value);

                        location_search.AddSearchClause(login_name_clause);

                        continue;

                    case "EMAILADDRESS":

                        var email_address = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationEMailAddress);

                        email_address.SetCriteriaFromString(search_filter.Value);

                        location_search.AddSearchClause(email_address);

                        continue;

                    case "URI":
                        var uri_clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationUri);

                        uri_clause.SetCriteriaFromString(search_filter.Value);

                        location_search.AddSearchClause(uri_clause);

                        continue;

                    default:

                        // Unknown field names are looked up as field definitions by name; the
                        // filter value's meaning then depends on that definition's format.
                        var field_def = new FieldDefinition(_database, search_filter.Field);

                        if (field_def == null)
                        {
                            Logger.LogWarning("Invalid location search field detected - {Field}", search_filter.Field);
                            error_message = "Invalid location search field detected - " + search_filter.Field;

                            return false;
                        }

                        // if it's a location custom field check if we are searching for ourselves
                        if (field_def.Format == UserFieldFormats.Object)
                        {
                            // For an object-valued field that points at locations, the value is a
                            // location string rather than plain search text, so the URI is pulled
                            // out of it and used as the criteria.
                            if (field_def.ObjectType == BaseObjectTypes.Location)
                            {
                                // Only the URI output of GetInfoFromLocationString is kept; the
                                // first output is discarded.
                                CommonFunctions.GetInfoFromLocationString(search_filter.Value, out _, out var uri);
                                var user_field_clause = new TrimSearchClause(_database, BaseObjectTypes.Location, field_def);
                                user_field_clause.SetCriteriaFromSingleUri(uri);
                                location_search.AddSearchClause(user_field_clause);
                                // break leaves the switch here so the generic string clause below
                                // is not added as a second clause for the same filter.
                                break;
                            }
                        }

                        // Every other field definition, including object fields of non-location
                        // types, gets its criteria from the raw filter value string.
                        var clause = new TrimSearchClause(_database, BaseObjectTypes.Location, field_def);

                        clause.SetCriteriaFromString(search_filter.Value);

                        location_search.AddSearchClause(clause);

                        break;
                }
            }

            Logger.LogInformation("Starting location search");

            Logger.LogInformation("Count = {Count}", location_search.Count);


            // The list is created only after all clauses have been added, so an exception while
            // building clauses leaves search_results null.
            search_results = new List<Location>();

            // iterate over the list, skipping rows
            foreach (Location location in location_search)
            {
                search_results.Add(location);

                // The limit is checked after adding, so at least one location is returned when any
                // match: with max_results = 0 the first location is added, Count becomes 1, 1 >= 0
                // and the loop stops with one item.
                if (search_results.Count >= max_results) break;
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any SDK or parsing exception is logged in full and its Message is returned to the
            // caller; search_results stays null, or holds whatever was collected if the failure
            // came during iteration.
            Logger.LogWarning(ex, ex.ToString());

            error_message = ex.Message;

            return false;
        }
    }

    /// <summary>
    ///     Search for records
    /// </summary>
    /// <param name="record_type_filters"></param>
    /// <param name="search_filters"></param>
    /// <param name="max_results"></param>
    /// <param name="search_results"></param>
    /// <param name="error_message"></param>
    /// <returns></returns>
    public bool SearchForRecords(
        IEnumerable<string> record_type_filters, 
        List<SearchFilter> search_filters, 
        int max_results, 
        out List<RecordInfo> search_results, 
        out string error_message)
    {
        // Passes exact_title_matching = false, so this public path never builds the client-side
        // title predicates; only the SDK's own title clause filters titles.
        if (SearchForRecords(record_type_filters, search_filters, max_results, false, out var sdk_results, out error_message))
        {
            // Each SDK Record is converted with RecordInfo.FromRecord in iteration order.
            search_results =  sdk_results.Select(record => RecordInfo.FromRecord(record)).ToList();

            return true;
        }

        // As with locations, failure yields a null list and the message set by the private
        // overload.
        search_results = null;

        return false;
    }

    /// <summary>
    ///     Search records
    /// </summary>
    /// <param name="record_type_filters"></param>
    /// <param name="search_filters"></param>
    /// <param name="max_results"></param>
    /// <param name="exact_title_matching"></param>
    /// <param name="search_results"></param>
    /// <param name="error_message"></param>
    /// <returns></returns>
    private bool SearchForRecords(IEnumerable<string> record_type_filters, List<SearchFilter> search_filters, int max_results, bool exact_title_matching,
        out List<Record> search_results, out string error_message)
    {
        search_results = null;

        error_message = "";

        try
        {
            Logger.LogInformation("Creating record search");

            // create the search
            var record_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);

            // Filters are cleared before the record-type filter clauses are added, so only the
            // types given in record_type_filters restrict the search.
            record_search.ClearFilters();

            // A null or empty record_type_filters means no type restriction at all; each listed
            // type adds its own filter clause.
            if (record_type_filters != null && record_type_filters.Any())
            {
                foreach (var record_type in record_type_filters)
                {
                    Logger.LogInformation("Setting record type filter = {TypeFilter}", record_type);

                    // Each name is resolved with the all-records filter, then passed as an object
                    // criteria on the RecordType clause.
                    var type = GetRecordType(record_type, RecordTypeFilter.kAllRecords);

                    var record_type_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordType);

                    record_type_clause.SetCriteriaFromObject(type);

                    record_search.AddFilterClause(record_type_clause);
                }
            }

            // Holds client-side title checks that run against each returned record after the SDK
            // search, used only when exact_title_matching is true.
            var title_match_filters = new List<TitleMatchFilter>();

            for (var index = 0; index < search_filters.Count(); index++)
            {
                var search_filter = search_filters.ElementAt(index);

                Logger.LogInformation("Adding clause: Field={Field} Operator={Operator} Value={Value}",
                    search_filter.Field, search_filter.Operator, search_filter.Value);

                // add a search clause for each filter 
                switch (search_filter.Field.ToUpper())
                {
                    // NUMBER and LONGNUMBER share one branch and both search the record number
                    // clause.
                    case "NUMBER":
                    case "LONGNUMBER":

                        var number_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordNumber);

                        number_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(number_clause);

                        break;

                    case "BARCODE":

                        // The barcode clauses take their clause id from a property definition
                        // rather than a fixed SearchClauseIds value.
                        var barcode = new PropertyDef(PropertyIds.ExternalDocumentNumber2);

                        var barcode_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, barcode.SearchClauseId);

                        barcode_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(barcode_clause);

                        break;

                    case "INTERNALBARCODE":

                        var int_barcode = new PropertyDef(PropertyIds.InternalBarcode);

                        var int_barcode_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, int_barcode.SearchClauseId);

                        int_barcode_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(int_barcode_clause);

                        break;

                    case "EXTERNALID":

                        var externalid_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordExternalDocumentNumber);

                        externalid_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(externalid_clause);

                        break;

                    case "URI":

                        var uri_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordUri);

                        uri_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(uri_clause);

                        break;

                    case "CONTAINER":
                        // GetRecord is called with the value before the clause is built; its
                        // result is not used afterwards, but any exception it throws ends the
                        // search through the catch below.
                        var container_test = GetRecord(search_filter.Value);

                        var container_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecContainerRecUri);

                        container_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(container_clause);

                        break;

                    case "CONTAINEREX":
                        var containerex_test = GetRecord(search_filter.Value);

                        var containerex_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecContainerExRecUri);

                        containerex_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(containerex_clause);

                        break;

                    case "DATECREATED":

                        // The value is parsed with ConvertToDate and its time cleared, and the
                        // same date is used as both ends of the range, so the clause covers that
                        // one calendar day.
                        var date_created = new TrimDateTime(search_filter.Value.ConvertToDate());

                        date_created.ClearTime();

                        var date_created_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordDateCreated);

                        date_created_clause.SetCriteriaFromDateRange(date_created, date_created);

                        record_search.AddSearchClause(date_created_clause);

                        break;

                    case "DATECLOSED":

                        // The literal BLANK, compared after trimming and upper-casing, is not
                        // parsed as a date; a cleared TrimDateTime is used as both bounds instead.
                        if (search_filter.Value.Trim().ToUpperInvariant() == "BLANK")
                        {
                            var date_closed_empty = new TrimDateTime();

                            date_closed_empty.Clear();

                            var date_closed_clause_empty = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordDateClosed);

                            date_closed_clause_empty.SetCriteriaFromDateRange(date_closed_empty, date_closed_empty);

                            record_search.AddSearchClause(date_closed_clause_empty);
                        }
                        else
                        {
                            var date_closed = new TrimDateTime(search_filter.Value.ConvertToDate());

                            date_closed.ClearTime();

                            var date_closed_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordDateClosed);

                            date_closed_clause.SetCriteriaFromDateRange(date_closed, date_closed);

                            record_search.AddSearchClause(date_closed_clause);
                        }

                        break;

                    case "TITLE":

                        var title_clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordTitle);

                        title_clause.SetCriteriaFromString(search_filter.Value);

                        record_search.AddSearchClause(title_clause);

                        // check if we need to do exact title matching
                        if (!search_filter.Operator.Equals("ContainsWords", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Client-side title checks are added only when exact matching is on
                            // and the operator is not ContainsWords, compared case-insensitively;
                            // the SDK title clause above is added in every case.
                            if (exact_title_matching)
                            {
                                // The lambda captures this iteration's search_filter, which is
                                // declared inside the loop body, so each predicate keeps its own
                                // operator and value.
                                title_match_filters.Add(new TitleMatchFilter
                                {
                                    LogicalOperator = search_filter.LogicalOperator,
                                    Predicate = title => TextMatchFound(search_filter.Operator, title, search_filter.Value)
                                });
                            }
                        }

                        break;

                    default:

                        // As in the location search, unknown field names are treated as field
                        // definition names.
                        var field_def = new FieldDefinition(_database, search_filter.Field);

                        if (field_def == null)
                        {
                            Logger.LogWarning("Invalid record search field detected - {Field}", search_filter.Field);
                            error_message = "Invalid record search field detected - " + search_filter.Field;

                            return false;
                        }

                        var clause = new TrimSearchClause(_database, BaseObjectTypes.Record, field_def);

                        // Object fields that refer to locations take a location string, from which
                        // only the URI is used; every other field uses the value string directly.
                        if (field_def.Format == UserFieldFormats.Object && field_def.ObjectType == BaseObjectTypes.Location)
                        {
                            CommonFunctions.GetInfoFromLocationString(search_filter.Value, out _, out var uri);
                            clause.SetCriteriaFromSingleUri(uri);
                        }
                        else
                        {
                            clause.SetCriteriaFromString(search_filter.Value);
                        }

                        record_search.AddSearchClause(clause);

                        break;
                }

                // check if we are joining clauses
                if (index > 0)
                {
                    // Runs for every filter after the first, and joins the clause just added using
                    // that filter's own operator. For filters A, B (Or) and C (And) the calls run
                    // A, B, Or, C, And. The first filter's LogicalOperator is never read, and
                    // values other than And and Or add no join.
                    switch (search_filter.LogicalOperator)
                    {
                        case LogicalOperators.And:

                            Logger.LogInformation("Adding 'And' operator");

                            record_search.And();
                            break;

                        case LogicalOperators.Or:

                            Logger.LogInformation("Adding 'Or' operator");

                            record_search.Or();
                            break;
                    }
                }
            }


            // fetch the results
            search_results = new List<Record>();

            // record_counter counts every record the SDK yields and skip_counter the ones rejected
            // by title checks; both are used only in the log line after the loop.
            var record_counter = 0;

            var skip_counter = 0;

            Logger.LogInformation("Iterating search results");

            foreach (Record record in record_search)
            {
                // set flag for whether this record will be returned as a result
                var include_result = true;

                // increment the record count
                record_counter++;

                // handle the exact title matches
                if (exact_title_matching && title_match_filters.Any())
                {
                    foreach (
                        var logic_result_pair in title_match_filters)
                    {
                        // include_result starts true and each predicate is folded in by its
                        // operator. Example: an And Equals check that fails makes it false, and a
                        // later Or Contains check that passes makes it true again. With only Or
                        // checks the flag stays true, because it begins true.
                        switch (logic_result_pair.LogicalOperator)
                        {
                            case LogicalOperators.And:

                                // &= keeps the record only if this check and every earlier result
                                // held.
                                include_result &= logic_result_pair.Predicate(record.Title);

                                break;

                            case LogicalOperators.Or:

                                // |= lets a passing check restore a record that an earlier And
                                // check rejected.
                                include_result |= logic_result_pair.Predicate(record.Title);

                                break;
                        }
                    }
                }

                // check whether to finish with this record
                if (include_result)
                {
                    // Rejected records are not added, so they do not count toward max_results.
                    search_results.Add(record);
                }
                // increment the skip counter
                else skip_counter++;

                // The limit counts kept records only, so many rejected records can be read before
                // the loop stops; as with locations, max_results of 0 or less still returns the
                // first kept record.
                if (search_results.Count >= max_results) break;
            }

            // Logged once after iteration: total records read and how many the title checks
            // dropped.
            Logger.LogInformation("Iterated {RecordCount} search results, {SkipCount} were skipped", record_counter, skip_counter);

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());

            error_message = ex.Message;

            return false;
        }
    }

    /// <summary>
    ///     determines whether the source text matches the search string based on the operator
    /// </summary>
    /// <param name="match_type"></param>
    /// <param name="search_text"></param>
    /// <param name="search_string"></param>
    /// <returns></returns>
    private bool TextMatchFound(string match_type, string search_text, string search_string)
    {
        // "Contains" is matched case-insensitively with the current culture; any other operator,
        // including misspelt ones, falls through to the case-insensitive Equals below.
        if (match_type.Equals("Contains", StringComparison.CurrentCultureIgnoreCase))
        {
            return search_text.Contains(search_string, StringComparison.CurrentCultureIgnoreCase);
        }
        
        // else assume Equals
        return search_text.Equals(search_string, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    ///     IDisposable support
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        // _isDisposed makes repeated Dispose calls do nothing after the first.
        if (!_isDisposed)
        {
            if (disposing)
            {
                // The connection is closed only on the disposing path, that is, when called from
                // Dispose().
                Disconnect();
            }

            _isDisposed = true;
        }
    }

    /// <summary>
    ///     Dispose and close TRIM connection
    /// </summary>
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(true);
    }

    /// <summary>
    /// BrowseClassifications
    /// </summary>
    /// <param name="parent_handle"></param>
    /// <param name="record_type_name"></param>
    /// <returns></returns>
    public ClassificationInfo BrowseClassifications(IntPtr parent_handle, string record_type_name)
    {
        try
        {
            var class_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Classification);

            // A record type name is optional; when it is given, only classifications allowed to
            // hold containers of that type are offered.
            if (!string.IsNullOrEmpty(record_type_name))
            {
                Logger.LogInformation("Lookup up record type '" + record_type_name + "' to apply for purpose filter");

                var record_type = GetRecordType(record_type_name, RecordTypeFilter.kForContainers);

                // The record type is resolved with the containers-only filter and passed as the
                // purpose argument alongside the ClassificationSelectionLimit value.
                class_search.SetPurpose((int)ClassificationSelectionLimit.ContainersAllowedForRecordType, record_type);
            }

            // The dialog starts from the top-level classifications.
            class_search.SelectTopLevels();
            // SelectOne shows the picker owned by parent_handle; whatever it returns is cast to
            // Classification and converted.
            return ClassificationInfo.FromClassification((Classification)ObjectSelector.SelectOne((Hwnd)parent_handle, class_search));
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Browse for containers
    /// </summary>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public RecordInfo BrowseContainers(IntPtr parent_handle)
    {
        try
        {
            var record_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);
            // This one clause defines the candidate set, so no SelectAll or other starting
            // selection is called.
            var clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordIsContainerOrFolder);
            record_search.AddSearchClause(clause);

            return RecordInfo.FromRecord((Record)ObjectSelector.SelectOne((Hwnd)parent_handle, record_search));
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Browse containers by classification
    /// </summary>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public RecordInfo BrowseContainersByClassification(IntPtr parent_handle)
    {
        try
        {
            var search = new TrimMainObjectSearch(_database, BaseObjectTypes.Classification);

            // Limits the choice to classifications that allow containers, then selects all of them
            // as the starting set.
            search.SetPurpose((int)ClassificationSelectionLimit.ContainersAllowedForClassification);
            search.SelectAll();

            var chosen_classification = (Classification)ObjectSelector.SelectOne((Hwnd)parent_handle, search);

            // A Record is built from the chosen classification's Uri and converted with
            // RecordInfo.FromRecord.
            return RecordInfo.FromRecord(new Record(_database, chosen_classification.Uri));
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Browse containers by query
    /// </summary>
    /// <param name="saved_search_name"></param>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public RecordInfo BrowseContainersByQuery(string saved_search_name, IntPtr parent_handle)
    {
        try
        {
            TrimMainObjectSearch record_search;
            // With no saved search name the query starts from all containers or folders; otherwise
            // the named saved search is loaded and used as is.
            if (string.IsNullOrEmpty(saved_search_name))
            {
                record_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordIsContainerOrFolder);
                record_search.AddSearchClause(clause);
            }
            else
            {
                record_search = new TrimMainObjectSearch(new SavedSearch(_database, saved_search_name));
            }

            // The user first edits the query; only when EditQuery returns true is the record
            // picker shown, otherwise null is returned.
            if (ObjectSelector.EditQuery((Hwnd)parent_handle, record_search))
            {
                return RecordInfo.FromRecord((Record)ObjectSelector.SelectOne((Hwnd)parent_handle, record_search));
            }

            return null;
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Browse for a record using search
    /// </summary>
    /// <param name="saved_search_name"></param>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public RecordInfo BrowseRecordsByQuery(string saved_search_name, IntPtr parent_handle)
    {
        try
        {
            TrimMainObjectSearch record_search;
            // Same flow as BrowseContainersByQuery, but the default clause also admits documents.
            if (string.IsNullOrEmpty(saved_search_name))
            {
                record_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordIsContainerOrDocumentOrFolder);
                record_search.AddSearchClause(clause);
            }
            else
            {
                record_search = new TrimMainObjectSearch(new SavedSearch(_database, saved_search_name));
            }

            if (ObjectSelector.EditQuery((Hwnd)parent_handle, record_search))
            {
                return RecordInfo.FromRecord((Record)ObjectSelector.SelectOne((Hwnd)parent_handle, record_search));
            }

            return null;
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// BrowseActions
    /// </summary>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public ActionInfo BrowseActions(IntPtr parent_handle)
    {
        try
        {
            // All action definitions are offered, with no filter clauses.
            var action_search = new TrimMainObjectSearch(_database, BaseObjectTypes.ActionDef);

            action_search.SelectAll();
            return ActionInfo.FromActionDef((ActionDef)ObjectSelector.SelectOne((Hwnd)parent_handle, action_search));
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// BrowseLocations
    /// </summary>
    /// <param name="dialog_options"></param>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public LocationInfo BrowseLocations(LocationDialogOptions dialog_options, IntPtr parent_handle)
    {
        try
        {
            var location_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Location);

            Logger.LogDebug($"Active={dialog_options.ShowActiveLocations}");
            Logger.LogDebug($"Inactive={dialog_options.ShowInactiveLocations}");
            Logger.LogDebug($"Internal={dialog_options.ShowInternalLocations}");
            Logger.LogDebug($"External={dialog_options.ShowExternalLocations}");

            // populate the starting point of the Record search
            switch (dialog_options.InitialSelection)
            {
                // Only SelectAll and SelectFavourites set a starting selection; any other
                // InitialSelection value leaves the search with no starting set.
                case LocationSelections.SelectAll:
                    location_search.SelectAll();
                    break;

                case LocationSelections.SelectFavourites:
                    location_search.SelectFavorites();
                    break;
            }

            // For performance reasons only add the filter clause if we need to.
            if (dialog_options.ShowActiveLocations 
                ^ dialog_options.ShowInactiveLocations)
            {
                // XOR adds the clause only when exactly one of the two flags is true; when both or
                // neither are set no clause is added. Example: Active = true, Inactive = false
                // adds the Disabled clause with IsNegated false.
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.Disabled);

                // IsNegated takes the value of ShowInactiveLocations, so which side of the
                // Disabled clause is kept depends on which single flag was set.
                clause.IsNegated = dialog_options.ShowInactiveLocations;

                location_search.AddFilterClause(clause);
            }

            if (dialog_options.ShowInternalLocations
                ^ dialog_options.ShowExternalLocations)
            {
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationIsExternal);

                clause.IsNegated = dialog_options.ShowExternalLocations;

                location_search.AddFilterClause(clause);
            }

            return LocationInfo.FromLocation((Location)ObjectSelector.SelectOne((Hwnd)parent_handle, location_search));
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }

    /// <summary>
    /// BrowseResponsibleLocations
    /// </summary>
    /// <param name="dialog_options"></param>
    /// <param name="parent_handle"></param>
    /// <returns></returns>
    public LocationInfo BrowseResponsibleLocations(LocationDialogOptions dialog_options, IntPtr parent_handle)
    {
        try
        {
            var location_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Location);


            Logger.LogInformation("Setting Location purpose filter to WorkflowAssignee");
            // Same flow as BrowseLocations, with the WorkflowAssignee purpose applied first so it
            // restricts the whole picker; the options are not logged here.
            location_search.SetPurpose((int)LocationPurpose.WorkflowAssignee);


            // populate the starting point of the Record search
            switch (dialog_options.InitialSelection)
            {
                case LocationSelections.SelectAll:
                    location_search.SelectAll();
                    break;

                case LocationSelections.SelectFavourites:
                    location_search.SelectFavorites();
                    break;
            }

            // For performance reasons only add the filter clause if we need to.
            if (dialog_options.ShowActiveLocations
                ^ dialog_options.ShowInactiveLocations)
            {
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.Disabled);

                clause.IsNegated = dialog_options.ShowInactiveLocations;

                location_search.AddFilterClause(clause);
            }

            if (dialog_options.ShowInternalLocations
                ^ dialog_options.ShowExternalLocations)
            {
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.LocationIsExternal);

                clause.IsNegated = dialog_options.ShowExternalLocations;

                location_search.AddFilterClause(clause);
            }

            return LocationInfo.FromLocation((Location)ObjectSelector.SelectOne((Hwnd)parent_handle, location_search));
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            return null;
        }
    }
}
