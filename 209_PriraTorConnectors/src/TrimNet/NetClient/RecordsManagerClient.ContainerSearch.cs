/*
 * Finds, creates and searches records and containers through the TRIM SDK, using the client's
 * shared _database connection and Logger. CreateNewContainer builds a new container from upload
 * field values in a fixed order. It sets fields, applies classification, retention and record
 * action, saves, then forces the number, moves it to its parent, applies post-save fields and
 * access controls, and saves once more. The lookup helpers build a TrimMainObjectSearch from
 * clauses and take the first match. SearchForObjectValue renders each found location or record
 * through a "{Field}" template.
 */
using Ez.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TRIM.SDK;
using Classification = TRIM.SDK.Classification;

namespace PriraTor.Connectors.TrimNet.NetClient;

public partial class RecordsManagerClient
{
    #region Private methods

    /// <summary>
    /// Returns true only when every step succeeds. The first failing step sets error_message,
    /// prefixed with its upload key, and every later step is skipped. container receives the new
    /// in-memory record as soon as the record type is resolved, so it is set even when a later step
    /// fails. Any exception, including one thrown by an SDK constructor, is logged and returned as
    /// false with the message.
    /// </summary>
    private bool CreateNewContainer(IUploadFieldDictionary upload_fields, string record_type_name, string parent_container_number, string container_title, string new_container_number, ref TRIM.SDK.Record container, ref string error_message)
    {
        // Cleared up front so a caller sees an empty message on success.
        error_message = "";

        try
        {
            // Once set, this flag skips every remaining step, including all saves.
            var fail = false;
            Record parent_container = null;
            // The parent is only resolved when a number is given; with none, the later move to a
            // parent is skipped.
            if (!string.IsNullOrEmpty(parent_container_number))
            {
                parent_container = new TRIM.SDK.Record(_database, parent_container_number);
                if (parent_container == null)
                {
                    error_message = "Invalid parent container specified " + parent_container_number;
                    Logger.LogWarning(error_message);
                    fail = true;
                }
            }

            if (!fail)
            {
                // The type is looked up among container record types, and the new record is
                // created from it but not yet written to the database.
                TRIM.SDK.RecordType recordType = GetRecordType(record_type_name, RecordTypeFilter.Containers);

                // get new container
                container = new TRIM.SDK.Record(_database, recordType);
                container.Title = container_title;
            }

            // get new container fields
            List<NewContainerField> fields = new List<NewContainerField>();

            // these fields need to be set after the record has been saved to the database
            List<NewContainerField> post_save_fields = new List<NewContainerField>();

            if (!fail)
            {
                // get container fields
                if (!string.IsNullOrEmpty(upload_fields["Container New Field"].Value))
                {
                    // The value is read as repeating Name||Type||Value triples; for example
                    // "Author||String||Smith||CurrentLoc||Location||Room 1" splits into 6 parts
                    // and yields two fields.
                    string[] arr_fields = upload_fields["Container New Field"].Value.Split(new[] { "||" }, StringSplitOptions.None);
                    // A part count that is not a multiple of three sets fail, so no field setter
                    // runs.
                    if (arr_fields.Length % 3 != 0)
                    {
                        error_message = string.Format("{0}: {1}", "Container New Field", "Argument is invalid - requires format 'Field name||Field Type||Field value'");
                        Logger.LogWarning(error_message);
                        fail = true;
                    }

                    for (int x = 0; x < arr_fields.Length; x += 3)
                    {
                        NewContainerField field = new NewContainerField() { Name = arr_fields[x], Type = arr_fields[x + 1], Value = arr_fields[x + 2], Processed = false };
                        Logger.LogDebug("Parsed container field details: Name='{Name}' Type='{Type}' Value='{Value}'", field.Name, field.Type, field.Value);

                        // CurrentLoc is matched ignoring case and held back for
                        // SetContainerStandardFieldsAfterSave. That setter runs only after the
                        // first save and the move to the parent.
                        if (field.Name.Equals("CurrentLoc", StringComparison.CurrentCultureIgnoreCase))
                        {
                            post_save_fields.Add(field);
                        }
                        else
                        {
                            fields.Add(field);
                        }
                    }

                    // Standard fields are tried first; the setter marks each field it handles as
                    // Processed.
                    if (!fail)
                    {
                        // set container standard fields
                        if (!SetContainerStandardFields(fields, container, ref error_message))
                        {
                            error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                            Logger.LogWarning(error_message);
                            fail = true;
                        }
                        // Dropping processed fields leaves only names the standard setter did not
                        // recognise, and those are passed to the custom field setter.
                        fields = fields.Where(field => !field.Processed).ToList();
                    }

                    if (!fail)
                    {
                        // set container custom/user fields
                        if (!SetContainerCustomFields(fields, container, ref error_message))
                        {
                            error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                            Logger.LogWarning(error_message);
                            fail = true;
                        }
                        // After this, the list holds only fields that neither setter marked as
                        // processed.
                        fields = fields.Where(field => !field.Processed).ToList();
                    }
                }
            }

            if (!fail)
            {
                // apply container security classification
                if (!string.IsNullOrEmpty(upload_fields["Container New Classification"].Value))
                {
                    var classification_string = upload_fields["Container New Classification"].Value;
                    Logger.LogInformation("Attempting to set Container Classification = " + classification_string);

                    // The upload key is passed in for the helper's own messages; on failure it is
                    // prefixed again so the caller can see which input failed.
                    if (!ApplyClassificationType("Container New Classification", classification_string, container, ref error_message))
                    {
                        error_message = string.Format("{0}: {1}", "Container New Classification", error_message);
                        Logger.LogWarning(error_message);
                        fail = true;
                    }
                }
            }

            if (!fail)
            {
                // apply retention schedule
                if (!string.IsNullOrEmpty(upload_fields["Container New Retention Schedule"].Value))
                {
                    var retention_schedule_string = upload_fields["Container New Retention Schedule"].Value;
                    // Retention schedule follows classification, and both run before the first
                    // save, so they are written with the initial record.
                    if (!ApplyRetentionSchedule("Container New Retention Schedule", retention_schedule_string, container, ref error_message))
                    {
                        error_message = string.Format("{0}: {1}", "Container New Retention Schedule", error_message);
                        Logger.LogWarning(error_message);
                        fail = true;
                    }
                }
            }

            if (!fail)
            {
                // apply record action
                if (!string.IsNullOrEmpty(upload_fields["Container New Record Action"].Value))
                {
                    var record_action_string = upload_fields["Container New Record Action"].Value;
                    // The record action is the last setting applied before the record is first
                    // written.
                    if (!ApplyRecordAction("Container New Record Action", record_action_string, container, ref error_message))
                    {
                        error_message = "Container New Record Action: " + error_message;
                        Logger.LogWarning(error_message);
                        fail = true;
                    }
                }
            }

            if (!fail)
            {
                // The first Save writes the record to the database, which gives container.Number a
                // value for the log and the steps below.
                container.Save();
                Logger.LogInformation($"Created new container {container.Title} ({container.Number})");
            }

            // Tracks changes made after the first save; a final Save runs only when one of the
            // later steps sets it.
            bool needs_save = false;

            // now enforce the container number
            if (!fail && !string.IsNullOrEmpty(new_container_number))
            {
                string id = container.Number;
                Logger.LogInformation("Forcing record long number = " + new_container_number);
                // The forced long number is saved at once rather than left to the final save. The
                // log then reports the record's Number after that save.
                container.LongNumber = new_container_number;
                container.Save();
                Logger.LogInformation($"Container {new_container_number} record number has been changed to {container.Number}");
            }

            if (!fail && parent_container != null)
            {
                // move new container to correct parent
                Logger.LogInformation("Setting parent container to " + parent_container_number);
                // Moving the container sets needs_save so the final Save writes the new parent.
                container.SetContainer(parent_container, true);
                needs_save = true;
                parent_container = null;
            }

            // this must be set after container is moved to correct parent
            if (!fail && (post_save_fields.Any() && !SetContainerStandardFieldsAfterSave(post_save_fields, container, ref needs_save, ref error_message)))
            {
                // Post-save field errors are reported under the same "Container New Field" key as
                // the pre-save fields. The setter may itself raise needs_save through its ref
                // argument.
                error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                Logger.LogWarning(error_message);
                fail = true;
            }

            // set container access controls
            if (!fail)
            {
                // Access controls are applied last, after the move and the post-save fields.
                if (!string.IsNullOrEmpty(upload_fields["Container New Access Controls"].Value))
                {
                    // force a save
                    var access_controls = upload_fields["Container New Access Controls"].Value;
                    // Set before SetAccessControls runs, so the final save happens whenever access
                    // controls were supplied.
                    needs_save = true;

                    if (!SetAccessControls(access_controls, container, ref error_message))
                    {
                        // Access control failures are labelled with the field key rather than
                        // their own upload key.
                        error_message = string.Format("{0}: {1}", "Container New Field", error_message);
                        Logger.LogWarning(error_message);
                        fail = true;
                    }
                }
            }

            // When a later step fails after the first save, the container already exists in the
            // database, but its unsaved later changes are not written and false is returned.
            if (!fail & needs_save)
            {
                // save container 
                Logger.LogInformation("Saving final changes container");
                container.Save();
            }

            return !fail;
        }
        catch (Exception ex)
        {
            // The full exception text goes to the log, while the caller only gets the message.
            Logger.LogWarning(ex, ex.ToString());
            error_message = "Create new container failed  - " + ex.Message;
            return false;
        }
    }


