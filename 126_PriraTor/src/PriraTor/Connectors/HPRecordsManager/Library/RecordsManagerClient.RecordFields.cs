/*
 * Reads, creates and fills in records in a records database through the SDK objects reached via
 * `_database`, and reports each outcome as a bool plus an error message instead of letting
 * exceptions escape. Importing downloads an existing record's electronic document to a temporary
 * path. Creating a record takes its type and number from an upload field dictionary and returns an
 * unsaved record. Field values are then applied in separate passes, dispatched by field name to
 * the Apply* helpers: dates before the save, most standard fields and custom fields, and the
 * current location after the save. A container is looked up from the first non-empty container
 * field.
 */
using Interop.TRIMSDK;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Models.UploadService;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        // IMPORT RECORD CONTENT
        // ====================////////////////////////////////////////////////////////////////
        // ====================////////////////////////////////////////////////////////////////
        public bool ImportRecord(int record_uri, out string document_path, out string error_message)
        {
            // The result is true only when every check passes and the download reports no SDK
            // error; any failure leaves a message in error_message.
            bool result = false;
            // Both outputs start as empty strings, so callers get non-null values even when the
            // method fails early.
            document_path = "";
            error_message = "";

            try
            {
                // Attempt to get the record
                bool continue_op = true;
                // The lookup calls `_database` directly rather than the private GetRecord wrapper,
                // so an exception here reaches this method's catch and becomes an "Import Record
                // failed" message.
                Record record = _database.GetRecord(record_uri);
                // continue_op chains the checks. After the first failure every later check is
                // skipped, so only that first message is returned; for example, a checked-out
                // record that is also not electronic reports only the checkout message.
                if (continue_op && record == null)
                {
                    error_message = "Record URI not found.";
                    continue_op = false;
                }

                // Confirm record is not checked out
                if (continue_op && !string.IsNullOrEmpty(record.CheckedOutPath))
                {
                    error_message = "Unable to import file. The record is currently checked out.";
                    continue_op = false;
                }

                // Confirm record has electronic document
                if (continue_op && !record.IsElectronic)
                {
                    error_message = "Only electronic files (TIF, PDF) can be imported.";
                    continue_op = false;
                }

                // Move file from record to temp path
                if (continue_op)
                {
                    Logger.LogInformation("Downloading file to temp path");
                    // "%TEMP%" is passed to GetDocument as a literal string. The path it returns
                    // is stored in document_path before ErrorCode is checked, so document_path can
                    // be non-empty even when the method returns false.
                    document_path = record.GetDocument("%TEMP%", false, "", "");
                    // The SDK object reports failure through ErrorCode and ErrorMessage rather
                    // than by throwing, so the code checks the code after the call.
                    if (record.ErrorCode != 0)
                    {
                        error_message = record.ErrorMessage;
                        continue_op = false;
                    }
                }

                result = continue_op;
            }
            catch (Exception ex)
            {
                // The whole exception is logged, but the caller gets only its message after a
                // fixed prefix.
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Import Record failed - " + ex.Message;
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Looks a record up by its number. It returns null both when no record matches and when
        /// the lookup throws; the exception is only logged, so callers cannot tell the two cases
        /// apart.
        /// </summary>
        private Record GetRecord(string record_number)
        {
            Record result = null;
            try
            {
                result = _database.GetRecord(record_number);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Same as the number-based overload, but looks the record up by its integer URI, with the
        /// same null-on-exception behaviour.
        /// </summary>
        private Record GetRecord(int record_uri)
        {
            Record result = null;
            try
            {
                result = _database.GetRecord(record_uri);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Converts a text date to a DateTime. It accepts the keywords NOW and TODAY, then a set of
        /// day-first digit layouts parsed exactly, and falls back to a current-culture parse. Every
        /// failure comes out as a FormatException that carries the input string.
        /// </summary>
        private DateTime ConvertDateString(string date_string)
        {
            try
            {
                // The comparison ignores case, so "now" and "Now" also match. NOW keeps the
                // current time of day, while TODAY gives midnight.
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

                // parse_format stays null when no digit layout matches, and that choice sends the
                // string to the culture-based parse below.
                string parse_format = null;

                // The patterns are anchored at both ends, so leading or trailing spaces or extra
                // characters fall through to the culture parse. Six-digit dates carry a two-digit
                // year. For example, "310124" uses ddMMyy and gives 31 January 2024, and "310124
                // 1530" adds 15:30 on a 24-hour clock.
                if (Regex.IsMatch(date_string, @"^\d{6}$"))
                {
                    parse_format = "ddMMyy";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{4}$"))
                {
                    parse_format = "ddMMyy HHmm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{2}:\d{2}$"))
                {
                    parse_format = "ddMMyy HH:mm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{6}$"))
                {
                    parse_format = "ddMMyy HHmmss";
                }
                else if (Regex.IsMatch(date_string, @"^\d{6} \d{2}:\d{2}:\d{2}$"))
                {
                    parse_format = "ddMMyy HH:mm:ss";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8}$"))
                {
                    parse_format = "ddMMyyyy";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{4}$"))
                {
                    parse_format = "ddMMyyyy HHmm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{2}:\d{2}$"))
                {
                    parse_format = "ddMMyyyy HH:mm";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{6}$"))
                {
                    parse_format = "ddMMyyyy HHmmss";
                }
                else if (Regex.IsMatch(date_string, @"^\d{8} \d{2}:\d{2}:\d{2}$"))
                {
                    parse_format = "ddMMyyyy HH:mm:ss";
                }

                Logger.LogInformation("Date string before conversion = " + date_string);

                DateTime date_time;
                // The exact parse uses InvariantCulture. A string with the right digit counts but
                // impossible values, such as month 13, throws, and the catch below handles it.
                if (!string.IsNullOrEmpty(parse_format))
                {
                    Logger.LogInformation("Converting date using custom format = " + parse_format);
                    date_time = DateTime.ParseExact(date_string, parse_format, CultureInfo.InvariantCulture);
                }
                else
                {
                    Logger.LogInformation("Converting date using current culture = " + System.Globalization.CultureInfo.CurrentCulture.DisplayName);
                    // This fallback depends on the thread's current culture, so a string like
                    // "01/02/2024" can mean 1 February or 2 January depending on the machine
                    // settings.
                    date_time = DateTime.Parse(date_string, CultureInfo.CurrentCulture);
                }
                Logger.LogDebug("DateTime = " + date_time.ToString("yyyy-MM-dd HH:mm:ss"));
                
                return date_time;
            }
            catch (Exception)
            {
                // The original exception is dropped; only the input string is carried in the new
                // message.
                throw new FormatException("Unable to convert date string: " + date_string);
                
            }
        }

        /// <summary>
        /// Returns true when the first character is Y, T or 1 in any case. So "yes", "True", "1",
        /// "10" and "Tuesday" are all true, while null, blank and every other value are false.
        /// </summary>
        private bool ConvertBooleanString(string boolean_string)
        {
            bool result = false;

            if (!string.IsNullOrWhiteSpace(boolean_string) && Regex.IsMatch(boolean_string, @"^[YT1]", RegexOptions.IgnoreCase))
            {
                result = true;
            }

            return result;
        }

        //CREATE RECORD
        // ==================================////////////////////////////////////////////////////////////////
        // ==================================////////////////////////////////////////////////////////////////
        private bool CreateRecord(IUploadFieldDictionary upload_fields, ref Record record, ref string error_message)
        {
            // Builds a new record of the requested type and hands it back through the ref
            // parameter without saving it. The method returns true only once the record exists;
            // error_message holds the reason otherwise.
            bool result = false;
            try
            {
                // Both the record type and the number pattern are read by field name from the
                // upload dictionary. An empty type falls back to "Document" instead of failing.
                string record_type = upload_fields["Record Type"].Value;
                string long_record_number = upload_fields["Record Number Pattern"].Value;
                bool continue_op = true;
                RecordType new_record_type = null;

                if (string.IsNullOrEmpty(record_type))
                {
                    Logger.LogWarning("Record type not specified. Defaulting to 'Document' record type");
                    record_type = "Document";
                }
                //Check Record Number is Available

                if (!string.IsNullOrEmpty(long_record_number))
                {
                    // Number uniqueness is checked before the type lookup. IsRecordNumberAvailable
                    // also returns false when the lookup throws, so a lookup error is reported
                    // here as the number already being in use.
                    if (!IsRecordNumberAvailable(long_record_number))
                    {
                        error_message = string.Format("Record number '{0}' is already in use.", long_record_number);
                        continue_op = false;
                    }
                }

                // Get the record type
                if (continue_op)
                {
                    Logger.LogInformation("Getting record type: " + record_type);
                    // The type is requested with the electronic-for-create filter, and a null
                    // result is treated as no usable type.
                    new_record_type = GetRecordType(record_type, rfRecordTypeFilter.rfElectronicForCreate);
                    if (new_record_type == null)
                    {
                        error_message = "A valid record type must be selected to create a document";
                        continue_op = false;
                    }
                }

                // Create a new record 
                if (continue_op)
                {
                    Logger.LogDebug("Creating record using specified record type");
                    // The ref record is assigned here. If a later step throws, the caller can hold
                    // a new record while the method returns false.
                    record = _database.NewRecord(new_record_type);
                    
                    //Set record number on new record
                    if (!string.IsNullOrEmpty(long_record_number))
                    {
                        Logger.LogInformation("Setting record number = " + long_record_number);
                        // LongNumber is set only when a pattern was supplied; otherwise the new
                        // record keeps whatever number the SDK gave it.
                        record.LongNumber = long_record_number;
                    }
                    Logger.LogDebug("Created record " + record.Number);

                    result = true;
                }
            }
            catch (Exception ex)
            {
                // This catch, unlike most in the file, does not log the exception; only its
                // message reaches error_message.
                error_message = "CreateRecord Exception: " + ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A number counts as available only when looking it up returns null. An exception counts
        /// as not available, because false is the only failure signal this method has.
        /// </summary>
        private bool IsRecordNumberAvailable(string long_record_number)
        {
            try
            {
                return _database.GetRecord(long_record_number) == null;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The test is case-insensitive through ToUpper and matches the angle-bracket token
        /// anywhere in the value.
        /// </summary>
        private bool FieldHasInheritFromParentPlaceholder(string field_value)
        {
            return field_value != null && field_value.ToUpper().Contains(@"<<INHERIT_FROM_PARENT>>");
        }
        /// <summary>
        /// The test matches the bare flag word only at the start of the value, in any case. Any
        /// value beginning with it, such as "Inherit_From_Parent copy", is later replaced by the
        /// whole container title.
        /// </summary>
        private bool FieldHasInheritFromParentFlag(string field_value)
        {
            return field_value != null && field_value.ToUpper().StartsWith(@"INHERIT_FROM_PARENT");
        }
        /// <summary>
        /// Builds the title in a fixed order: replace placeholders, apply the inherit flag, strip a
        /// matching file extension, then fall back for an empty result. For example,
        /// "&lt;&lt;INHERIT_FROM_PARENT&gt;&gt; - Part 2" under a container titled "Budget" becomes
        /// "Budget - Part 2". With no container, the placeholder and the flag stay in the title as
        /// typed.
        /// </summary>
        private string GetRecordTitle(IUploadFieldDictionary upload_fields, string document_path, Record container, Record record, bool revising_record)
        {
            //NOTE: A record title is mandatory fields. Create will fail when title is empty
            //      If title field is not present on form, set to blank
            string result = "";

            // Set the record title
            if (!upload_fields["Title"].isIgnored)
            {
                result = upload_fields["Title"].Value;
                // Search title for '<<INHERIT_FROM_PARENT>>' and replace with container title
                if (container != null && FieldHasInheritFromParentPlaceholder(result))
                {
                    Logger.LogInformation("Replacing inherit placeholder(s) with container title");
                    // Every occurrence of the token is replaced, whatever its case, with the
                    // container's typed title.
                    result = Regex.Replace(result, "<<INHERIT_FROM_PARENT>>", container.TypedTitle, RegexOptions.IgnoreCase);
                }

                // Check if Title is 'Inherit' and replace title, just inherit from container title
                if (container != null && FieldHasInheritFromParentFlag(result))
                {
                    Logger.LogInformation("Inheriting title from container");
                    result =  container.TypedTitle;
                }

                // When the title is just the filename, remove the file extension
                if (string.Compare(Path.GetFileName(document_path), result, true) == 0)
                {
                    Logger.LogDebug(@"Removing file extension from record title");
                    result = Path.GetFileNameWithoutExtension(document_path);
                }
            }

            //If title is empty, use the previous title or a blank (create will fail if empty)
            if (string.IsNullOrEmpty(result))
            {
                // A revised record keeps its existing Title, while a new one gets a single space,
                // because an empty title makes the create fail.
                if(revising_record)
                    result = record.Title; //Set back to previous title as field was left blank.
                else
                    result = " "; //Create will fail if empty
            }
            Logger.LogInformation("Record title set to = " + result);
            return result;
        }

        /// <summary>
        /// Finalises the record and returns false with a message when the SDK sets a non-zero
        /// ErrorCode or the call throws. error_message is cleared first, so a success leaves it
        /// empty.
        /// </summary>
        private bool MarkRecordAsFinal(IRecord record, ref string error_message)
        {
            bool result = true;
            error_message = "";

            try
            {
                Logger.LogInformation("Finalising Record, retaining any prior versions");
                record.SetAsFinal(false);

                if (record.ErrorCode != 0)
                {
                    Logger.LogWarning(record.ErrorMessage);
                    error_message = string.Format("Mark record as final failed - {0}", record.ErrorMessage);
                    result = false;
                }
            }
            catch (Exception ex)
            {
                error_message = string.Format("Mark record as final exception - {0}", ex.Message);
                result = false;
            }
            return result;
        }


        // Set The Standard Fields ForRecord
        // ==================================////////////////////////////////////////////////////////////////
        // =================================////////////////////////////////////////////////////////////////
        private bool SetRecordStandardFields(IUploadFieldDictionary upload_fields, Record record, ref string error_message)
        {
            // Walks the upload fields in order and sends each non-ignored, non-empty value to a
            // handler chosen by its exact, case-sensitive field name. Names without a case,
            // including the date, CurrentLoc and custom fields handled by the other passes, are
            // skipped. The loop stops at the first handler that returns false, and that handler's
            // text in location_error_message becomes the reported error.
            bool result = true;
            error_message = "";
            try
            {
                bool set_location_ok = true;
                string location_error_message = "";

                for (int field = 0; field < upload_fields.Count && set_location_ok; field++)
                {
                    UploadFieldInfo upload_field = upload_fields[field];
                    if (!upload_field.isIgnored && !string.IsNullOrEmpty(upload_field.Value))
                    {
                        Logger.LogDebug("Processing field: " + upload_field.FieldName);
                        // This switch is case-sensitive, unlike the container version, which
                        // upper-cases the name before matching.
                        switch (upload_field.FieldName)
                        {
                            case "Title (Structured Part)":
                                record.GeneratedTitle = upload_field.Value;
                                break;

                            case "AutoLoc":
                                // AutoLoc is the only location case that passes an empty field
                                // name to ApplyLocation.
                                set_location_ok = ApplyLocation("", upload_field.Value, upload_field.SelectedType, record, ref location_error_message); //Don't need fieldname for AUTOLOC - uses generated title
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
                                set_location_ok = ApplyLocation(upload_field.FieldName, upload_field.Value, upload_field.SelectedType, record, ref location_error_message);
                                break;

                            case "Classification":
                                set_location_ok = ApplyClassificationType(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;

                            case "External ID":
                                record.ExternalId = upload_field.Value;
                                break;

                            case "Notes":
                                // Notes are appended, not replaced. If both a Notes and a Notes
                                // With User Stamp field are present, each is appended in the order
                                // the fields appear.
                                record.SetNotes(upload_field.Value, nuNotesUpdateType.nuAppendWithNewLine);
                                Logger.LogInformation(String.Format("Notes updated with = {0}, Mode = AppendWithNewLine", upload_field.Value));
                                break;

                            case "Notes With User Stamp":
                                record.SetNotes(upload_field.Value, nuNotesUpdateType.nuAppendWithUserStamp);
                                Logger.LogInformation(String.Format("Notes updated with = {0}, Mode = AppendWithUserStamp", upload_field.Value));
                                break;

                            case "Record Access Controls":
                                set_location_ok = SetAccessControls(upload_field.Value, record, ref location_error_message);
                                break;

                            case "Record Action":
                                set_location_ok = ApplyRecordAction(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;

                            case "Record Is Attached To":
                                set_location_ok = ApplyRecordLink(upload_field.FieldName, upload_field.Value, record, rrRecordRelationship.rrIsAttachmentOf, ref location_error_message);
                                break;
                            case "Record Is Related To":
                            // The barcode variants share the handler and relationship of the plain
                            // names; the field name is passed through unchanged.
                            case "Record Barcode Is Related To":
                                set_location_ok = ApplyRecordLink(upload_field.FieldName, upload_field.Value, record, rrRecordRelationship.rrIsRelatedTo, ref location_error_message);
                                break;
                            case "Record Is Redaction Of":
                            case "Record Barcode Is Redaction Of":
                                set_location_ok = ApplyRecordLink(upload_field.FieldName, upload_field.Value, record, rrRecordRelationship.rrRedactionOf, ref location_error_message);
                                break;

                            case "Retention Schedule":
                                set_location_ok = ApplyRetentionSchedule(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;

                            case "Security Caveat":
                                set_location_ok = ApplySecurityCaveats(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;

                            case "Security Level":
                                set_location_ok = ApplySecurityLevel(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;

                            case "Alternative Container":
                                // This helper takes the record before the value and gets no field
                                // name, unlike the other Apply* calls.
                                set_location_ok = ApplyAlternativeContainer(record, upload_field.Value, ref location_error_message);
                                break;
                        }
                    }
                }

                // Despite its name, set_location_ok carries the failure of every handler in the
                // switch, not just the location ones.
                if (!set_location_ok)
                {
                    error_message = "Set record standard fields failed - " + location_error_message;
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set record standard fields failed - " + ex.Message;
                result = false;
            }

            return result;
        }

        //SET STANDARD FIELDS BEFORE SAVE
        private bool SetRecordStandardFieldsBeforeSave(IUploadFieldDictionary upload_fields, Record record, ref string error_message)
        {
            // The pre-save pass handles only Date Created and Date Due, both through
            // ApplyRecordDate, and stops at the first failure. This method does not clear
            // error_message on entry, so it keeps any earlier text when the method succeeds.
            bool result = true;

            try
            {
                bool set_location_ok = true;

                string location_error_message = "";
                for (int field = 0; field < upload_fields.Count && set_location_ok; field++)
                {
                    UploadFieldInfo upload_field = upload_fields[field];
                    if (!upload_field.isIgnored && !string.IsNullOrEmpty(upload_field.Value))
                    {
                        switch (upload_field.FieldName)
                        {
                            // These WILL BE OVERRIDDEN on Save
                            // However, but we set it before save to allow use of Location Text Boxes
                            case "Date Created":
                                set_location_ok = ApplyRecordDate(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;

                            case "Date Due":
                                set_location_ok = ApplyRecordDate(upload_field.FieldName, upload_field.Value, record, ref location_error_message);
                                break;
                        }
                    }
                }

                if (!set_location_ok)
                {
                    error_message = "Set record standard fields before save failed - " + location_error_message;
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set record standard fields before save failed - " + ex.Message;
                result = false;
            }

            return result;
        }

        //SET STANDARD FIELDS AFTER SAVE
        private bool SetRecordStandardFieldsAfterSave(IUploadFieldDictionary upload_fields, Record record, ref bool updated_items, ref string error_message)
        {
            // The post-save pass handles only CurrentLoc. updated_items is set to true whenever
            // that field is processed, even if ApplyLocation fails, and it is never reset to false
            // here, so it tells the caller the record was changed after its save.
            bool result = true;

            try
            {
                bool set_location_ok = true;
                string location_error_message = "";
                for (int field = 0; field < upload_fields.Count && set_location_ok; field++)
                {
                    UploadFieldInfo upload_field = upload_fields[field];

                    if (!upload_field.isIgnored && !string.IsNullOrEmpty(upload_field.Value))
                    {
                        switch (upload_field.FieldName)
                        {
                            case "CurrentLoc":
                                set_location_ok = ApplyLocation(upload_field.FieldName, upload_field.Value, upload_field.SelectedType, record, ref location_error_message);
                                updated_items = true;
                                break;
                        }
                    }
                }

                if (!set_location_ok)
                {
                    error_message = "Set record standard fields after save failed - " + location_error_message;
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set record standard fields after save failed - " + ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Loads every property definition for the object type and returns the first one whose
        /// caption matches the name, ignoring case. It returns null when nothing matches or the
        /// load throws. Each call reloads the full list.
        /// </summary>
        private PropertyDef GetPropertyDefinition(string property_name, btyBaseObjectTypes object_type)
        {
            PropertyDef result = null;
            try
            {
                PropertyDefs prop_defs = new PropertyDefs();
                prop_defs.SelectAll(object_type);
                for (int index = 0; index < prop_defs.Count && result == null; index++)
                {
                    if (string.Compare(prop_defs[index].GetCaption(), property_name, true) == 0)
                    {
                        result = prop_defs[index];
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Applies the given custom field values to a record found by its number, then saves it. An
        /// empty record number or a null array returns true without doing anything. At the first
        /// value that fails, the method returns false before Save runs.
        /// </summary>
        public bool SetRecordCustomFields(CustomField[] fields, string record_number, ref string error_message)
        {
            bool result = true;
            try
            {
                if (!string.IsNullOrEmpty(record_number) && fields != null)
                {
                    Record record = GetRecord(record_number);

                        foreach (CustomField field in fields)
                        {
                            if (!string.IsNullOrEmpty(field.Value))
                            {
                                // ApplyFieldValue writes its own reason into error_message, and
                                // this method adds its prefix in front of that text.
                                if (!ApplyFieldValue(record, field.Name, field.Type, field.Value, ref error_message))
                                {
                                    error_message = "Set record custom fields failed - " + error_message;
                                    result = false;
                                    return false;
                                }
                            }
                        }

                        record.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set record custom fields failed - " + ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Applies only fields flagged isUserCustom that have a non-empty value, using each field's
        /// SelectedType, and stops at the first failure. Nothing is saved here, so the caller must
        /// save the record afterwards.
        /// </summary>
        private bool SetRecordCustomFields(IUploadFieldDictionary upload_fields, Record record, ref string error_message)
        {
            bool result = true;
            try
            {
                bool set_location_ok = true;
                for (int field = 0; field < upload_fields.Count && set_location_ok; field++)
                {
                    UploadFieldInfo upload_field = upload_fields[field];
                    if (upload_field.isUserCustom && !string.IsNullOrEmpty(upload_field.Value))
                    {
                        if (!ApplyFieldValue(record, upload_field.FieldName, upload_field.SelectedType, upload_field.Value, ref error_message))
                        {
                            error_message = "Set record custom fields failed - " + error_message;
                            set_location_ok = false;
                            result = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set record custom fields failed - " + ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Container version of the standard field pass. Names are matched case-insensitively by
        /// upper-casing them, and the handlers get the mixed-case field name. Whitespace-only
        /// values are skipped. A field handled by a case is marked Processed even when its handler
        /// fails, and unmatched names keep their Processed value. The set of cases is narrower than
        /// the record pass: it has no AutoLoc, structured title, access control, retention
        /// schedule, alternative container, barcode link or user-stamped notes cases.
        /// </summary>
        private bool SetContainerStandardFields(IEnumerable<NewContainerField> fields, Record container, ref string error_message)
        {
            try
            {
                foreach (var container_field in fields)
                {
                    if (!string.IsNullOrWhiteSpace(container_field.Value))
                    {
                        // result and location_error_message start fresh for every field, so a
                        // failure reports only that field's handler message before returning.
                        bool result = true;
                        string location_error_message = "";
                        switch (container_field.Name.ToUpper())
                        {
                            case "ADDRESSEELOC":
                                result = ApplyLocation("AddresseeLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "AUTHORLOC":
                                result = ApplyLocation("AuthorLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CLIENTLOC":
                                result = ApplyLocation("ClientLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "HOMELOC":
                                result = ApplyLocation("HomeLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "OWNERLOC":
                                result = ApplyLocation("OwnerLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "OTHERLOC":
                                result = ApplyLocation("OtherLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM1LOC":
                                result = ApplyLocation("Custom1Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM2LOC":
                                result = ApplyLocation("Custom2Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM3LOC":
                                result = ApplyLocation("Custom3Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM4LOC":
                                result = ApplyLocation("Custom4Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM5LOC":
                                result = ApplyLocation("Custom5Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM6LOC":
                                result = ApplyLocation("Custom6Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM7LOC":
                                result = ApplyLocation("Custom7Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM8LOC":
                                result = ApplyLocation("Custom8Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM9LOC":
                                result = ApplyLocation("Custom9Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CUSTOM10LOC":
                                result = ApplyLocation("Custom10Loc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "PRIMARYCONTACTLOC":
                                result = ApplyLocation("PrimaryContactLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "CLASSIFICATION":
                                result = ApplyClassificationType("Classification", container_field.Value, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "EXTERNAL ID":
                                container.ExternalId = container_field.Value;
                                container_field.Processed = true;
                                break;

                            case "NOTES":
                                container.SetNotes(container_field.Value, nuNotesUpdateType.nuAppendWithNewLine);
                                Logger.LogInformation(String.Format("Notes updated with = {0}, Mode = AppendWithNewLine", container_field.Value));                                
                                container_field.Processed = true;
                                break;

                            case "RECORD ACTION":
                                result = ApplyRecordAction("Record Action", container_field.Value, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "RECORD IS ATTACHED TO":
                                result = ApplyRecordLink("Record Is Attached To", container_field.Value, container, rrRecordRelationship.rrIsAttachmentOf, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "RECORD IS RELATED TO":
                                result = ApplyRecordLink("Record Is Related To", container_field.Value, container, rrRecordRelationship.rrIsRelatedTo, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "RECORD IS REDACTION OF":
                                result = ApplyRecordLink("Record Is Redaction Of", container_field.Value, container, rrRecordRelationship.rrRedactionOf, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "SECURITY CAVEAT":
                                result = ApplySecurityCaveats("Security Caveat", container_field.Value, container, ref location_error_message);
                                container_field.Processed = true;
                                break;

                            case "SECURITY LEVEL":
                                result = ApplySecurityLevel("Security Level", container_field.Value, container, ref location_error_message);
                                container_field.Processed = true;
                                break;
                        }

                        if (!result)
                        {
                            error_message = "Set container standard fields failed - " + location_error_message;
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set container standard fields failed - " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sets the container's CurrentLoc after the save and marks updated_items. As in the record
        /// version, the flag is only ever set to true.
        /// </summary>
        private bool SetContainerStandardFieldsAfterSave(IEnumerable<NewContainerField> fields, Record container, ref bool updated_items, ref string error_message)
        {
            try
            {
                foreach (var container_field in fields)
                {
                    if (!string.IsNullOrWhiteSpace(container_field.Value))
                    {
                        bool result = true;
                        string location_error_message = "";
                        switch (container_field.Name.ToUpper())
                        {
                            //CURRENT LOC MUST BE SET AFTER SAVING (OR IT WILL BE OVERWRITTEN BY DEFAULT LOC ON SAVE)
                            case "CURRENTLOC":
                                result = ApplyLocation("CurrentLoc", container_field.Value, container_field.Type, container, ref location_error_message);
                                container_field.Processed = true;
                                updated_items = true;
                                break;

                        }

                        if (!result)
                        {
                            error_message = "Set container standard fields after save failed - " + location_error_message;
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set container standard fields after save failed - " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends every field with a non-blank value to ApplyFieldValue and stops at the first
        /// failure. The Processed flag is not read here, so any field passed in is applied whether
        /// or not the standard pass already handled it.
        /// </summary>
        private bool SetContainerCustomFields(IEnumerable<NewContainerField> fields, Record container, ref string error_message)
        {
            try
            {
                foreach (var container_field in fields)
                {
                    if (!string.IsNullOrWhiteSpace(container_field.Value))
                    {
                        if (!ApplyFieldValue(container, container_field.Name, container_field.Type, container_field.Value, ref error_message))
                        {
                            error_message = "Set container custom fields failed - " + error_message;
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Set container custom fields failed - " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Public wrapper that discards the container it finds. It passes the ref error_message
        /// into an out parameter, so the inner call always overwrites it.
        /// </summary>
        public bool GetOrCreateUploadContainer(IUploadFieldDictionary upload_fields, string default_container_record_type, bool create_missing_containers, ref string error_message)
        {
            Record container;
            return GetOrCreateUploadContainer(upload_fields, default_container_record_type, create_missing_containers, out container, out error_message);
        }

        /// <summary>
        /// A container counts as closed when DateClosed holds any value other than
        /// DateTime.MinValue; null counts as not closed.
        /// </summary>
        private bool ContainerIsClosed(Record container)
        {
            return container != null && !(container.DateClosed == DateTime.MinValue);
        }

        /// <summary>
        /// A record counts as a container when the SDK flags it as one, or when its type name
        /// equals the configured default container type, compared with current-culture
        /// case-insensitive rules.
        /// </summary>
        private static bool RecordIsContainer(Record record, string default_container_record_type)
        {
            return record.IsContainer || string.Equals(record.RecordType.Name, default_container_record_type, StringComparison.CurrentCultureIgnoreCase);
        }

        private bool GetOrCreateUploadContainer(IUploadFieldDictionary upload_fields, string default_container_record_type, bool create_missing_containers, out Record container, out string error_message)
        {
            // Input:  Upload Fields are used to find or create 'container' record
            // Output: Stores the container REF
            // Return: true if success, false if failed with error_message

            bool result = true;
            // error_message and container are reset so that the no-container path below returns
            // true with a null container and an empty message.
            error_message = "";
            container = null;

            Logger.LogDebug("Started GetOrCreateUploadContainer");

            try
            {
                // Only the Container New path can set field_created. When it is true, the
                // retention step below is skipped.
                bool field_created = false;
                // See if we have a Container uri (used when revision batch occurs and we previously created a record using this id as container)
                if (!string.IsNullOrEmpty(upload_fields["Container"].Value))
	            {
                    // The container sources are tried in a fixed priority: Container, then
                    // Container Barcode/Record Barcode, then Container Barcode, then Container
                    // New. The first non-empty one decides, and the others are ignored even if
                    // they are filled in.
                    result = GetUploadContainerByContainerField(upload_fields["Container"], out container,out error_message);
                }
                else if (!string.IsNullOrEmpty(upload_fields["Container Barcode/Record Barcode"].Value))
                {
                    result = GetUploadContainerByBarcodeField(upload_fields["Container Barcode/Record Barcode"], default_container_record_type, out container,out error_message);
                }
                else if (!string.IsNullOrEmpty(upload_fields["Container Barcode"].Value))
                { 
                    //Get/create container using Container Barcode
                    result = GetUploadContainerByBarcodeField(upload_fields["Container Barcode"], default_container_record_type, out container, out error_message);
                }
                else if (!string.IsNullOrEmpty(upload_fields["Container New"].Value))
                {
                    //Get/create container using Container New fields
                    result = GetUploadContainerByContainerNewField(upload_fields, default_container_record_type, create_missing_containers, out field_created, out container, out error_message);
                }

                // Special case when no container retention schedule has been set
                // Default to using retention schedule on apply to new record
                if (result && container != null && !field_created)
                {
                    // The record's own retention schedule value is applied to the found container.
                    // The call's outcome does not affect the result this method returns.
                    string retention_schedule = upload_fields["Retention Schedule"].Value;
                    if (container != null && !string.IsNullOrEmpty(retention_schedule))
                    {
                        ApplyRetentionToContainer(container,retention_schedule);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Get upload container failed - " + ex.Message;
                result = false;
            }
            Logger.LogDebug("Finished GetOrCreateUploadContainer");
            return result;
        }

        /// <summary>
        /// Finds the container from the Container field's value, read either as a numeric URI or as
        /// a record number. A missing container is a failure, and its message includes the
        /// database's last error.
        /// </summary>
        private bool GetUploadContainerByContainerField(UploadFieldInfo upload_field, out Record container, out string error_message)
        {
            bool result = true;
            error_message = "";
            container = null;
            Logger.LogDebug("Started GetUploadContainerByContainerField");
            try
            {
                bool is_record_uri = false;
                // CommonFunctions decides whether the value is a numeric URI and sets
                // is_record_uri; the returned string is what is looked up in both branches.
                string container_uri = CommonFunctions.CalculateIfFieldValueIsNumericURI(upload_field.Value, ref is_record_uri);
                if (is_record_uri)
                {
                    Logger.LogInformation("Getting container using URI: " + container_uri);
                    // Convert.ToInt32 throws for values outside the int range, and the catch below
                    // turns that into a failure message.
                    container = _database.GetRecord(Convert.ToInt32(container_uri));
                }
                else
                {
                    Logger.LogInformation("Getting container using Number: " + container_uri);
                    container = _database.GetRecord(container_uri);
                }

                if (container == null)
                {
                    // The message is built as "Get container <database error> failed", using
                    // whatever error text `_database` holds after the lookup.
                    error_message = String.Format("Get container {0} failed", _database.ErrorMessage);
                    Logger.LogWarning(error_message);
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex,ex.ToString());
                error_message = "Get upload container by container field failed - " + ex.Message;
                result = false;
            }
            Logger.LogDebug("Started GetUploadContainerByContainerField");

            return result;
        }
    }
}
