/*
 * Builds and updates records in the records-manager database held in `_database`, using upload
 * field dictionaries, workflow templates and date, boolean and location strings supplied by a
 * calling service. A new record starts in CreateRecord, which picks the record type and number.
 * SetRecordStandardFieldsBeforeSave applies created and due dates, SetRecordStandardFields
 * dispatches locations, classification, links, security, notes and actions, and
 * SetRecordStandardFieldsAfterSave applies the current location, with GetRecordTitle working out
 * the title. Most helpers catch exceptions, log a warning and report failure as null, false or an
 * error message. Date text from every path goes through ConvertDateString, so its accepted formats
 * govern all date fields.
 */
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using TRIM.SDK;


namespace PriraTor.Connectors.TrimNet.NetClient
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        /// <summary>
        /// Only the exact field names "Date Created" and "Date Due" with a non-empty value change
        /// the record; any other name, or an empty value, leaves it untouched and returns true with
        /// an empty message. The string goes through ConvertDateString, whose FormatException lands
        /// in the catch below and yields false.
        /// </summary>
        private bool ApplyRecordDate(string field_name, string field_value, Record record, ref String error_message)
        {
            bool result = true;
            // Cleared first so a caller reusing the same ref variable never sees an older message
            // after a successful call.
            error_message = "";
            try
            {
                // CREATED
                if (field_name == "Date Created" && !string.IsNullOrEmpty(field_value))
                {
                    Logger.LogInformation("Setting DATE CREATED = " + field_value);

                    // ConvertDateString returns a DateTime, which is explicitly cast to the SDK's
                    // TrimDateTime; the keyword "NOW" gives the current local date and time,
                    // "TODAY" gives local midnight.
                    record.DateCreated = (TrimDateTime) ConvertDateString(field_value);

                    // The error code is read after the assignment so that a failure the record
                    // reports through its Error object, and not by throwing, still turns into a
                    // false result with the SDK message attached.
                    if (record.Error.ErrorCode != 0)
                    {
                        error_message = $"Failed to apply record created date value = {field_value}, {record.ErrorMessage}";
                        result = false;
                    }
                }

                // DUE
                if (field_name == "Date Due" && !string.IsNullOrEmpty(field_value))
                {
                    Logger.LogInformation("Setting DUE DATE = " + field_value);

                    record.DateDue = (TrimDateTime) ConvertDateString(field_value);

                    if (record.Error.ErrorCode != 0)
                    {
                        error_message = $"Failed to apply record due date value = {field_value}, {record.ErrorMessage}";
                        result = false;
                    }
                }
            }
            catch(Exception e)
            {
                // Catches both an unparseable date (FormatException from ConvertDateString) and
                // SDK exceptions; the date branches share this one message prefix.
                Logger.LogWarning(e, e.ToString());
                error_message = $"Failed to apply record dates - {e.Message}";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Looks up an action definition by name and converts it to the library's ActionInfo shape.
        /// Any exception, such as an unknown name, is logged and the method returns null, so
        /// callers must null-check.
        /// </summary>
        public ActionInfo GetActionInfo(string name)
        {
            ActionInfo result = null;

            try
            {
                result = ActionInfo.FromActionDef(new ActionDef(_database, name));
            }
            catch (System.Exception e) 
            {
                Logger.LogWarning(e, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Same lookup as GetActionInfo but hands back the raw SDK ActionDef; null means the
        /// constructor threw.
        /// </summary>
        private ActionDef GetAction(string name)
        {
            ActionDef result = null;

            try
            {
                result = new ActionDef(_database, name);
            }
            catch (System.Exception e)
            {
                Logger.LogWarning(e, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Enumerates every record type allowed by the purpose filter and returns the first whose
        /// name equals the requested one, ignoring case under the current culture. Returns null
        /// when nothing matches or the search throws, so null covers both "not found" and "lookup
        /// failed".
        /// </summary>
        private RecordType GetRecordType(string name, RecordTypeFilter filter)
        {
            try
            {
                TrimMainObjectSearch search = new TrimMainObjectSearch(_database, BaseObjectTypes.RecordType);
                // The flags enum is passed as a plain int, so combined flags survive; CreateRecord
                // passes RecordsOnly | Enabled to limit the search to enabled record types that
                // make records.
                search.SetPurpose((int)filter);
                // SelectAll fills the search with every object the purpose filter admits; the name
                // test happens client side in the loop below, which is a linear scan.
                search.SelectAll();

                foreach (RecordType rt in search)
                {
                    if (string.Equals(name, rt.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return rt;
                    }
                }

                return null;
            }
            catch(Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Appends text to the record's notes on a new line instead of replacing them; failures are
        /// only logged, so the caller cannot tell whether the notes changed.
        /// </summary>
        private void ApplyRecordNotes(Record record, string new_notes_text)
        {
            try
            {
                record.SetNotes(new_notes_text, NotesUpdateType.AppendWithNewLine);
                Logger.LogInformation("Notes updated with = " + new_notes_text + ", Mode = nuAppendWithNewLine");
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
            }
        }

        /// <summary>
        /// Chooses the rendition kind from the file extension alone, compared in upper case. For
        /// example "mail.eml" becomes ".EML" and NativeMail, "photo.jpeg" becomes Multimedia, and
        /// "scan.tif" or a path with no extension (empty string) falls to OtherRendition.
        /// </summary>
        private RenditionType GetRenditionType(string document_path)
        {
            string extension = System.IO.Path.GetExtension(document_path).ToUpper();

            switch (extension)
            {
                case ".EML":
                    Logger.LogInformation("Rendition Type: Native Mail");
                    return RenditionType.NativeMail;

                case ".PDF":
                    Logger.LogInformation("Rendition Type: Long Term Storage (PDF)");
                    return RenditionType.LongTermStoragePDF;

                case ".PNG":
                case ".JPG":
                case ".GIF":
                case ".BMP":
                case ".JPEG":
                    Logger.LogInformation("Rendition Type: Multimedia");
                    return RenditionType.Multimedia;

                default:
                    Logger.LogInformation("Rendition Type: Other");
                    return RenditionType.OtherRendition;
            }
        }

        /// <summary>
        /// Resolves a location from a single string that CommonFunctions splits into a sort name
        /// and a URI. A positive URI wins and the sort name is ignored; a URI of zero or less makes
        /// the sort name the key. Any failure, including an unknown location, returns null.
        /// </summary>
        private Location ExtractLocation(string location_data)
        {
            Location result = null;

            try
            {
                string sort_name;
                Int64 uri;

                CommonFunctions.GetInfoFromLocationString(location_data, out sort_name, out uri);

                if (uri > 0)
                {
                    Logger.LogDebug("Extracting Location by URI");
                    // The Int64 is cast to TrimURI so the location is fetched by its unique
                    // identifier.
                    result = new Location(_database, (TrimURI)uri);
                }
                else
                {
                    Logger.LogDebug("Extracting Location by Sort Name");
                    result = new Location(_database, sort_name);
                }
            }
            catch (System.Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Creates and saves a workflow from a named template, tied to a reference record, and
        /// optionally assigns a person to its first live activities. Returns true only when the
        /// workflow saved without an error code; the failure reason goes into error_message and
        /// exceptions are logged and reported by message.
        /// </summary>
        private bool CreateWorkflowFromTemplate(string template_name, string workflow_title, Location next_action_assignee, Record reference_document, ref string error_message)
        {
            bool result = false;
            error_message = "";

            try
            {
                WorkflowTemplate wf_template = null;
                Workflow wf_record = null;

                bool success = true;

                // get workflow template

                if (success)
                {
                    // Loading the template by name throws for an unknown name, which reaches the
                    // catch block and becomes the error message.
                    wf_template = new WorkflowTemplate(_database, template_name);

                    if (wf_template == null)
                    {
                        error_message = "Template name not found";
                        success = false;
                    }
                }

                if (success)
                {
                    // generate workflow

                    wf_record = wf_template.NewWorkflow(reference_document); // reference document is required

                    if (string.IsNullOrEmpty(workflow_title))
                    {
                        Logger.LogDebug("Generating default title for workflow");
                        // A default title is the template name, a space, the current local short
                        // date, a space and the short time, all formatted by the current culture,
                        // e.g. "Review <date> <time>".
                        workflow_title = template_name + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                    }

                    Logger.LogInformation("Creating workflow with title '" + workflow_title + "'");
                    wf_record.Name = workflow_title;
                    // The save must come before reading the error code and before touching
                    // activities, since the activities are adjusted on a saved workflow.
                    wf_record.Save();

                    // POST-PROCESSING ------------------------

                    if (wf_record.Error.ErrorCode == 0)
                    {
                        // optionally, reset the assignee for the initial activity

                        if (next_action_assignee != null)
                        {
                            // Walks every activity by index; only activities in the running state
                            // are candidates, and of those only the ones with no assignee receive
                            // next_action_assignee, so an existing assignment is kept.
                            for (int i = 0; i < wf_record.ActivityCount; i++)
                            {
                                Activity activity = wf_record.GetActivity(i);

                                if (activity.State == ActivityStates.RunningActivity)
                                {
                                    Logger.LogInformation($"Activity '{activity.Name}' is ready to start, assigned to = '{activity.AssignedTo?.FormattedName}'");

                                    if(activity.AssignedTo == null)
                                    {
                                        Logger.LogInformation("Setting activitity assignee = '" + next_action_assignee.FormattedName + "'");
                                        activity.AssignedTo = next_action_assignee;
                                        // Each changed activity is saved on its own; the workflow
                                        // itself is not saved again afterwards.
                                        activity.Save();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed save skips all assignee handling and carries the SDK's message
                        // back to the caller.
                        error_message = "Save workflow failed: " + wf_record.ErrorMessage;
                        success = false;
                    }
                }

                wf_template = null;
                wf_record = null;

                result = success;
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = e.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Finds every workflow linked to the record through a WorkflowRecord search clause and
        /// returns the requested property of each. ToArray forces the search to run inside the try,
        /// so SDK errors during enumeration are caught; on any failure the method returns null
        /// instead of an empty sequence.
        /// </summary>
        private IEnumerable<string?> GetRecordWorkflowValues(Record record, string property_name)
        {
            try
            {
                Logger.LogInformation("Lookup up workflows for record '" + record.Number + "'");

                TrimMainObjectSearch search = new TrimMainObjectSearch(_database, BaseObjectTypes.Workflow);
                TrimSearchClause search_clause = new TrimSearchClause(_database, BaseObjectTypes.Workflow, SearchClauseIds.WorkflowRecord);
                // The clause criteria come from the record object itself, so only workflows
                // attached to this record match.
                search_clause.SetCriteriaFromObject(record);
                search.AddSearchClause(search_clause);

                // Count is read from the search before enumeration purely for logging.
                Logger.LogInformation("Workflow count = {Count}", search.Count);

                return search.OfType<Workflow>().Select(workflow => GetWorkflowPropertyValue(workflow, property_name)).ToArray();
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// An empty or null property name means "NAME". NAME and JOBNUMBER, in any case, are read
        /// straight from the workflow; every other name falls back to the generic
        /// GetObjectPropertyValue lookup on the workflow object.
        /// </summary>
        private string GetWorkflowPropertyValue(Workflow workflow, string property_name)
        {
            if (string.IsNullOrEmpty(property_name))
            {
                property_name = "NAME";
            }

            Logger.LogInformation("Getting workflow property or field: " + property_name);

            // Enumerations lack the completeness
            switch (property_name.ToUpperInvariant())
            {
                case "NAME": return workflow.Name;
                case "JOBNUMBER": return workflow.JobNumber;
            }

            return GetObjectPropertyValue(workflow, property_name);
        }

        /// <summary>
        /// Formats the current database user through LocationInfo and CommonFunctions; any failure
        /// is logged and yields an empty string, never null.
        /// </summary>
        private string GetLoggedOnUser()
        {
            string user_string = "";

            try
            {
                user_string = CommonFunctions.GetUserString(LocationInfo.FromLocation(_database.CurrentUser));
            }
            catch (Exception e) {
                Logger.LogWarning(e, e.ToString());
            }

            return user_string;
        }

        /// <summary>
        /// Treats a template as valid when it can be constructed by name. A thrown exception gives
        /// false with the exception text as the message.
        /// </summary>
        private bool ValidateWorkflowTemplate(string template_name, ref string error_message)
        {
            bool result = false;
            error_message = "";

            try
            {
                Logger.LogInformation("Getting workflow template by name '" + template_name + "'");
                WorkflowTemplate wf_template = new WorkflowTemplate(_database, template_name);

                if (wf_template != null)
                {
                    Logger.LogDebug("Found workflow template");
                    result = true;
                }
                else
                {
                    error_message = "Template name not found";
                    result = false;
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = e.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Downloads the electronic document of a record, found by URI, into a temporary location
        /// and returns its path. Checks run in order: checked out, then not electronic, then the
        /// download; the first failing check sets the message and later steps are skipped. On any
        /// failure document_path remains empty unless the download itself returned a path before
        /// reporting an error.
        /// </summary>
        public bool ImportRecord(Int64 record_uri, out string document_path, out string error_message)
        {
            bool result = false;
            document_path = "";
            error_message = "";

            try
            {
                bool success = true;

                Record record = new Record(_database, (TrimURI)record_uri);

                if (success && record == null) 
                {
                    error_message = "Record URI not found.";
                    success = false;

                }
                
                // check if the record is a valid for importing (e.g. not checked out)

                if (success && !string.IsNullOrEmpty(record.CheckedOutPath))
                {
                    error_message = "Unable to import file. The record is currently checked out.";
                    success = false;
                }

                if (success && !record.IsElectronic)
                {
                    error_message = "Only electronic files (TIF, PDF) can be imported.";
                    success = false;
                }

                if (success)
                {
                    Logger.LogInformation("Downloading file to temp path");
                    // The literal "%TEMP%" token is passed as the destination and the path
                    // returned by GetDocument is what goes back to the caller; the remaining
                    // arguments are passed as false and empty strings.
                    document_path = record.GetDocument("%TEMP%", false, "", "");

                    // Download errors are read from the record's Error object after the call, not
                    // only from exceptions.
                    if (record.Error.ErrorCode != 0)
                    {
                        error_message = record.ErrorMessage;
                        success = false;
                    }
                }

                result = success;
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = "Import Record failed - " + e.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Loads a record by its number; an unknown number throws inside the SDK and the method
        /// returns null after logging.
        /// </summary>
        private Record GetRecord(string record_number)
        {
            Record result = null;

            try
            {
                result = new Record(_database, record_number);
            }
            catch(Exception e) 
            {
                Logger.LogWarning(e, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Loads a record by URI; same contract as the number overload, null when loading throws.
        /// </summary>
        private Record GetRecord(Int64 record_uri)
        {
            Record result = null;

            try
            {
                result = new Record(_database, (TrimURI)record_uri);
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Converts service date text to a DateTime. "NOW" and "TODAY" are matched ignoring case.
        /// Digit-only strings use a fixed day-month-year layout: six digits mean a two-digit year,
        /// eight digits a four-digit year, optionally followed by a space and a time of 4 or 6
        /// digits, with or without colons. Anything else is parsed with the current culture. Every
        /// failure is rethrown as FormatException carrying the original text.
        /// </summary>
        private DateTime ConvertDateString(string date_string)
        {
            try
            {
                if (string.Compare(date_string, "NOW", true) == 0)
                {
                    Logger.LogDebug("Detected date variable: NOW");
                    return DateTime.Now;
                }

                if (string.Compare(date_string, "TODAY", true) == 0)
                {
                    Logger.LogDebug("Detected date variable: TODAY");
                    return DateTime.Today;
                }

                string? customFormat = null;

                // Handle custom formats provided by service

                if (Regex.IsMatch(date_string, @"^\d{6}$"))
                {
                    customFormat = "ddMMyy";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{4}$"))
                {
                    customFormat = "ddMMyy HHmm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{2}:\d{2}$"))
                {
                    customFormat = "ddMMyy HH:mm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{6}$"))
                {
                    customFormat = "ddMMyy HHmmss";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{2}:\d{2}:\d{2}$"))
                {
                    customFormat = "ddMMyy HH:mm:ss";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8}$"))
                {
                    customFormat = "ddMMyyyy";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{4}$"))
                {
                    customFormat = "ddMMyyyy HHmm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{2}:\d{2}$"))
                {
                    customFormat = "ddMMyyyy HH:mm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{6}$"))
                {
                    customFormat = "ddMMyyyy HHmmss";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{2}:\d{2}:\d{2}$"))
                {
                    customFormat = "ddMMyyyy HH:mm:ss";
                }

                Logger.LogInformation("Date string before conversion = " + date_string);
                DateTime result;

                if(!string.IsNullOrEmpty(customFormat))
                {
                    Logger.LogInformation("Converting date using custom format = " + customFormat);
                    // Exact parsing under the invariant culture rejects out-of-range parts such as
                    // day 32 or hour 25, which then surfaces as the FormatException below.
                    result = DateTime.ParseExact(date_string, customFormat, CultureInfo.InvariantCulture);
                }
                else
                {
                    Logger.LogInformation("Converting date using current culture = " + CultureInfo.CurrentCulture.DisplayName);
                    // Strings with separators such as slashes or dashes land here, so how they are
                    // read depends on the culture of the running process.
                    result = DateTime.Parse(date_string, CultureInfo.CurrentCulture);
                }

                Logger.LogDebug("DateTime = " + result.ToString("yyyy-MM-dd HH:mm:ss"));
                return result;
            }
            catch (Exception)
            {
                // The original exception is not attached as the inner exception; only the input
                // string is reported.
                throw new System.FormatException("Unable to convert date string: " + date_string);
            }
        }

        /// <summary>
        /// Returns true when the first character is Y, T or 1 in either case, so "yes", "True" and
        /// "1" are true while "no", "0" and "false" are false. Null, empty or whitespace-only text
        /// is false, and a leading space makes the result false because the pattern is anchored at
        /// the very start.
        /// </summary>
        private bool ConvertBooleanString(string boolean_string)
        {
            if (string.IsNullOrWhiteSpace(boolean_string))
                return false;

            // True = T, Y, 1
            return Regex.IsMatch(boolean_string, @"^[YT1]", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Creates an unsaved record from the "Record Type" and "Record Number Pattern" upload
        /// fields. An empty type name defaults to "Document"; a supplied number must not already
        /// exist and the type must be an enabled record type. The new record is written to the ref
        /// parameter only on success and then receives the number as its long number.
        /// </summary>
        private bool CreateRecord(IUploadFieldDictionary upload_fields, ref Record record, ref string error_message)
        {
            bool result = false;

            try
            {
                string rt_name = upload_fields["Record Type"].Value;
                string rn_name = upload_fields["Record Number Pattern"].Value;

                bool success = true;
                RecordType rt = null;

                if(string.IsNullOrEmpty(rt_name))
                {
                    Logger.LogWarning("Record type not specified. Defaulting to 'Document' record type");
                    rt_name = "Document";
                }

                // The number check comes before the record type search, so a taken number fails
                // fast; an empty number skips the check and leaves numbering to the record type.
                if (!string.IsNullOrEmpty(rn_name) && !IsRecordNumberAvailable(rn_name))
                {
                    error_message = $"Record number '{rn_name}' is already in use.";
                    success = false;
                }

                // Locate valid record type to base new Record on

                if(success)
                {
                    Logger.LogInformation("Getting record type: " + rt_name);
                    // A type that exists but is disabled or not a record type is treated the same
                    // as an unknown name.
                    rt = GetRecordType(rt_name, (RecordTypeFilter.RecordsOnly | RecordTypeFilter.Enabled));

                    if (rt == null)
                    {
                        error_message = "A valid record type must be selected to create a document";
                        success = false;
                    }
                }

                // Create Record

                if (success)
                {
                    Logger.LogDebug("Creating record using specified record type");
                    record = new Record(_database, rt);

                    if(!string.IsNullOrEmpty(rn_name))
                    {
                        Logger.LogInformation("Setting record number = " + rn_name);
                        // LongNumber is set only when a number was supplied.
                        record.LongNumber = rn_name;
                    }

                    Logger.LogDebug("Created record " + record.Number);

                    result = true;
                }
            }
            catch (System.Exception e)
            {
                // Unlike most methods here, the exception is reported only through error_message
                // and is not logged.
                error_message = "CreateRecord Exception: " + e.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Treats a failure to load a record by that number as available, since loading a
        /// record number that does not exist throws.
        /// </summary>
        private bool IsRecordNumberAvailable(string long_record_number)
        {
            // A `new` expression cannot produce null, so whenever the constructor succeeds the
            // result is false, meaning the number is taken; only an exception gives true.
            try
            {
                Record record = new Record(_database, long_record_number);
                return record == null;
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                return true;
            }
        }

        /// <summary>
        /// Determines whether the field value contains the inherit from parent placeholder
        /// </summary>
        /// <param name="field_value">Field value</param>
        private bool FieldHasInheritFromParentPlaceholder(string field_value)
        {
            // The comparison upper-cases the value first, so the placeholder is found in any
            // letter case and anywhere inside the text.
            return field_value != null && (field_value.ToUpper().Contains("<<INHERIT_FROM_PARENT>>"));
        }

        /// <summary>
        /// Determines whether the field has an explicit flag to inherit from parent.
        /// </summary>
        /// <remarks>The field value is completely ignored.</remarks>
        /// <param name="field_value">The field value.</param>
        private bool FieldHasInheritFromParentFlag(string field_value)
        {
            // Only a value that begins with the flag matches, in any case;
            // "<<INHERIT_FROM_PARENT>>" does not, because it starts with "<".
            return field_value != null && (field_value.ToUpper().StartsWith("INHERIT_FROM_PARENT"));
        }

        /// <summary>
        /// Get file title or revised container record title with important checks (e.g. file title for new revision was not set)
        /// </summary>
        /// <param name="upload_fields">Upload fields holding the title to set</param>
        /// <param name="document_path">Path of the document being uploaded</param>
        /// <param name="container">Container before revising</param>
        /// <param name="record">Revised record</param>
        /// <param name="revising_record">Whether an existing record is being revised</param>
        private string GetRecordTitle(IUploadFieldDictionary upload_fields, string document_path, Record container, Record record, bool revising_record)
        {
            // The steps run in this order: placeholder replacement, whole-title inheritance, then
            // removal of the extension when the title equals the file name. For example "Minutes
            // <<inherit_from_parent>>" with container title "Board" becomes "Minutes Board", and
            // title "report.PDF" for document "Report.pdf" becomes "Report".
            string result = "";

            // Selectively handle inheriting and title placeholder behaviours

            if(!upload_fields["Title"].isIgnored)
            {
                // Get the title defined on service before post-processing
                result = upload_fields["Title"].Value;

                // Placeholder and flag handling need a container; without one the raw text,
                // placeholder included, is kept.
                if(container != null && FieldHasInheritFromParentPlaceholder(result) )
                {
                    Logger.LogInformation("Replacing inherit placeholder(s) with container title");
                    // "<<" and ">>" have no special meaning in a regular expression, so the
                    // pattern matches the placeholder literally while IgnoreCase allows any letter
                    // case.
                    result = Regex.Replace(result, "<<INHERIT_FROM_PARENT>>", container.TypedTitle, RegexOptions.IgnoreCase);
                }

                if(container != null && FieldHasInheritFromParentFlag(result))
                {
                    Logger.LogInformation("Inheriting title from container");
                    // The flag check runs after the replacement and replaces the whole title, so
                    // any text after the flag is discarded.
                    result = container.TypedTitle;
                }

                if(string.Compare(Path.GetFileName(document_path), result, true) == 0)
                {
                    Logger.LogDebug("Removing file extension from record title");
                    // The comparison is case-insensitive, and only an exact match with the file
                    // name triggers the strip; a title that merely contains the file name is kept.
                    result = Path.GetFileNameWithoutExtension(document_path); // remove the file extention
                }
            }

            // An ignored Title field leaves result empty and falls through to this fallback as
            // well.
            if(String.IsNullOrEmpty(result))
            {
                if (revising_record)
                {
                    result = record.Title; // to support revising, the Title may not have been set in this case
                }
                else
                {
                    // A single space, not an empty string, is returned for new records.
                    result = " "; // need to set this to something, TRIM does not like empty titles
                }
            }

            // log for information

            Logger.LogInformation("Record title set to = " + result);
            return result;
        }

        /// <summary>
        /// Finalises the record while keeping earlier versions in the container, because SetAsFinal
        /// receives false. Failures reported by the record's Error object are logged and returned;
        /// exceptions are returned as a message without logging.
        /// </summary>
        private bool MarkRecordAsFinal(Record record, ref string error_message)
        {
            bool result = true;
            error_message = "";

            /* Finalize record */

            // When marking as final, keep existing checkin comments
            // Use value [TRUE] to purge / not store any previous version(s) in the container

            try
            {
                Logger.LogInformation("Finalising Record, retaining any prior versions");

                record.SetAsFinal(false);

                if (record.Error.ErrorCode != 0)
                {
                    Logger.LogWarning(record.ErrorMessage);
                    error_message = $"Mark record as final failed - {record.ErrorMessage}";
                    result = false;
                }
            }
            catch (System.Exception e)
            {
                error_message = $"Mark record as final exception - {e.Message}";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Walks the upload fields in index order and dispatches each non-ignored, non-empty field
        /// by exact name to the matching setter; unknown names are silently skipped. The loop stops
        /// at the first setter that returns false, so later fields are not applied, and the failing
        /// setter's message is prefixed and returned.
        /// </summary>
        private bool SetRecordStandardFields(IUploadFieldDictionary upload_fields, Record record, ref string error_message)
        {
            bool result = true;
            error_message = "";

            try
            {
                bool success = true;
                string new_error_message = "";

                // Including success in the loop condition is what stops processing at the first
                // failure.
                for (int i = 0; i < upload_fields.Count && success; i++)
                {
                    UploadFieldInfo field = upload_fields[i];

                    if (!field.isIgnored && !String.IsNullOrEmpty(field.Value))
                    {
                        Logger.LogDebug("Processing field: " + field.FieldName);
                        switch (field.FieldName)
                        {
                            case "Title (Structured Part)":
                                // Plain assignments like this one cannot set success to false.
                                record.GeneratedTitle = field.Value;
                                break;

                            case "AutoLoc":
                                // AutoLoc passes an empty field name, unlike the named location
                                // fields below that pass their own name, so ApplyLocation receives
                                // no target field for it.
                                success = ApplyLocation("", field.Value, field.SelectedType, record, ref new_error_message);
                                break;

                            case "HomeLoc":
                            case "AddresseeLoc":
                            case "AuthorLoc":
                            case "ClientLoc":
                            case "OwnerLoc":
                            case "OtherLoc":
                            case "PrimaryContactLoc":
                            case "Custom1Loc":
                            case "Custom2Loc":
                            case "Custom3Loc":
                            case "Custom4Loc":
                            case "Custom5Loc":
                            case "Custom6Loc":
                            case "Custom7Loc":
                            case "Custom8Loc":
                            case "Custom9Loc":
                            case "Custom10Loc":
                                // All named location fields share one call; the field name tells
                                // ApplyLocation which location slot to fill, and SelectedType is
                                // passed through with the value.
                                success = ApplyLocation(field.FieldName, field.Value, field.SelectedType, record, ref new_error_message);
                                break;

                            case "Classification":
                                // Value is "SCHEME;CODE"
                                success = ApplyClassificationType(field.FieldName, field.Value, record, ref new_error_message);
                                break;

                            case "External ID":
                                record.ExternalReference = field.Value;
                                break;

                            case "Notes":
                                // "Notes" appends on a new line, while "Notes With User Stamp"
                                // below appends with the user stamp; neither replaces existing
                                // notes.
                                record.SetNotes(field.Value, NotesUpdateType.AppendWithNewLine);
                                Logger.LogInformation($"Notes updated with = {field.Value}, Mode = AppendWithNewLine");
                                break;

                            case "Notes With User Stamp":
                                record.SetNotes(field.Value, NotesUpdateType.AppendWithUserStamp);
                                Logger.LogInformation($"Notes updated with = {field.Value}, Mode = AppendWithUserStamp");
                                break;

                            case "Record Access Controls":
                                // Process multi-value "Access Groups;UserOrGroup"
                                // e.g. "Trim Admins;Group,Allow All;All Users,Deny;UserName;User"
                                success = SetAccessControls(field.Value, record, ref new_error_message);
                                break;

                            case "Record Action":
                                // Process multi-value "Action,Location,Comments" triplet
                                success = ApplyRecordAction(field.FieldName, field.Value, record, ref new_error_message);
                                break;

                            case "Record Is Attached To":
                                // The three link groups differ only in the relationship type
                                // passed on: Attachment, General or Redaction.
                                success = ApplyRecordLink(field.FieldName, field.Value, record, RecordRelationshipType.Attachment, ref new_error_message);
                                break;

                            case "Record Is Related To":
                            case "Record Barcode Is Related To":
                                success = ApplyRecordLink(field.FieldName, field.Value, record, RecordRelationshipType.General, ref new_error_message);
                                break;

                            case "Record Is Redaction Of":
                            case "Record Barcode Is Redaction Of":
                                success = ApplyRecordLink(field.FieldName, field.Value, record, RecordRelationshipType.Redaction, ref new_error_message);
                                break;

                            case "Retention Schedule":
                                // Get the disposal authorities
                                success = ApplyRetentionSchedule(field.FieldName, field.Value, record, ref new_error_message);
                                break;

                            case "Security Caveat":
                                // Support for multiple security caveats
                                success = ApplySecurityCaveats(field.FieldName, field.Value, record, ref new_error_message);
                                break;

                            case "Security Level": 
                                success = ApplySecurityLevel(field.FieldName, field.Value, record, ref new_error_message); 
                                break;

                            case "Alternative Container":
                                // Only applies when Record is container and is unfiled (virtual), prior to save
                                success = ApplyAlternativeContainer(record, field.Value, ref new_error_message);
                                break;
                        }
                    }
                }

                // new_error_message holds only the last failing setter's text, since the loop ends
                // there.
                if (!success)
                {
                    error_message = "Set record standard fields failed - " + new_error_message;
                    result = false;
                }
            }
            catch (System.Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = "Set record standard fields failed - " + e.Message;
                result = false;
            }

            return result;
        }

        // Set metadata that needs to be set as soon as possible, e.g. date created prior to locations and classifificaiton assignment, which can rely upon retention schedules that have a trigger > created
        private bool SetRecordStandardFieldsBeforeSave(IUploadFieldDictionary upload_fields, Record record, ref string error_message)
        {
            // Only "Date Created" and "Date Due" are handled here; both go through
            // ApplyRecordDate, and the first failure ends the loop and is reported with this
            // method's prefix.
            bool result = true;

            try
            {
                bool success = true;
                string new_error_message = "";

                // Same early-stop loop as SetRecordStandardFields, so a bad created date prevents
                // the due date from being applied.
                for (int i = 0; i < upload_fields.Count && success; i++)
                {
                    UploadFieldInfo field = upload_fields[i];

                    if (!field.isIgnored && !String.IsNullOrEmpty(field.Value))
                    {
                        switch (field.FieldName)
                        {
                            // Set legacy RecordCreated date by passing a timestamp via SDK
                            // in the format e.g. 17-04-2020 17:40:10
                            case "Date Created":
                                success = ApplyRecordDate(field.FieldName, field.Value, record, ref new_error_message);
                                break;

                            // Due date set before save
                            case "Date Due":
                                success = ApplyRecordDate(field.FieldName, field.Value, record, ref new_error_message);
                                break;
                        }
                    }
                }

                if (!success)
                {
                    error_message = "Set record standard fields before save failed - " + new_error_message;
                    result = false;
                }
            }
            catch (System.Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = "Set record standard fields before save failed - " + e.Message;
                result = false;
            }

            return result;
        }

        // Set metadata that requires a save to be performed first (e.g. without saving, problems like SHR-305 occur)
        private bool SetRecordStandardFieldsAfterSave(IUploadFieldDictionary upload_fields, Record record, ref bool updated_items, ref string error_message)
        {
            // Only the "CurrentLoc" field is handled. updated_items is set to true whenever that
            // field is processed, whether or not ApplyLocation succeeded, and is left untouched
            // otherwise, so the caller's prior value carries through.
            bool result = true;

            try
            {
                bool success = true;
                string new_error_message = "";

                for (int i = 0; i < upload_fields.Count && success; i++)
                {
                    UploadFieldInfo field = upload_fields[i];

                    if (!field.isIgnored && !String.IsNullOrEmpty(field.Value))
                    {
                        switch (field.FieldName)
                        {
                            // Set containers location to a specific value
                            case "CurrentLoc":
                                success = ApplyLocation(field.FieldName, field.Value, field.SelectedType, record, ref new_error_message);
                                updated_items = true;
                                break;

                        }
                    }
                }

                if (!success)
                {
                    error_message = "Set record standard fields after save failed - " + new_error_message;
                    result = false;
                }
            }
            catch (System.Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = "Set record standard fields after save failed - " + e.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the first property definition of the given object type whose caption, not
        /// internal name, equals property_name ignoring case under the current culture; null when
        /// none matches or the lookup throws.
        /// </summary>
        private PropertyDef GetPropertyDefinition(string property_name, BaseObjectTypes object_type)
        {
            try
            {
                PropertyDef[] props = PropertyDef.GetAllProperties(object_type, _database);
                PropertyDef result = null;

                foreach (PropertyDef p in props)
                {
                    if (string.Equals(p.Caption, property_name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = p;
                        break;
                    }
                }

                return result;
            }
            catch (System.Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Updates an existing record with CustomField value
        /// </summary>
        public bool SetRecordCustomFields(PriraTor.Connectors.TrimNet.Library.CustomField[] fields, string record_number, ref string error_message)
        {
            // Loads the record by number, applies each custom field that has a non-empty value,
            // then saves once. A null field array or empty record number does nothing and returns
            // true.
            bool result = true;

            try
            {
                if (!String.IsNullOrEmpty(record_number) && fields != null)
                {
                    Record record = GetRecord(record_number);

                    foreach (var field in fields)
                    {
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            // The first field that fails returns false at once, before Save, so
                            // values applied earlier in this call are not saved by it; the failing
                            // field's message gets the method's prefix.
                            if (!ApplyFieldValue(record, field.Name, field.Type, field.Value, ref error_message))
                            {
                                error_message = "Set record custom fields failed - " + error_message;
                                result = false;
                                return false;
                            }
                        }
                    }

                    // The save happens only after every non-empty field applied successfully.
                    record.Save();
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, e.ToString());
                error_message = "Set record custom fields failed - " + e.Message;
                result = false;
            }

            return result;
        }
    }
}