    /// <summary>
    /// Maps a yes/no style value to a finalise option: null or empty gives Ignore, and a value
    /// starting with T, Y or 1 in any case gives Finalise. Anything else gives DontFinalise, so
    /// "yes" and "10" finalise while "No" and "2" do not.
    /// </summary>
    private FinaliseOptions GetFinaliseOptionsFromFieldValue(string field_value)
    {
        // Y = Yes, N = no
        // T = TRUE, F = False
        // 1 = Yes, 0 = No

        if (string.IsNullOrEmpty(field_value))
        {
            return FinaliseOptions.Ignore;
        }

        // Only the first character is effectively tested, so any word beginning with one of these
        // letters counts as yes.
        bool bln_finalise = (field_value.StartsWith("T", StringComparison.CurrentCultureIgnoreCase) |
                             field_value.StartsWith("Y", StringComparison.CurrentCultureIgnoreCase) |
                             field_value.StartsWith("1", StringComparison.CurrentCultureIgnoreCase));

        return bln_finalise ? FinaliseOptions.Finalise : FinaliseOptions.DontFinalise;
    }

    /// <summary>
    /// Looks up a container by custom field values under the given type and optional parent. It
    /// returns the lookup's result, and record_number stays empty when nothing is found.
    /// </summary>
    public bool RecordExists(string title, string record_type, string parent_container, CustomField[] fields, out string record_number)
    {
        Record container = null;
        record_number = "";

        // Both arrays project the same sequence in order, so names and values stay paired by index
        // as GetExistingContainerByField expects.
        var field_names = fields.Select(f => f.Name).ToArray();
        var field_values = fields.Select(f => f.Value).ToArray();  

        var rc = GetExistingContainerByField(field_names, field_values, record_type, parent_container, ref container);

        if (container != null)
        {
            record_number = container.Number;
        }

        return rc;
    }

