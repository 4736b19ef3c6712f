/*
 * Writes incoming values onto TRIM SDK records and starts workflows for them. Each field value is
 * converted according to its declared type string, then set as a user-defined field or, if no
 * field has that name, as a record property. Record dates, notes, alternative containers and
 * relationships have their own helpers. All lookups of fields, actions, record types, locations
 * and workflow templates go through the shared _database connection. Most methods catch every
 * exception and log it, then report failure as false with a ref error message, or return null or
 * an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriraTor.Connectors.HPRecordsManager.Library.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using File = System.IO.File;
using Interop.TRIMSDK;
using System.Drawing.Imaging;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    /// <summary>
    /// This class is used to handle connections and activity associated with Records Manager.
    /// </summary>
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        /// <summary>
        /// Compares the URI of the candidate record with the URI of every relationship the record
        /// already holds. The relationship type plays no part in the match, so a record already
        /// related in any way is never attached a second time; it only produces a warning.
        /// </summary>
        private void AttachRelationshipIfUnique(Interop.TRIMSDK.Record record, Interop.TRIMSDK.Record related_record, Interop.TRIMSDK.rrRecordRelationship relationship_type)
        {
            var related_record_uri = Convert.ToString(related_record.Uri);

            // Relationships are read by index from 0 to Count - 1 through Item(i).
            for (int i = 0; i < record.RecRelationships.Count; i++)
            {
                Interop.TRIMSDK.RecRelationship rel = record.RecRelationships.Item(i);
                var rel_record_uri = Convert.ToString(rel.RelatedRecord.Uri);
                Logger.LogDebug(string.Format("Relationship: Uri={0} Type={1}", rel_record_uri, rel.RelationType));

                // URIs are compared as strings, so both sides go through Convert.ToString first.
                if (rel_record_uri == related_record_uri)
                {
                    Logger.LogWarning(string.Format("Record {0} has already been attached as a relationship to this record", related_record_uri));
                    return;
                }
            }

            Logger.LogInformation(string.Format("Attaching record {0} as relationship type {1}", related_record_uri, relationship_type));
            record.AttachRelationship(related_record, relationship_type);
        }

        /// <summary>
        /// field_value may name several containers separated by "|||", and empty entries are
        /// dropped. For example, "A|||B" on a record with no alternative container makes A the
        /// AltContainer and attaches B as an rrIsAltIn relationship. An empty string yields no
        /// entries and returns true. A null value throws inside the try and returns false with a
        /// message.
        /// </summary>
        private bool ApplyAlternativeContainer(Interop.TRIMSDK.Record record, string field_value, ref string error_message)
        {
            // Cleared up front so a successful call leaves an empty message.
            error_message = "";

            try
            {
                String[] separators = { "|||" };
                var alt_containers = field_value.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                foreach (var alt_container in alt_containers)
                {
                    Logger.LogInformation("Getting alternative container: " + alt_container);

                    Interop.TRIMSDK.Record destination_container = GetRecord(alt_container);

                    if (destination_container != null)
                    {
                        // Only the first resolved container can fill an empty AltContainer slot;
                        // later ones fall through to the relationship branch, because the slot is
                        // no longer null.
                        if (record.AltContainer == null)
                        {
                            Logger.LogInformation("Applying alternative container to record");
                            record.AltContainer = destination_container;
                        }
                        else
                        {
                            var record_uri = Convert.ToString(record.AltContainer.Uri);
                            var destination_uri = Convert.ToString(destination_container.Uri);

                            // A container equal to the current AltContainer is skipped with a
                            // warning rather than also being attached as a relationship.
                            if (record_uri == destination_uri)
                            {
                                Logger.LogWarning(string.Format("Record {0} is already assigned to this record as an alternative container", destination_uri));
                            }
                            else
                            {
                                Logger.LogInformation("Attaching alternative container to record");

                                AttachRelationshipIfUnique(record, destination_container, Interop.TRIMSDK.rrRecordRelationship.rrIsAltIn);
                            }
                        }
                    }
                    else
                    {
                        Logger.LogWarning("Invalid alternative container specified");
                        error_message = "Invalid alternative container specified";
                        // Processing stops at the first entry that GetRecord cannot resolve.
                        // Containers applied from earlier entries stay on the record.
                        return false;
                    }
                }

                return true;
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                error_message = string.Format("Failed to apply alternative container = {0}, {1}", field_value, Ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Converts field_value according to field_type, then resolves field_name to a user field
        /// definition or a record property and writes the value. Returns true when the write
        /// succeeds or when there is nothing to write. For example, an empty URI or an unrecognised
        /// field_type leaves new_value null, so nothing is set. The name is still checked, and an
        /// unknown name fails.
        /// </summary>
        private bool ApplyFieldValue(Interop.TRIMSDK.Record record, string field_name, string field_type, string field_value, ref string error_message)
        {
            bool result = true;
            error_message = "";
            try
            {
                bool valid_value = true;
                object new_value = null;

                // The match is exact and case-sensitive, so "string" falls to the default branch
                // and nothing is written.
                switch (field_type)
                {
                    // These types are passed on unchanged as the original string.
                    case "String":
                    case "Text":
                    case "Decimal":
                    case "Currency":
                    case "Integer":
                        new_value = field_value;
                        break;

                    case "Boolean":
                        new_value = ConvertBooleanString(field_value);
                        break;

                    case "Date":
                    case "Date/Time":
                        new_value = ConvertDateString(field_value);
                        break;

                    case "Location":
                    case "Location Barcode":
                        // Plain Location values go straight to ExtractLocation. Barcodes are first
                        // validated and replaced by the URI taken from them.
                        var location_data = field_value;

                        if (field_type == "Location Barcode")
                        {
                            Logger.LogInformation($"Validating barcode value = {field_value}");
                            // The barcode must pass validation for prefix "L" against the current
                            // database ID; on failure the validator fills error_message through
                            // the ref parameter.
                            valid_value = BarcodeUtil.Validate(field_value, "L", CurrentDatabaseID, ref error_message);
                            if (valid_value)
                            {
                                var loc_uri = BarcodeUtil.ExtractUri(field_value);
                                location_data = loc_uri.ToString();
                            }
                        }

                        // valid_value can only be false here after a failed barcode validation, in
                        // which case the location lookup is skipped.
                        if (valid_value)
                        {
                            var loc = ExtractLocation(location_data);
                            if (loc != null)
                            {
                                Logger.LogInformation($"Location set to = {loc.Uri}");
                                // The location's Uri is stored, not the Location object, so the
                                // setter receives a number.
                                new_value = loc.Uri;
                            }
                            else
                            {
                                Logger.LogWarning("Unresolved location " + field_value);
                                error_message = $"Could not resolve location '{field_value}' for attribute or property '{field_name}'";
                                valid_value = false;
                            }
                        }
                        break;

                    case "URI":
                        if (!String.IsNullOrEmpty(field_value))
                        {
                            Logger.LogInformation("Converting URI " + field_value + " to integer");
                            // A non-numeric value such as "12x" makes Convert.ToInt32 throw; the
                            // outer catch turns this into false with the exception message.
                            new_value = Convert.ToInt32(field_value);
                        }
                        break;

                    case "RecordNumber":
                        if (!String.IsNullOrEmpty(field_value))
                        {
                            Logger.LogInformation("Finding record with number " + field_value);
                            // The record number is resolved to a record, and its Uri becomes the
                            // value written.
                            Interop.TRIMSDK.Record assoc_record = GetRecord(field_value);
                            if (assoc_record != null)
                            {
                                Logger.LogInformation($"Record URI = {assoc_record.Uri}");
                                new_value = assoc_record.Uri;
                            }
                            else
                            {
                                Logger.LogWarning("Unresolved record " + field_value);
                                error_message = $"Could not resolve record number '{field_value}' for attribute or property '{field_name}'";
                                valid_value = false;
                            }
                        }
                        break;

                    default:
                        break;
                }

                PropertyDef prop = null;
                FieldDefinition field = null;

                // Lookup order matters: a user field with this name wins, and the property lookup
                // runs only when no field exists. As a result field and prop are never both set,
                // and at most one setter below runs.
                if (valid_value)
                {
                    field = _database.GetFieldDefinition(field_name);

                    if (field == null)
                    {
                        prop = GetPropertyDefinition(field_name, btyBaseObjectTypes.btyRecord);
                    }

                    if ((field == null) && (prop == null))
                    {
                        error_message = "Invalid attribute or property detected - " + field_name;
                        valid_value = false;
                    }
                }

                // A valid but null value, such as an empty URI or RecordNumber, skips writing
                // entirely and returns true.
                if (valid_value && (new_value != null))
                {
                    if (field != null)
                    {
                        Logger.LogInformation($"Setting field '{field_name}' = '{new_value}'");

                        // Only text-format fields holding a string have " || " (with its spaces)
                        // turned into real line breaks. For example, "a || b" is stored as "a", a
                        // newline, then "b".
                        if ((field.Format == ufUserFieldFormats.ufText) && (new_value.GetType() == typeof(string)) && new_value.ToString().Contains(" || "))
                        {
                            Logger.LogInformation("Replacing multi-line delimiter(s) with vbCrLf");
                            new_value = new_value.ToString().Replace(" || ", Environment.NewLine);
                        }

                        record.SetUserField(field, new_value);
                    }

                    if (prop != null)
                    {
                        Logger.LogInformation($"Setting property '{field_name}' = '{new_value}'");
                        record.SetProperty(prop.Id, new_value);
                    }

                    // Failures reported through record.ErrorCode after the set are turned into
                    // false with record.ErrorMessage appended.
                    if (record.ErrorCode != 0)
                    {
                        error_message = string.Format("Failed to apply field value = {0}, {1}", field_value, record.ErrorMessage);
                        valid_value = false;
                    }
                }

                result = valid_value;
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                error_message = string.Format("Failed to apply field value = {0}, {1}", field_value, Ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Handles only the exact names "Date Created" and "Date Due". Any other name, or an empty
        /// value, returns true without touching the record. Note that the record comes last in this
        /// parameter list, unlike the other helpers.
        /// </summary>
        private bool ApplyRecordDate(string field_name, string field_value, Interop.TRIMSDK.Record record, ref string error_message)
        {
            bool result = true;
            error_message = "";
            try
            {
                if ((field_name == "Date Created") && !String.IsNullOrEmpty(field_value))
                {
                    Logger.LogInformation("Setting DATE CREATED = " + field_value);
                    record.DateCreated = ConvertDateString(field_value);
                    // The error code is checked straight after each assignment, so a failed
                    // created date is reported even if the due date branch does not run.
                    if (record.ErrorCode != 0)
                    {
                        error_message = string.Format("Failed to apply record created date value = {0}, {1}", field_value, record.ErrorMessage);
                        result = false;
                    }
                }

                if ((field_name == "Date Due") && !String.IsNullOrEmpty(field_value))
                {
                    Logger.LogInformation("Setting DUE DATE = " + field_value);
                    record.DateDue = ConvertDateString(field_value);
                    if (record.ErrorCode != 0)
                    {
                        error_message = string.Format("Failed to apply record due date value = {0}, {1}", field_value, record.ErrorMessage);
                        result = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                error_message = string.Format("Failed to apply record dates - {0}", Ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns null if the action lookup or its conversion throws; the exception is only
        /// logged.
        /// </summary>
        public IActionInfo GetActionInfo(string name)
        {
            IActionInfo action_info = null;

            try
            {
                action_info = ActionInfo.FromActionDef(_database.GetActionDef(name));
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
            }

            return action_info;
        }

        /// <summary>
        /// Gives back the raw SDK action definition, or null after a logged exception.
        /// </summary>
        private Interop.TRIMSDK.ActionDef GetAction(string name)
        {
            Interop.TRIMSDK.ActionDef action = null;

            try
            {
                action = _database.GetActionDef(name);
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
            }

            return action;
        }

        /// <summary>
        /// Selects every record type allowed by the filter and returns the first whose name matches
        /// case-insensitively; the loop condition stops at that first match. Returns null when
        /// nothing matches or when the SDK throws.
        /// </summary>
        private Interop.TRIMSDK.RecordType GetRecordType(string name, rfRecordTypeFilter filter)
        {
            Interop.TRIMSDK.RecordType record_type = null;

            try
            {
                var types = _database.MakeRecordTypes();
                types.SetFilter(filter);
                types.SelectAll();

                for (int i = 0; (i < types.Count) && (record_type == null); ++i)
                {
                    if (string.Compare(name, types.Item(i).Name, true) == 0)
                    {
                        record_type = types.Item(i);
                    }
                }
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                record_type = null;
            }

            return record_type;
        }

        /// <summary>
        /// Appends the text with a new line instead of replacing existing notes. Exceptions are
        /// logged and swallowed, so the caller cannot tell whether the notes were saved.
        /// </summary>
        private void ApplyRecordNotes(Interop.TRIMSDK.Record record, string new_notes_text)
        {
            try
            {
                record.SetNotes(new_notes_text, nuNotesUpdateType.nuAppendWithNewLine);
                Logger.LogInformation("Notes updated with = " + new_notes_text + ", Mode = nuAppendWithNewLine");
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
            }
        }

        /// <summary>
        /// Maps the file extension to a rendition type. Upper-casing makes the match
        /// case-insensitive, so "scan.jpg" counts as multimedia. A path with no extension gives an
        /// empty string and falls to rtOther1.
        /// </summary>
        private rtRenditionType GetRenditionType(string document_path)
        {
            var rendition_type = rtRenditionType.rtOther1;
            string file_type = Path.GetExtension(document_path).ToUpper();

            switch (file_type)
            {
                case ".EML":
                    rendition_type = rtRenditionType.rtNativeMail;
                    Logger.LogInformation("Rendition Type: Native Mail");
                    break;

                case ".PDF":
                    rendition_type = rtRenditionType.rtLongevity;
                    Logger.LogInformation("Rendition Type: Long Term Storage (PDF)");
                    break;

                case ".PNG":
                case ".JPG":
                case ".GIF":
                case ".BMP":
                case ".JPEG":
                    rendition_type = rtRenditionType.rtMultimedia;
                    Logger.LogInformation("Rendition Type: Multimedia");
                    break;

                default:
                    rendition_type = rtRenditionType.rtOther1;
                    Logger.LogInformation("Rendition Type: Other");
                    break;
            }

            return rendition_type;
        }

        private Interop.TRIMSDK.Location ExtractLocation(string location_data)
        {
            Interop.TRIMSDK.Location loc = null;

            try
            {
                string sort_name;
                int uri;

                // The helper splits the location text into a sort name and a URI; a positive URI
                // takes priority over the sort name.
                CommonFunctions.GetInfoFromLocationString(location_data, out sort_name, out uri);

                if (uri > 0)
                {
                    Logger.LogDebug("Extracting Location by URI");
                    loc = _database.GetLocation(uri);
                }
                else
                {
                    Logger.LogDebug("Extracting Location by Sort Name");
                    loc = _database.GetLocation(sort_name);
                }
            }
            catch (Exception Ex)
            {
                // Any failure while parsing or looking up yields null; ApplyFieldValue reports
                // that as an unresolved location.
                Logger.LogWarning(Ex, Ex.ToString());
                loc = null;
            }

            return loc;
        }

        /// <summary>
        /// Finds the template by name, creates a workflow from it for the reference document, names
        /// it, saves it, and then assigns activities. Assignment only starts after the save reports
        /// ErrorCode 0. A missing template or a failed save returns false with a message.
        /// </summary>
        private bool CreateWorkflowFromTemplate(string template_name, string workflow_title, Interop.TRIMSDK.Location next_action_assignee, Interop.TRIMSDK.Record reference_document, ref string error_message)
        {
            bool result = false;
            error_message = "";
            try
            {
                Interop.TRIMSDK.WorkflowTemplate template = null;
                Interop.TRIMSDK.Workflow workflow = null;
                bool valid = true;

                if (valid)
                {
                    template = _database.GetWorkflowTemplate(template_name);
                    if (template == null)
                    {
                        error_message = "Template name not found";
                        valid = false;
                    }
                }

                if (valid)
                {
                    workflow = template.NewWorkflow(reference_document);
                    // A missing title defaults to the template name followed by the local short
                    // date and short time, each separated by a space.
                    if (String.IsNullOrEmpty(workflow_title))
                    {
                        Logger.LogDebug("Generating default title for workflow");
                        workflow_title = template_name + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                    }
                    Logger.LogInformation("Creating workflow with title '" + workflow_title + "'");
                    workflow.Name = workflow_title;
                    workflow.Save();

                    if (workflow.ErrorCode == 0)
                    {
                        if (next_action_assignee != null)
                        {
                            // Every activity in the ReadyToStart state that has no assignee gets
                            // next_action_assignee and is saved individually. Activities already
                            // assigned are left as they are. A null assignee skips this loop.
                            for (int nextActivityIdx = 0; nextActivityIdx < workflow.ActivityCount; nextActivityIdx++)
                            {
                                Interop.TRIMSDK.Activity nextActivity = workflow.GetActivity(nextActivityIdx);
                                if (nextActivity.State == wasActivityStates.wasReadyToStart)
                                {
                                    Logger.LogInformation($"Activity '{nextActivity.Name}' is ready to start, assigned to = '{nextActivity.AssignedTo?.FormattedName}'");
                                    if (nextActivity.AssignedTo == null)
                                    {
                                        Logger.LogInformation("Setting activitity assignee = '" + next_action_assignee.FormattedName + "'");
                                        nextActivity.AssignedTo = next_action_assignee;
                                        nextActivity.Save();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        error_message = "Save workflow failed: " + workflow.ErrorMessage;
                        valid = false;
                    }
                }

                template = null;
                workflow = null;

                result = valid;
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                error_message = Ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Selects the workflows linked to the record and returns one property value per workflow,
        /// in collection order. Returns an empty list when the record has none, but null when the
        /// SDK throws, so callers must handle both.
        /// </summary>
        private IEnumerable<string> GetRecordWorkflowValues(Interop.TRIMSDK.Record record, string property_name)
        {
            try
            {
                Logger.LogInformation("Lookup up workflows for record '" + record.Number + "'");
                var workflows = _database.MakeWorkflows();
                workflows.SelectByWorkflowRecords(record);
                // Start() runs before Count is read, so the count and the Item(i) loop see the
                // selected workflows.
                workflows.Start();
                Logger.LogInformation($"Workflow count = {workflows.Count}");

                var values = new List<string>();

                for (int i = 0; i < workflows.Count; ++i)
                {
                    values.Add(GetWorkflowPropertyValue(workflows.Item(i), property_name));
                }

                return values;
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                return null;
            }
        }

        private string GetWorkflowPropertyValue(Interop.TRIMSDK.Workflow workflow, string property_name)
        {
            // Use a default value if property name is null or missing
            if (string.IsNullOrEmpty(property_name))
            {
                property_name = "NAME";
            }

            Logger.LogInformation("Getting workflow property or field: " + property_name);

            // Matching is case-insensitive, so "name" and "Name" both return workflow.Name.
            switch (property_name.ToUpperInvariant())
            {
                case "NAME":
                    return workflow.Name;
                case "JOBNUMBER":
                    return workflow.JobNumber;
                default:
                    // Try property and UDF
                    return GetObjectPropertyValue((IBaseObject)workflow, property_name);
            }
        }

        /// <summary>
        /// Formats the current database user; returns an empty string if that fails.
        /// </summary>
        private string GetLoggedOnUser()
        {
            string user_string = "";
            try
            {
                user_string = CommonFunctions.GetUserString(LocationInfo.FromLocation(_database.CurrentUser));
            }
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
            }

            return user_string;
        }

        /// <summary>
        /// Runs the same template lookup as CreateWorkflowFromTemplate and returns the same
        /// "Template name not found" message. This lets callers check a template name without
        /// creating a workflow.
        /// </summary>
        private bool ValidateWorkflowTemplate(string template_name, ref string error_message)
        {
            bool result = false;
            error_message = "";
            try
            {
                Logger.LogInformation("Getting workflow template by name '" + template_name + "'");
                if (_database.GetWorkflowTemplate(template_name) != null)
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
            catch (Exception Ex)
            {
                Logger.LogWarning(Ex, Ex.ToString());
                error_message = Ex.Message;
                result = false;
            }

            return result;
        }

    }
}
