/*
 * Connects Records Manager records to workflows, related records and locations, and lists a record
 * type's user fields, all through the shared `_database` object and `Logger`. Most inputs are
 * delimited strings: '|||' separates entries and '||' separates parts or name/value pairs within
 * one entry. Workflow templates and record links are resolved entry by entry, and processing stops
 * at the first failure. `ApplyLocation` splits a location field with `SplitLocationsString` and
 * resolves each piece by barcode, by a field search through `FindLocationByField` (which falls
 * back to `CreateNewLocation`), or by `ExtractLocation`. It then hands the piece to
 * `ApplyLocationInternal`. The workflow, relationship and location methods catch exceptions, log
 * them, and report failure as false, with an error message where they have one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using Interop.TRIMSDK;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient: IRecordsManagerClient, IDisposable
    {
        #region Private Methods
        /// <summary>
        /// Writes a TR5 reference file for the record when an output folder is given, creating the
        /// folder if needed. A null or blank folder skips the export and still returns true.
        /// Otherwise the result is true only when `MakeReference` returns a non-empty string. This
        /// method has no catch, so exceptions from creating the directory or from `MakeReference`
        /// reach the caller.
        /// </summary>
        private bool CreateTr5File(string tr5_output_path, string tr5_filename, Record record)
        {
            bool result = true;
            Logger.LogDebug($"TR5 Path: '{tr5_output_path}' TR5 Name: {tr5_filename}");

            if (!String.IsNullOrWhiteSpace(tr5_output_path))
            {
                if (!Directory.Exists(tr5_output_path)) 
                {
                   Directory.CreateDirectory(tr5_output_path);
                }

                // A blank name is replaced by a random file name. `ChangeExtension` then forces
                // the extension, so "batch.xml" becomes "batch.tr5" and "batch" becomes
                // "batch.tr5".
                tr5_filename = !String.IsNullOrWhiteSpace(tr5_filename) ? tr5_filename : Path.GetRandomFileName();
                tr5_output_path = Path.Combine(tr5_output_path, Path.ChangeExtension(tr5_filename, "tr5"));

                Logger.LogInformation($"Outputting TR5 file to '{tr5_output_path}'");

                // The record's `MakeReference` result decides success; an empty or null return
                // means the export is reported as failed.
                result = !String.IsNullOrEmpty(record.MakeReference(tr5_output_path));
            }

            return result;
        }

        /// <summary>
        /// Looks up the workflow by id and adds the record to its document references, then saves
        /// the workflow. An unknown id returns false with a message. Any exception is logged, and
        /// its message is returned as `error_message`.
        /// </summary>
        private bool AttachToWorkflow(Record record, string workflow_id, out string error_message)
        {
            try
            {
                Logger.LogInformation("Getting workflow with id '" + workflow_id + "'");
                Workflow workflow = _database.GetWorkflow(workflow_id);
                if (workflow == null)
                {
                    error_message = "Unable to attach document to workflow. Workflow " + workflow_id + " does not exist";
                    Logger.LogWarning(error_message);
                    return false;
                }

                Logger.LogInformation("Attaching record '" + record.Number + "' to workflow references");
                workflow.WkfDocuments.NewReference(record);
                Logger.LogInformation("Saving workflow");
                workflow.Save();

                // `error_message` is an out parameter, so every path, including success, must
                // assign it; success uses an empty string.
                error_message = "";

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
        /// Parses one or more workflow template specs and creates a workflow for each, returning
        /// false at the first template that fails validation, lookup or creation. Workflows already
        /// created for earlier specs are not undone here. Exceptions, including the non-integer
        /// assignee error thrown below, are caught, logged and returned as `error_message`.
        /// </summary>
        private bool RunWorkflows(Record record, string workflow_templates, out string error_message)
        {
            try
            {
                // Specs are separated by '|||' with one optional space on each side, and null is
                // treated as an empty string. "T1 || Review || 42 ||| T2" gives two specs, "T1 ||
                // Review || 42" and "T2". An empty input gives a single empty spec.
                string[] workflow_template_array = Regex.Split(workflow_templates ?? "", @" ?\|\|\| ?");
                error_message = "";
                foreach (string template in workflow_template_array)
                {
                    Logger.LogDebug("Workflow template field value = " + template);
                    string[] workflow_info = Regex.Split(template, @" ?\|\| ?");
                    // Each spec is split on '||' into template id, title and assignee location
                    // Uri. `ElementAtOrDefault` yields null for missing parts, so "T2" has a null
                    // title and a null assignee.
                    string workflow_template_id = workflow_info.ElementAtOrDefault(0);
                    string workflow_title = workflow_info.ElementAtOrDefault(1);
                    string next_assignee_uri = workflow_info.ElementAtOrDefault(2);

					// Validation sets `error_message` through ref; a failed check ends the whole
					// run immediately with false.
					if (ValidateWorkflowTemplate(workflow_template_id, ref error_message))
					{
						Logger.LogInformation("Verified workflow template okay");
					}
					else return false;

                    Location next_assignee_location = null;
                    if (!String.IsNullOrEmpty(next_assignee_uri))
                    {
                        int next_assignee_location_uri;
                        // An assignee that is present but not an integer, such as "abc", throws.
                        // The outer catch turns that into a false result with the exception
                        // message.
                        if (!int.TryParse(next_assignee_uri, out next_assignee_location_uri))
                        {
                            throw new Exception("Workflow's next assignee Uri is not an integer: " + next_assignee_uri);
                        }

                        Logger.LogInformation("Looking up location Uri: " + next_assignee_location_uri.ToString());

                        next_assignee_location = _database.GetLocation(next_assignee_location_uri);
                        if (next_assignee_location == null)
                        {
                            error_message = String.Format("Workflow's next assignee could not be found using Uri: {0}", next_assignee_location_uri);
                            Logger.LogWarning(error_message);

                            return false;
                        }
                    }

					// `next_assignee_location` stays null when no assignee Uri was given. In that
					// case the template is created without a next assignee.
					if (CreateWorkflowFromTemplate(workflow_template_id, workflow_title, next_assignee_location, record, ref error_message))
					{
						Logger.LogInformation("Created workflow from template");
					}
					else return false;
				}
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
        /// Returns name, length, type and lookup set name for each enabled user field of a record
        /// type. It throws when the name is null or empty, or when no matching record type is found
        /// for electronic record creation.
        /// </summary>
        public IEnumerable<FieldDefinitionInfo> GetRecordTypeUserFields(string record_type_name)
        {
            if (string.IsNullOrEmpty(record_type_name))
            {
                throw new ArgumentNullException("Record type name is required");
            }

            RecordType record_type = GetRecordType(record_type_name, rfRecordTypeFilter.rfElectronicForCreate);
            if (record_type == null)
            {
                throw new Exception("Unable to find record type '" + record_type_name + "'");
            }

            // The count is read once. Each field is then fetched again by index through a fresh
            // `UserFields()` call inside the loop.
            int field_definition_count = record_type.UserFields().Count;

            List<FieldDefinitionInfo> results = new List<FieldDefinitionInfo>();

            for (int index = 0; index < field_definition_count; index++)
            {
                FieldDefinition field_definition = record_type.UserFields().Item(index);
				bool enabled;
				// For SDK version 80 or later, every field is treated as enabled and the
				// definition's `Enabled` flag is not read. Older versions filter on that flag.
				if (_database.SdkVersion >= 80)
				{
					enabled = true;
				}
				else
				{
					enabled = field_definition.Enabled; // !! OBSOLETED as of TRIM SDK 8.0 !!
				}

				if (enabled)
                {
                    UserFieldTypes field_type;
                    // Maps the SDK format to the connector's field type. Any format not listed is
                    // logged and reported as `String`, so a new SDK format still yields a usable
                    // result.
                    switch (field_definition.Format)
                    {
                        case ufUserFieldFormats.ufString:
                            field_type = UserFieldTypes.String;
                            break;

                        case ufUserFieldFormats.ufNumber:
                            field_type = UserFieldTypes.Number;
                            break;

                        case ufUserFieldFormats.ufBoolean:
                            field_type = UserFieldTypes.Boolean;
                            break;

                        case ufUserFieldFormats.ufDate:
                            field_type = UserFieldTypes.Date;
                            break;

                        case ufUserFieldFormats.ufDatetime:
                            field_type = UserFieldTypes.DateTime;
                            break;

                        case ufUserFieldFormats.ufDecimal:
                            field_type = UserFieldTypes.Decimal;
                            break;

                        case ufUserFieldFormats.ufText:
                            field_type = UserFieldTypes.Text;
                            break;

                        case ufUserFieldFormats.ufCurrency:
                            field_type = UserFieldTypes.Currency;
                            break;

                        case ufUserFieldFormats.ufObject:
                            field_type = UserFieldTypes.Object;
                            break;

                        default:
                            Logger.LogWarning("Unknown field type = " + field_definition.Format.ToString() + ", defaulting to String");
                            field_type = UserFieldTypes.String;
                            break;
                    }

                    FieldDefinitionInfo result = new FieldDefinitionInfo();
                    result.Name = field_definition.Name;
                    result.Length = field_definition.Length;
                    result.FieldType = field_type;
                    // The lookup set name is set only when the definition has a lookup set;
                    // otherwise `LookupSet` keeps the `FieldDefinitionInfo` default.
                    if (field_definition.LookupSet != null)
                        result.LookupSet = field_definition.LookupSet.Name;
                    results.Add(result);
                }
            }

            return results;
        }

        /// <summary>
        /// Shows the message in a modal `MessageBox`, which blocks the calling thread until the
        /// user closes it.
        /// </summary>
        private void LogUserError(string message)
        {
            MessageBox.Show(message);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Links two records, looked up by their numbers, with the `rrCustom1` relationship and
        /// saves the first record. Any exception, for example from a failed lookup, is logged and
        /// returns false.
        /// </summary>
        public bool AddRelationship(string record_number, string related_record_number)
        {
            try
            {
                Record record = GetRecord(record_number);
                Record record_related = GetRecord(related_record_number);

                record.AttachRelationship(record_related, rrRecordRelationship.rrCustom1);
                // The record's `ErrorCode` is checked after attaching and before `Save`, so a
                // rejected relationship returns false without saving.
                if (record.ErrorCode != 0)
                {
                    Logger.LogWarning("Failed to attach relationship type, " + record.ErrorMessage);
                    return false;
                }

                record.Save();
                
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// Attaches every record named in a '|||' separated value to the record with the given
        /// relationship type. It stops at the first entry that cannot be resolved or attached.
        /// Entries attached before a failure stay attached, and this method does not save the
        /// record. Exceptions are caught and returned through `error_message`.
        /// </summary>
        private bool ApplyRecordLink(string field_name, string field_value, Record record, rrRecordRelationship relationship_type, ref string error_message)
        {
            bool success = true;
            error_message = "";

            try
            {
                // Empty entries are dropped, so "R1|||R2|||" yields two links. A value with no
                // '|||' is one link. An empty value gives no links and returns true.
                string[] record_links = field_value.Split(new string[] {"|||"}, StringSplitOptions.RemoveEmptyEntries);

                // `success` is part of the loop condition, so the first failing entry ends the
                // loop.
                for (int i = 0; (i < record_links.Length) && success; i++)
                {
                    string identifier = record_links[i];

                    // ===================================
                    // extract record number / record uri
                    // ===================================
                    string number = "";
                    int uri = 0;
                    // The field name decides how an entry is read: plain record fields go through
                    // `ExtractRecordIdentifierFromValue`, barcode fields through barcode
                    // validation. Any other name fails immediately.
                    switch (field_name)
                    {
                        case "Record Is Related To":
                        case "Record Is Redaction Of":
                        case "Record Is Attached To":
                            // This call fills both `number` and `uri`. Which one is used is
                            // decided below by whether `uri` is positive.
                            CommonFunctions.ExtractRecordIdentifierFromValue(identifier, out number, out uri);
                            break;

                        case "Record Barcode Is Redaction Of":
                        case "Record Barcode Is Related To":
                            string errorMessage = "";
                            // The barcode must pass validation for the "R" kind and the current
                            // database id before its Uri is extracted. Otherwise the entry is
                            // reported as unresolved.
                            bool barcodeOK = BarcodeUtil.Validate(identifier, "R", CurrentDatabaseID, ref errorMessage);
                            if (barcodeOK)
                            {
                                Logger.LogInformation(String.Format("Extracting record uri from barcode field = {0}, value = {1}", field_name, identifier));

                                uri = BarcodeUtil.ExtractUri(identifier);
                            }
                            else
                            {
                                Logger.LogWarning("Record barcode validation failed - " + errorMessage);
                                error_message = String.Format("Unresolved {0} record link {1}", field_name, identifier);
                                success = false;
                            }
                            break;

                        default:
                            Logger.LogWarning("Field not supported - " + field_name);
                            error_message = "Field not supported  - " + field_name;
                            success = false;
                            break;
                    }

                    if (success)
                    {
                        Record record_related = null;

                        // A positive Uri is preferred. When `uri` stays 0, the lookup falls back
                        // to the record number, which is empty for barcode entries only if they
                        // failed and were already stopped above.
                        if (uri > 0)
                        {
                            Logger.LogInformation("Finding link record using URI " + uri.ToString());

                            record_related = _database.GetRecord(uri);
                        }
                        else
                        {
                            Logger.LogInformation("Finding link record using Number " + number);

                            record_related = _database.GetRecord(number);
                        }

                        if (record_related != null)
                        {
                            Logger.LogInformation("Attaching relationship to record");
                            // `ErrorCode` is checked after each attach so that the first SDK error
                            // message is returned and the loop stops.
                            record.AttachRelationship(record_related, relationship_type);
                            if (record.ErrorCode != 0)
                            {
                                error_message = "Failed to attach relationship type, " + record.ErrorMessage;
                                success = false;
                            }
                        }
                        else
                        {
                            error_message = "A valid link record was not provided for " + field_name;
                            success = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());

                error_message = ex.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Resolves a location from a '||' separated list of keys and values. It searches by
        /// `IDNUMBER` when present, otherwise by name, using `SURNAME`, `TYPE`, `GIVENNAMES` and
        /// the optional `FORCENEW`. When nothing matches, or new is forced, it creates a location
        /// through `CreateNewLocation`. The out location is null when nothing is found or created,
        /// and exceptions are logged and swallowed.
        /// </summary>
        private bool FindLocationByField(string location_search, out Location location)
        {
            // Preset values
            int l_intIdNumberPos = -1;
            string l_strIdNumber = "";
            int l_intSurnamePos = -1;
            string l_strSurname = "";
            int l_intRegionPos = -1;
            string l_strRegion = "";
            int l_intOrganisationPos = -1;
            string l_strOrganisation = "";
            int l_intForceNewPos = -1;
            string l_strForceNew = "";
            bool l_blnquery_string_ok = true;
            bool l_blnSuccess = false;
            bool l_blnCheckSimilarNames = false;
            location = null;

            try
            {
                // The input alternates keys and values, such as
                // "TYPE||PERSON||SURNAME||A||GIVENNAMES||B". That splits into six elements, with
                // each value directly after its key.
                string[] loc_details = location_search.Split(new string[]{"||"}, StringSplitOptions.None);

                // Create a select list
                Locations locationSelect = _database.MakeLocations();

                // Locate mandatory values
                l_intIdNumberPos = Array.FindIndex(loc_details, t => t.IndexOf("IDNUMBER", StringComparison.InvariantCultureIgnoreCase) >= 0);
                // `IDNUMBER` is found as the first element containing that text, ignoring case.
                // Its value is the next element, and it takes priority over every name-based
                // search.
                if (l_intIdNumberPos > -1)
                {
                    // id number specified
                    l_strIdNumber = loc_details[l_intIdNumberPos + 1];
                    // The collection is restricted to the id number and `Start` runs the search.
                    // `Count` and `Item` are read only after that.
                    locationSelect.SelectAndIdNumber(l_strIdNumber);
                    locationSelect.Start();
                    Logger.LogInformation($"Searching for location returned {locationSelect.Count} results");
                    // The first match is used. With no match, a new location is built from the
                    // whole search string, including any other keys it carries.
                    if (locationSelect.Count > 0)
                    {
                        location = locationSelect.Item(0);
                        Logger.LogInformation($"Selected first item. FormattedName={location.FormattedName} Uri={location.Uri}");
                        l_blnSuccess = true;
                    }
                    else if (CreateNewLocation(location_search, out location))
                    {
                        Logger.LogInformation($"Saved new location. FormattedName={location.FormattedName} Uri={location.Uri}");
                        l_blnSuccess = true;
                    }
                }
                else
                {
                    // `SURNAME` is mandatory for a name search. It is matched as the first element
                    // containing the text, ignoring case, so a value containing it can also match.
                    l_intSurnamePos = Array.FindIndex(loc_details, t => t.IndexOf("SURNAME", StringComparison.InvariantCultureIgnoreCase) >= 0);
                    l_blnquery_string_ok = l_intSurnamePos > -1;
                    Logger.LogDebug($"SURNAME Check passed: {l_blnquery_string_ok}");

                    if (l_blnquery_string_ok)
                    {
                        // Unlike the other keys, `TYPE` must match an element exactly and with the
                        // same case. For example, "Type" is not found and the search string is
                        // rejected.
                        l_intRegionPos = Array.IndexOf(loc_details, "TYPE");
                        l_blnquery_string_ok = l_intRegionPos > -1;
                        Logger.LogDebug($"TYPE Check passed: {l_blnquery_string_ok}");
                    }
                    if (l_blnquery_string_ok)
                    {
                        l_intOrganisationPos = Array.FindIndex(loc_details, t => t.IndexOf("GIVENNAMES", StringComparison.InvariantCultureIgnoreCase) >= 0);
                        // `GIVENNAMES` is required unless the `TYPE` value is COMPANY, compared in
                        // upper case. In the example above, `GIVENNAMES` is at index 4, so its
                        // value "B" comes from index 5.
                        l_blnquery_string_ok  = (((l_intOrganisationPos > -1) || (loc_details[l_intRegionPos + 1].ToUpper() == "COMPANY")));
                        Logger.LogDebug($"GIVENNAMES Check passed: {l_blnquery_string_ok}");
                    }
                    // Check for ForceNew
                    if (l_blnquery_string_ok)
                    {
                        // `FORCENEW` is optional: its absence leaves the check passed and later
                        // yields an empty force-new value.
                        l_intForceNewPos = Array.FindIndex(loc_details, t => t.IndexOf("FORCENEW", StringComparison.InvariantCultureIgnoreCase) >= 0);
                        l_blnquery_string_ok = true;
                        Logger.LogDebug($"FORCENEW Check passed: {l_blnquery_string_ok}");
                    }
                    if (l_blnquery_string_ok)
                    {
                        // Find the actual position of the values in the arrays
                        l_strSurname = loc_details[l_intSurnamePos + 1];
                        // Values are read from the element after each key. In the example,
                        // `SURNAME` at index 2 gives "A" and `TYPE` at index 0 gives "PERSON".
                        l_strOrganisation = loc_details[l_intOrganisationPos + 1];
                        l_strRegion = loc_details[l_intRegionPos + 1];
                        l_strForceNew = l_intForceNewPos > -1 ? loc_details[l_intForceNewPos + 1] : "";
                    }
                    else
                    {
                        Logger.LogWarning("Invalid query string specified.");
                    }

                    if (l_blnquery_string_ok)
                    {
                        // Check if it's a person or an organisation
                        l_blnCheckSimilarNames = false;
                        // Only a PERSON type searches by surname and given names. Any other type
                        // searches the organisation name using the `SURNAME` value. The next test
                        // skips searching entirely when the `FORCENEW` value starts with T or t.
                        l_blnCheckSimilarNames = ((l_strRegion.ToUpper() == "PERSON"));
                        // Check if force new
                        if (l_strForceNew.Length == 0 || l_strForceNew.Substring(0, 1).ToUpper() != "T")
                        {
                            // Check if location already exists and extract the information
                            bool l_blnLocationExists = false;
                            if (l_blnCheckSimilarNames)
                            {
                                Logger.LogInformation($"Searching for Surname: {l_strSurname}, Given Names: {l_strOrganisation}");
                                // Name based search for Personal data
                                locationSelect.SelectNamesDetailed("", "", l_strSurname, l_strOrganisation, "", "", "", new DateTime(1900, 1, 1), new DateTime(1900, 1, 1));
                                Logger.LogInformation($"Matching Locations found: {locationSelect.Count}");
                                l_blnLocationExists = (locationSelect.Count > 0);
                            }
                            else
                            {
                                // For organisations, the `SURNAME` value is passed as the name
                                // argument of `SelectNamesDetailed`, and the other name arguments
                                // are left empty.
                                Logger.LogInformation($"Searching for Organisation Name: {l_strSurname}");
                                // Organisation name based search
                                locationSelect.SelectNamesDetailed(l_strSurname, "", "", "", "", "", "", new DateTime(1900, 1, 1), new DateTime(1900, 1, 1));
                                Logger.LogInformation($"Matching Locations found: {locationSelect.Count}");
                                l_blnLocationExists = (locationSelect.Count > 0);
                            }
                            if (l_blnLocationExists)
                            {
                                // Several matches are not an error: a warning is logged and the
                                // first one is used.
                                if (locationSelect.Count > 1)
                                {
                                    Logger.LogWarning($"Multiple locations found with the same name. Updating first matched record only.");
                                }
                                location = locationSelect.Item(0);
                                Logger.LogInformation($"Found matching location: FormattedName={location.FormattedName} Uri={location.Uri}");
                                l_blnSuccess = true;
                            }
                            else
                            {
                                // When the name search finds nothing, the location is created from
                                // the full search string.
                                Logger.LogInformation("Specified location does not exist in the collection: Adding new location");
                                // Create The Location
                                if (CreateNewLocation(location_search, out location))
                                {
                                    Logger.LogInformation($"Saved new location. FormattedName={location.FormattedName} Uri={location.Uri}");
                                    l_blnSuccess = true;
                                }
                            }
                        }
                        else
                        {
                            Logger.LogInformation("User specified Force New Location: Adding new location");
                            // ForceNew = T, so building a new location simply
                            if (CreateNewLocation(location_search, out location))
                            {
                                Logger.LogInformation($"Saved new location. FormattedName={location.FormattedName} Uri={location.Uri}");
                                l_blnSuccess = true;
                            }
                        }
                        l_blnSuccess = true;
                    }
                    else
                    {
                        Logger.LogWarning("Search string is missing 1 or more mandatory field search values");
                        l_blnSuccess = false;
                    }
                }
                
                // Release COM Object
                Marshal.ReleaseComObject(locationSelect);
                // The `Locations` search collection is released with `Marshal.ReleaseComObject`
                // after the search, and the local reference is cleared.
                locationSelect = null;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
            }
            
            return l_blnSuccess;
        }

        /// <summary>
        /// Builds and saves a new location from a '||' separated key/value string. It returns false
        /// with a null location when the type is unknown, when the save reports an error, or when
        /// anything throws.
        /// </summary>
        private bool CreateNewLocation(string location_search, out Location location)
        {
            bool return_value = false;

            LocAddress l_StreetAddress = null;
            LocAddress l_PostalAddress = null;

            location = null;

            try
            {
                // The string is split with empty parts kept, so key and value positions stay
                // paired even when a value is empty, as in "FAX||||MOBILE||1".
                string[] loc_details = location_search.Split(new string[] {"||"}, StringSplitOptions.None);
                Logger.LogInformation($"Creating new location: {location_search}");
                location = _database.NewLocation();

                // Locate location type first
                for (int i = 0; i < loc_details.Length - 1; i += 2)
                {
                    // The first pass only sets the location type, so it is known before any other
                    // field is applied. COMPANY maps to organisation and PERSON to person,
                    // ignoring case.
                    string fieldName = loc_details[i];
                    string fieldValue = loc_details[i + 1];
                    if (fieldName.ToUpper() == "TYPE")
                    {
                        switch (fieldValue.ToUpper())
                        {
                            case "COMPANY":
                                Logger.LogInformation("Location Type = Organisation");
                                location.LocType = lcLocationType.lcOrganization;
                                break;

                            case "PERSON":
                                Logger.LogInformation("Location Type = Person");
                                location.LocType = lcLocationType.lcPerson;
                                break;

                            default:
                                // An unknown type such as "TEAM" throws. The catch below nulls the
                                // location and the method returns false.
                                throw new Exception("Unknown location type specified - " + fieldValue);
                        }
                    }
                }
                // Without a `TYPE` pair, creation continues with only a warning.
                if (location.Type == lcLocationType.lcUnspecified)
                {
                    Logger.LogWarning("Location Type was not found in fields");
                }

                // Run through other fields
                for (int i = 0; i < loc_details.Length - 1; i += 2)
                {
                    // Get the field name and value
                    string l_strField = loc_details[i];
                    // The second pass walks pairs at even indexes. With an odd element count, the
                    // last key has no value and is skipped by the loop bound.
                    string l_strValue = loc_details[i + 1];

                    // Pairs with an empty value are skipped, so they never overwrite a field or
                    // create an empty address.
                    if (!String.IsNullOrEmpty(l_strValue))
                    {
                        // Keys are compared in upper case, so "city" and "CITY" are the same. Keys
                        // not listed are ignored.
                        switch (l_strField.ToUpper())
                        {
                            case "TYPE":
                                // already processed
                                break;

                            case "EMAILADDRESS":
                                LocEAddress Email = location.LocEAddresses.New();
                                Email.EAddress = l_strValue;
                                Email.EAddressType = etEAddressType.etMail;
                                break;

                            case "STREETADDRESS":
                                // Street address keys share one street address entry, created on
                                // first use. Postal keys (P_ prefix) share a separate postal
                                // entry.
                                InitialiseAddressContainer(ref l_StreetAddress, atAddressTypes.atStreet, location);
                                l_StreetAddress.AddressLines = l_strValue;
                                break;

                            case "CITY":
                                InitialiseAddressContainer(ref l_StreetAddress, atAddressTypes.atStreet, location);
                                l_StreetAddress.Suburb = l_strValue;
                                break;

                            case "STATE":
                                InitialiseAddressContainer(ref l_StreetAddress, atAddressTypes.atStreet, location);
                                l_StreetAddress.State = l_strValue;
                                break;

                            case "POSTCODE":
                                InitialiseAddressContainer(ref l_StreetAddress, atAddressTypes.atStreet, location);
                                l_StreetAddress.Postcode = l_strValue;
                                break;

                            case "COUNTRY":
                                InitialiseAddressContainer(ref l_StreetAddress, atAddressTypes.atStreet, location);
                                l_StreetAddress.Country = l_strValue;
                                break;

                            // `REGION` sets the address `City`, while `CITY` sets `Suburb`; the
                            // postal keys follow the same mapping.
                            case "REGION":
                                InitialiseAddressContainer(ref l_StreetAddress, atAddressTypes.atStreet, location);
                                l_StreetAddress.City = l_strValue;
                                break;

                            case "P_STREETADDRESS":
                                InitialiseAddressContainer(ref l_PostalAddress, atAddressTypes.atPostal, location);
                                l_PostalAddress.AddressLines = l_strValue;
                                break;

                            case "P_CITY":
                                InitialiseAddressContainer(ref l_PostalAddress, atAddressTypes.atPostal, location);
                                l_PostalAddress.Suburb = l_strValue;
                                break;

                            case "P_STATE":
                                InitialiseAddressContainer(ref l_PostalAddress, atAddressTypes.atPostal, location);
                                l_PostalAddress.State = l_strValue;
                                break;

                            case "P_POSTCODE":
                                InitialiseAddressContainer(ref l_PostalAddress, atAddressTypes.atPostal, location);
                                l_PostalAddress.Postcode = l_strValue;
                                break;

                            case "P_COUNTRY":
                                InitialiseAddressContainer(ref l_PostalAddress, atAddressTypes.atPostal, location);
                                l_PostalAddress.Country = l_strValue;
                                break;

                            case "P_REGION":
                                InitialiseAddressContainer(ref l_PostalAddress, atAddressTypes.atPostal, location);
                                l_PostalAddress.City = l_strValue;
                                break;

                            // Any value starting with Y or y marks the location as internal. Every
                            // other non-empty value marks it as external.
                            case "INTERNAL":
                                string l_internal = l_strValue.ToUpper();
                                if (l_internal.StartsWith("Y"))
                                {
                                    location.IsWithin = true;
                                }
                                else
                                {
                                    location.IsWithin = false;
                                }
                                break;

                            case "IDNUMBER":
                                location.IdNumber = l_strValue;
                                break;

                            case "HONORIFIC":
                                location.Honorific = l_strValue;
                                break;

                            case "INITIALS":
                                location.Initials = l_strValue;
                                break;

                            case "GIVENNAMES":
                                location.GivenNames = l_strValue;
                                break;

                            case "SURNAME":
                                location.Surname = l_strValue;
                                break;

                            case "BUSINESSPHONE":
                                location.PhoneNo = l_strValue;
                                break;

                            case "MOBILE":
                                location.MobileNo = l_strValue;
                                break;

                            case "HOMEPHONE":
                                location.AhPhoneNo = l_strValue;
                                break;

                            case "FAX":
                                location.FaxNo = l_strValue;
                                break;

                            case "DOB":
                                DateTime dob;
                                // A date of birth that does not parse under the current culture is
                                // ignored without an error.
                                if (DateTime.TryParse(l_strValue, out dob))
                                    location.DateOfBirth = dob;
                                break;

                            case "GENDER":
                                location.Gender = GetGenderFromString(l_strValue);
                                break;

                            // `COMPANYNAME` writes the same `Surname` property as `SURNAME`, so
                            // whichever pair comes later in the string wins.
                            case "COMPANYNAME":
                                location.Surname = l_strValue;
                                break;

                            case "JOBTITLE":
                                location.JobDescription = l_strValue;
                                break;
                        }
                    }
                }

                Logger.LogInformation("Saving new location");
                location.Save();
                // Success depends on the location's `ErrorCode` after `Save`, not on an exception.
                if (location.ErrorCode == 0)
                {
                    Logger.LogDebug("Save new location success");
                    return_value = true;
                }
                else
                {
                    Logger.LogWarning("Save new location failed: " + location.ErrorMessage);
                    // A location that failed to save is released as a COM object and not returned.
                    Marshal.ReleaseComObject(location);
                    location = null;
                    return_value = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                location = null;
            }
            
            return return_value;
        }

        /// <summary>
        /// Maps free text to a gender by its first letter, ignoring case under the current culture.
        /// "female" gives female and "m" gives male. Other non-empty text gives unknown, and null
        /// or empty gives unspecified.
        /// </summary>
        private gnGender GetGenderFromString(string gender_string)
        {
            gnGender gender = gnGender.gnUnspecified;

            if (!string.IsNullOrEmpty(gender_string))
            {
                if (gender_string.StartsWith("M", StringComparison.CurrentCultureIgnoreCase))
                    gender = gnGender.gnMale;
                else if (gender_string.StartsWith("F", StringComparison.CurrentCultureIgnoreCase))
                    gender = gnGender.gnFemale;
                else
                    gender = gnGender.gnUnknown;
            }

            return gender;
        }

        /// <summary>
        /// Creates an address of the given type on the location only on first use. The caller keeps
        /// the reference, so later keys of the same kind update that one entry.
        /// </summary>
        private static void InitialiseAddressContainer(ref LocAddress location_address, atAddressTypes address_type, Location location)
        {
            // only initialise it, if it hasn't been done for this address type
            if (location_address == null)
            {
                location_address = location.LocAddresses.New();
                location_address.AddressType = address_type;
            }
        }

        /// <summary>
        /// Splits concatenated string of locations by '|||': while avoiding '||||', '||||||' or longer and '|||||' or longer
        /// </summary>
        /// The requirements lead to running the Replace operation repetitively for as long as a match is found, either """(?<=\|\|){0,3}\|\|\|(?=[^\|]|$)""" or """(?<=[^\|]|^)\|\|\|(?=\|\||$)"""
        /// Your average conventional string split solution can't handle this use case using a single operation, therefore we need to add a character not used in locations_string as
        /// a delimiter, then split on this new character.
        private static string[] SplitLocationsString(string locations_string) 
        {
            string locations_string_old;
            // The null character serves as the split marker. This works because input location
            // strings do not contain it.
            string DELIMITER = "\0";
			do
            {
                locations_string_old = locations_string;
                // Replaces '|||' with the marker only when it is preceded by start of string, a
                // non-pipe character or two to three pipes, and followed by a non-pipe character
                // or end of string. "A|||B" becomes "A", marker, "B", while "A||||B" has no match
                // and stays whole.
                locations_string = Regex.Replace(locations_string_old, @"(?<=[\|]{2,3}|[^\|]|^)\|\|\|(?=[^\|]|$)", DELIMITER);
            } while (locations_string != locations_string_old);

            // Pieces that are empty or whitespace only are dropped, so leading, trailing or
            // doubled separators produce no empty locations.
            return locations_string.Split(DELIMITER[0]).Where(location => !string.IsNullOrWhiteSpace(location)).ToArray();
        }

        /// <summary>
        /// Applies each location in a field value to the record, resolving it by barcode, by a '||'
        /// field search, or as a plain location string. It stops at the first location that cannot
        /// be resolved. A null value throws inside `Regex.Replace`, and the catch returns that as
        /// `error_message`.
        /// </summary>
        private bool ApplyLocation(string field_name, string field_value, string field_type, Record record, ref string error_message)
        {
            bool success = true;
            // Records whether the caller gave no field name. In that case each location string
            // supplies its own contact type.
            bool blnCheckFieldName = string.IsNullOrEmpty(field_name);
            error_message = "";

            try
            {
                string[] locations_strings = SplitLocationsString(field_value);

                for (int i = 0; (i < locations_strings.Length) && success; i++)
                {
                    Location location = null;

                    // Resets the field name on every pass when it came in empty. Without this, the
                    // contact type found in the first location string would be applied to all the
                    // following ones.
                    field_name = blnCheckFieldName ? "" : field_name;

                    if (field_type == "Location Barcode")
                    {
                        Logger.LogDebug("Extracting location from barcode value");

                        string errorMessage = "";
                        // Barcodes must pass validation for the "L" kind and the current database
                        // id; a failed barcode stops processing with an unresolved message.
                        bool barcodeOK = BarcodeUtil.Validate(locations_strings[i], "L", CurrentDatabaseID, ref errorMessage);
                        if (barcodeOK)
                        {
                            // A valid barcode is turned into a Uri and looked up. A missing
                            // location leaves `location` null and is caught by the null check
                            // below.
                            int uri = BarcodeUtil.ExtractUri(locations_strings[i]);
                            location = _database.GetLocation(uri);
                        }
                        else
                        {
                            Logger.LogWarning("Location barcode validation failed - " + errorMessage);
                            error_message = String.Format("Unresolved {0} location {1}", field_name, locations_strings[i]);
                            success = false;
                        }
                    }
                    // find by fields: check for existence of field delimeter
                    else if (!String.IsNullOrEmpty(locations_strings[i]) && locations_strings[i].Contains("||"))
                    {
                        // Scan for existing location and process by field
                        FindLocationByField(locations_strings[i], out location);
                    }
                    else
                    {
                        // A string without '||' is passed whole to `ExtractLocation`.
                        Logger.LogDebug("Extracting location from location string");
                        // not 'find by field option' so extract details as normal
                        location = ExtractLocation(locations_strings[i]);
                    }

                    // This null check also covers the field search, whose own return value is not
                    // used. A location that could not be found or created fails here.
                    if (success && (location == null))
                    {
                        error_message = string.Format("Unresolved {0} location {1}", field_name, locations_strings[i]);
                        success = false;
                    }

                    if (success)
                    {
                        Logger.LogInformation($"Checking Field Name: {field_name}");
                        Logger.LogDebug($"Location String: {locations_strings[i]}");

                        // try to extract contact type from location string if contact type was not specified in the field name
                        // e.g. ||ContactType||Owner||
                        if (string.IsNullOrEmpty(field_name))
                        {
                            Logger.LogInformation("Field name is empty - searching location string for value");
                            // Only with an empty field name is the contact type read from a
                            // "ContactType||Owner" pair in the string. If there is no such pair,
                            // the name stays empty.
                            field_name = ExtractContactTypeFromLocation(locations_strings[i]);
                            Logger.LogInformation($"New Field Name: {field_name}");
                        }
                        

                        // Applies the resolved location to the record under the chosen field name.
                        ApplyLocationInternal(field_name, record, location);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());

                error_message = ex.Message;
                success = false;
            }


            return success;
        }

        /// <summary>
        /// Finds an element equal to `CONTACTTYPE`, ignoring case, and maps the element after it
        /// through `ContactTypeNameToID`. "A||ContactType||Owner" gives "OwnerLoc". Without that
        /// key it returns an empty string.
        /// </summary>
        private string ExtractContactTypeFromLocation(string location_string)
        {
            string contact_type_name = "";

            string[] location_elements = location_string.Split(new string[] { "||" }, StringSplitOptions.None);

            int contact_idx = Array.FindIndex(location_elements, 
                t => string.Equals(t, "CONTACTTYPE", StringComparison.InvariantCultureIgnoreCase));

            if (contact_idx >= 0)
            {
                contact_type_name = ContactTypeNameToID(location_elements[contact_idx + 1]);
            }

            return contact_type_name;
        }

        /// <summary>
        /// Maps a contact type name to its location field id with exact, case-sensitive matching.
        /// For example, "owner" is not mapped.
        /// </summary>
        private string ContactTypeNameToID(string contact_type_name)
        {
            switch (contact_type_name)
            {
                case "Author":
                    return "AuthorLoc";
                
                case "Addressee":
                    return "AddresseeLoc";
                
                case "Client":
                    return "ClientLoc";
                
                // Both "Current" and "Other" map to the same "OtherLoc" id.
                case "Current":
                    return "OtherLoc";
                
                case "Home":
                    return "HomeLoc";
                
                case "Other":
                    return "OtherLoc";
                
                case "Owner":
                    return "OwnerLoc";
                
                case "Custom1":
                    return "Custom1Loc";
                
                case "Custom2":
                    return "Custom2Loc";
                
                case "Custom3":
                    return "Custom3Loc";
                
                case "Custom4":
                    return "Custom4Loc";
                
                case "Custom5":
                    return "Custom5Loc";
                
                case "Custom6":
                    return "Custom6Loc";
                
                case "Custom7":
                    return "Custom7Loc";
                
                case "Custom8":
                    return "Custom8Loc";
                
                case "Custom9":
                    return "Custom9Loc";
                
                case "Custom10":
                    return "Custom10Loc";

                // Unknown names are returned unchanged, so a caller can pass a field id such as
                // "OwnerLoc" directly.
                default:
                    return contact_type_name;
            }
        }
        #endregion

    }
}