    #endregion



    #region Public methods


    /// <summary>
    /// Loads the parent by number and searches for records whose Container clause matches it. Each
    /// result is mapped through RecordInfo.FromRecord. On an exception children stays null and
    /// error_message holds the message.
    /// </summary>
    public bool GetChildRecords(string record_number, out List<RecordInfo> children, out string error_message)
    {
        children = null;
        error_message = null;

        try
        {
            Logger.LogInformation("Getting parent record: " + record_number);
            Record parentrecord = new Record(_database, record_number);
            Logger.LogInformation("Making records collection");
            TrimMainObjectSearch records = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);
            Logger.LogInformation("Selecting contents of parent record");
            TrimSearchClause clause_parent = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.Container);
            clause_parent.SetCriteriaFromObject(parentrecord);
            records.AddSearchClause(clause_parent);

            Logger.LogInformation("Reading record info");
            // Enumerating the search runs it, and OfType keeps only Record items.
            children = records.OfType<Record>().Select(RecordInfo.FromRecord).ToList();

            return true;
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Returns the records chosen by SelectFavorites as RecordInfo items. On an exception
    /// favourites stays null and error_message holds the message.
    /// </summary>
    public bool GetFavouriteRecords(out List<RecordInfo> favourites, out string error_message)
    {
        favourites = null;
        error_message = null;

        try
        {
            Logger.LogInformation("Making records collection");
            TrimMainObjectSearch records = new TrimMainObjectSearch(_database, BaseObjectTypes.Record);
            Logger.LogInformation("Selecting favourites");
            records.SelectFavorites();

            Logger.LogInformation("Reading record info");
            favourites = new List<RecordInfo>();
            foreach (Record record in records)
            {
                RecordInfo info = RecordInfo.FromRecord(record);
                favourites.Add(info);
            }

            return true;
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Finds an existing container of the given type, optionally under a parent, whose title
    /// matches exactly, ignoring case. A blank title returns false before any search runs.
    /// </summary>
    private bool GetExistingContainerByTitle(string title, string record_type, string parent_container, ref Record container)
    {
        container = null;

        try
        {
            TrimMainObjectSearch containers;

            if (string.IsNullOrEmpty(title))
            {
                Logger.LogWarning("Container title must not be blank");
                return false;
            }

            Record parent = null;

            if (!string.IsNullOrEmpty(parent_container))
            {
                parent = new Record(_database, parent_container);
                if (parent == null)
                {
                    Logger.LogWarning("Invalid parent container detected - {ContainerNumber}", parent_container);
                    return false;
                }
            }

            containers = new TRIM.SDK.TrimMainObjectSearch(_database, BaseObjectTypes.Record);

            RecordType r = new RecordType(_database, record_type);

            TRIM.SDK.TrimSearchClause clause_record_type = new TRIM.SDK.TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordType);
            clause_record_type.SetCriteriaFromObject(r);
            // The record type is added as a filter clause, separate from the title and parent
            // search clauses.
            containers.AddFilterClause(clause_record_type);

            // collapse runs of commas and spaces in the title into single spaces
            var title_no_whitespace = Regex.Replace(title, "[, ]+", " ", RegexOptions.IgnoreCase);

            Logger.LogInformation("Adding title word clause: {TitleWords}", title_no_whitespace);
            TRIM.SDK.TrimSearchClause clause1 = new TRIM.SDK.TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.Title);
            // The normalised title is used as search criteria; for example "Smith, John  Files"
            // becomes "Smith John Files".
            clause1.SetCriteriaFromString(title_no_whitespace);
            containers.AddSearchClause(clause1);

            if (parent != null)
            {
                TRIM.SDK.TrimSearchClause clause_parent = new TRIM.SDK.TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.Container);
                clause_parent.SetCriteriaFromObject(parent);
                containers.AddSearchClause(clause_parent);
                // And() joins the parent clause with the title clause so both must hold.
                containers.And();
            }

            Logger.LogInformation("Searching for existing container by title = {Title}", title);
            // Count is read before iterating, so the log shows how many matches the search found.
            Logger.LogInformation("Search by container title found {Count} matches", containers.Count);
            foreach (Record r2 in containers)
            {
                // The search may return records whose titles differ from the requested one. Only
                // the first whose TypedTitle equals the original, un-normalised title is used.
                if (string.Equals(r2.TypedTitle, title, StringComparison.CurrentCultureIgnoreCase))
                {
                    Logger.LogInformation("Using existing container {Number}. Title = {Title}", r2.Number, r2.Title);
                    container = r2;
                    return true;
                }
            }
            return false;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Adds one clause for a field name and value to the search. The name CLASSIFICATION in any
    /// case searches by classification; any other name is resolved as a field definition. SDK
    /// exceptions are not caught here and pass to the caller.
    /// </summary>
    private bool AddRecordSearchClause(TrimMainObjectSearch record_search, string field_name, string field_value)
    {
        if (field_name.ToUpper() == "CLASSIFICATION")
        {
            // handle classification search
            Classification c = new Classification(_database, field_value);
            if (c == null)
            {
                Logger.LogWarning("Invalid container search classification detected - " + field_value);
                return false;
            }
            TrimSearchClause clause2 = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.Classification);
            clause2.SetCriteriaFromObject(c);
            record_search.AddSearchClause(clause2);
        }
        else
        {
            FieldDefinition fields = new FieldDefinition(_database, field_name);
            if (fields == null)
            {
                Logger.LogWarning("Invalid container search field detected - " + field_name);
                return false;
            }

            // A location-format field that refers to Location objects is searched by the
            // location's numeric id, not by text.
            if ((fields.Format == UserFieldFormats.Location) && (fields.ObjectType == BaseObjectTypes.Location))
            {
                // location field
                CommonFunctions.GetInfoFromLocationString(field_value, out string location, out long id);
            
                // Only the id parsed from the location string is used as the criteria.
                TrimSearchClause c1 = new TrimSearchClause(_database, BaseObjectTypes.Record, fields);
                c1.SetCriteriaFromSingleUri((TrimURI)id);
                record_search.AddSearchClause(c1);
            }
            else
            {
                TrimSearchClause c1 = new TrimSearchClause(_database, BaseObjectTypes.Record, fields);
                c1.SetCriteriaFromString(field_value);
                record_search.AddSearchClause(c1);
            }
        }

        return true;
    }


    /// <summary>
    /// Returns the first container of the given type that matches every field pair and, when given,
    /// lies within the parent. A values array shorter than the names array throws inside the try
    /// and returns false.
    /// </summary>
    private bool GetExistingContainerByField(string[] field_names, string[] field_values, string record_type, string parent_container, ref Record container)
    {
        try
        {
            Record parent = null;

            if (!string.IsNullOrEmpty(parent_container))
            {
                parent = new Record(_database, parent_container);
                if (parent == null)
                {
                    Logger.LogWarning("Invalid parent container detected - {ContainerNumber}", parent_container);
                    return false;
                }
            }

            TrimMainObjectSearch containers = new TRIM.SDK.TrimMainObjectSearch(_database, BaseObjectTypes.Record);
            RecordType r = new RecordType(_database, record_type);
            TRIM.SDK.TrimSearchClause clause_record_type = new TRIM.SDK.TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.RecordType);
            clause_record_type.SetCriteriaFromObject(r);
            containers.AddFilterClause(clause_record_type);

            for (int x = 0; x < field_names.Length; x++)
            {
                Logger.LogInformation("Adding container search clause for field {FieldName}={FieldValue}", field_names[x], field_values[x]);
                AddRecordSearchClause(containers, field_names[x], field_values[x]);
                // And() is called from the second clause onward, so clauses build up as a
                // conjunction. For three fields A, B and C this gives A and B, then that result
                // and C.
                if (x != 0) { containers.And(); }
            }

            if (parent != null)
            {
                TrimSearchClause clause_parent = new TrimSearchClause(_database, BaseObjectTypes.Record, SearchClauseIds.Container);
                clause_parent.SetCriteriaFromObject(parent);
                containers.AddSearchClause(clause_parent);
                containers.And();
            }

            Logger.LogInformation("Searching for existing container by field(s)");
            Logger.LogInformation("{Count} matches found", containers.Count);
            // The first result is taken regardless of how many matched.
            foreach (Record r2 in containers)
            {
                Logger.LogInformation("Using existing container {Number}. Title = {Title}", r2.Number, r2.Title);
                container = r2;
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Loads a container by record number into the ref argument; an exception from the lookup is
    /// logged and gives false.
    /// </summary>
    private bool GetExistingContainerByRecordNumber(string container_number, ref Record container)
    {
        bool rc = true;

        try
        {
            container = new Record(_database, container_number);
            if (container != null)
            {
                Logger.LogInformation("Search By Record Number found 1 existing container with record number = " + container_number);
                rc = true;
            }
            else
            {
                Logger.LogInformation("Search By Record Number found no existing container with record number = " + container_number);
                rc = false;
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
            rc = false;
        }

        return rc;
    }


    /// <summary>
    /// Finds locations or records matching the filters and renders each result through
    /// result_format. Every "{Name}" in the format is replaced with the object's GetField("Name")
    /// value. A null or empty filter list throws. An exception during the search returns null.
    /// </summary>
    public List<string> SearchForObjectValue(string object_type, List<SearchFilter> search_filters, string result_format, SearchResultReturnType return_type = SearchResultReturnType.First, int max_results = 200)
    {
        if (search_filters == null || search_filters.Count == 0)
        {
            throw new ArgumentNullException(nameof(search_filters));
        }

        // A limit defined by the return type takes precedence over the max_results argument.
        max_results = return_type.GetSearchLimit() ?? max_results;

        var results = default(List<string>);
        try
        {

            // LOCATION in any case searches locations; every other object type takes the record
            // branch.
            if (object_type.ToUpper() == "LOCATION")
            {
                if (SearchForLocations(search_filters, max_results, out List<Location> locations, out var error_message) && locations.Count > 0)
                {
                    switch (return_type)
                    {
                        case SearchResultReturnType.First:
                            var location = locations.First();
                            Logger.LogInformation($"Found location {location.Uri}");
                            // m.Value[1..^1] strips the braces, so the placeholder "{Title}" asks
                            // the location for its "Title" field.
                            var formatted_location = Regex.Replace(result_format, @"\{([^\}]+)\}", (m) => location.GetField(m.Value[1..^1]));
                            results = [formatted_location];
                            break;
                        case SearchResultReturnType.Definitive:
                            // In definitive mode more than one match leaves results null, which
                            // produces the empty-placeholder result below.
                            if (locations.Count > 1)
                            {
                                Logger.LogWarning($"Found multiple locations in definitive mode; returning nothing");
                                break;
                            }
                            var single_location = locations.First();
                            Logger.LogInformation($"Found location {single_location.Uri}");
                            var formatted_single_location = Regex.Replace(result_format, @"\{([^\}]+)\}", (m) => single_location.GetField(m.Value[1..^1]));
                            results = [formatted_single_location];
                            break;
                        case SearchResultReturnType.All:
                            Logger.LogInformation($"Found {locations.Count} locations");
                            results = locations.Select((l) => Regex.Replace(result_format, @"\{([^\}]+)\}", (m) => l.GetField(m.Value[1..^1]))).ToList();
                            break;
                    }
                }
            }
            else
            {
                var record_types = new List<string>();
                // RECORD passes an empty type list; any other name is passed as the only record
                // type to search.
                if (object_type.ToUpper() != "RECORD")
                {
                    record_types.Add(object_type);
                }
                if (SearchForRecords(record_types, search_filters, max_results, true, out var records, out var error_message) && records.Count > 0)
                {
                    switch (return_type)
                    {
                        case SearchResultReturnType.First:
                            var record = records.First();
                            Logger.LogInformation($"Found record " + record.Number);
                            var formatted_record = Regex.Replace(result_format, @"\{([^\}]+)\}", (m) => record.GetField(m.Value[1..^1]));
                            results = [formatted_record];
                            break;
                        case SearchResultReturnType.Definitive:
                            if (records.Count > 1)
                            {
                                Logger.LogWarning($"Found multiple records in definitive mode; returning nothing");
                                break;
                            }
                            var single_record = records.First();
                            Logger.LogInformation($"Found record " + single_record.Number);
                            var formatted_single_record = Regex.Replace(result_format, @"\{([^\}]+)\}", (m) => single_record.GetField(m.Value[1..^1]));
                            results = [formatted_single_record];
                            break;
                        case SearchResultReturnType.All:
                            Logger.LogInformation($"Found {records.Count} records");
                            // All mode renders every record found, so the list order follows the
                            // search results.
                            results = records.Select((l) => Regex.Replace(result_format, @"\{([^\}]+)\}", (m) => l.GetField(m.Value[1..^1]))).ToList();
                            break;
                    }
                }
            }

            // When nothing matched, non-All modes still return one string with each placeholder
            // removed. "{Number}" gives [""] and "ID: {Number}" gives ["ID: "]. All mode returns
            // an empty list instead.
            if (return_type != SearchResultReturnType.All) return results ?? [Regex.Replace(result_format, @"\{([^\}]+)\}", "")];
            else return results ?? [.. Enumerable.Empty<string>()];
        }
        catch (Exception e)
        {
            Logger.LogWarning(e, e.ToString());
            // Null is returned on an exception, which differs from the empty or placeholder
            // results returned when nothing is found.
            return null;
        }
    }

    #endregion

    //-------------------------------------------------------------------------------------------------------------------
    #region UI support methods

    public ClientResult<List<ClassificationInfo>> SearchForClassifications(string search_query, int max_results)
    {
        // The query is set as the free-text SearchString. The limit is checked only after an item
        // is added, so a max_results of 0 or less still returns one classification when any match.
        try
        {
            Logger.LogInformation("Creating classifications search");
            TrimMainObjectSearch classes = new TrimMainObjectSearch(_database, BaseObjectTypes.Classification);
            Logger.LogInformation("Search query = " + search_query);
            classes.SearchString = search_query;
            Logger.LogInformation("Iterating search results");
            List<ClassificationInfo> classInfos = new List<ClassificationInfo>();
            foreach (Classification c in classes)
            {
                ClassificationInfo info = ClassificationInfo.FromClassification(c);
                classInfos.Add(info);
                if (classInfos.Count >= max_results) break;
            }
            Logger.LogInformation($"Iterated {classInfos.Count} search results");
            return ClientResult.Success(classInfos);
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
            // Failures are returned as an error ClientResult rather than thrown, after the
            // exception is logged.
            return ClientResult.Error<List<ClassificationInfo>>(ex);
        }
    }
    #endregion
}
