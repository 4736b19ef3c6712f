/*
 * Writes incoming field values onto a Record from the TRIMSDK COM interop: locations and contacts,
 * classification, access controls, record actions, retention schedule, security level and security
 * caveats. Each method parses a delimited string and resolves names through _database or
 * ExtractLocation, then writes to the record; several read record.ErrorCode after the write.
 * ApplyLocationInternal sends contact-type fields through AttachContactIfUnique, which skips a
 * location already attached as the same contact type, and it throws when a direct location
 * assignment leaves an error code. The bool methods catch exceptions and report failure as false
 * plus the ref error_message. None of them undo writes made before a failure.
 */
using Interop.TRIMSDK;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient : IRecordsManagerClient
    {
        // NOTE: This private method has additional checks to ensure location is not added
        // as a contact multiple times
        // This is because the COM interface allows duplicate locations with the same contact type to be added
        private void AttachContactIfUnique(Record record, Location location, ctContactType contact_type)
        {
            //Find the display name of the location being attached
            string display_name = Convert.ToString(location.Uri);

            bool duplicate_found = false;

            // Every location already linked to the record is scanned, but only contact links of
            // the same subtype take part in the duplicate test, so one location can still be
            // attached under several different contact types.
            for (var index = 0; index < record.RecLocations.Count; index++)
            {
                var record_location = record.RecLocations.Item(index);
                if (record_location.RecLocType == rlRecordLocationType.rlContact)
                {
                    //Find the display name of the attached location as well
                    string temp_display_name = Convert.ToString(record_location.Location.Uri);
                    Logger.LogDebug($"Contact: Uri={temp_display_name} Type={record_location.SubType}");
                    if (record_location.SubType == contact_type)
                    {
                        duplicate_found = false;

                        // Duplicates are found by comparing the two Uri values as strings. For
                        // example, a new location whose Uri is 42 matches an existing same-type
                        // contact whose location Uri is also 42. On a match nothing is attached
                        // and the method returns after the warning.
                        if (display_name == temp_display_name)
                        {
                            Logger.LogWarning($"Contact {display_name} has already been attached to this record as type {contact_type}");
                            return;
                        }
                    }
                }
            }

            // Location not already used as a contact, so we can attach it now...
            Logger.LogInformation($"Attaching location {display_name} as contact type {contact_type}");
            // Reached only when no same-type contact has a matching Uri; the attachment is stamped
            // with the current local time.
            record.AttachContact(location, contact_type, duplicate_found, DateTime.Now);

            return;
        }

        /// <summary>
        /// Sends one location value to the record slot named by field_name, matched
        /// case-sensitively. Custom1Loc to Custom10Loc become contacts of type ctCustom1 to
        /// ctCustom10. Home, Current and Owner use the record's setter methods. Other, Addressee,
        /// Author and Client fill the direct property while it is null; once it is set, further
        /// values are added as contacts of the matching type instead of replacing it. A field_name
        /// that matches no case leaves the record unchanged without any message.
        /// </summary>
        private void ApplyLocationInternal(string field_name, Record record, Location location)
        {
            switch (field_name)
            {
                case "Custom1Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom1);
                    break;
                case "Custom2Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom2);
                    break;
                case "Custom3Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom3);
                    break;
                case "Custom4Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom4);
                    break;
                case "Custom5Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom5);
                    break;
                case "Custom6Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom6);
                    break;
                case "Custom7Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom7);
                    break;
                case "Custom8Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom8);
                    break;
                case "Custom9Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom9);
                    break;
                case "Custom10Loc":
                    AttachContactIfUnique(record, location, ctContactType.ctCustom10);
                    break;
                case "HomeLoc":
                    record.SetHomeLocation(location);
                    break;
                case "CurrentLoc":
                    // The current location is set with a fixed date of 1 January 1900 rather than
                    // the present time.
                    record.SetCurrentLocation(location, new DateTime(1900, 1, 1));
                    break;
                case "OwnerLoc":
                    record.SetOwnerLocation(location);
                    break;
                case "OtherLoc":
                    // The first value fills the property and is checked at once through
                    // ThrowIfRecordHasError. Later values, seen once the property is non-null, go
                    // through the duplicate-checked contact path as ctOther.
                    if (record.OtherLoc == null)
                    {
                        record.OtherLoc = location;
                        ThrowIfRecordHasError();
                    }
                    else
                        AttachContactIfUnique(record, location, ctContactType.ctOther);
                    break;
                case "PrimaryContactLoc":
                    break;
                case "AddresseeLoc":
                    if (record.AddresseeLoc == null)
                    {
                        record.AddresseeLoc = location;
                        ThrowIfRecordHasError();
                    }
                    else
                        AttachContactIfUnique(record, location, ctContactType.ctAddressee);
                    break;
                case "AuthorLoc":
                    if (record.AuthorLoc == null)
                    {
                        record.AuthorLoc = location;
                        ThrowIfRecordHasError();
                    }
                    else
                        AttachContactIfUnique(record, location, ctContactType.ctAuthor);
                    break;
                case "ClientLoc":
                    if (record.ClientLoc == null)
                    {
                        record.ClientLoc = location;
                        ThrowIfRecordHasError();
                    }
                    else
                        AttachContactIfUnique(record, location, ctContactType.ctClient);
                    break;
            }

            // This local function is shared by the four direct-assignment branches and reads
            // record, field_name and location from the enclosing call. A non-zero ErrorCode raises
            // a plain Exception naming the field in upper case, so AuthorLoc gives AUTHORLOC.
            // ApplyLocationInternal does not catch it, so it reaches the caller.
            void ThrowIfRecordHasError()
            {
                if (record.ErrorCode != 0) 
                {
                    throw new Exception("Failed to apply location value to field " + field_name.ToUpper());
                }
                else
                {
                    Logger.LogInformation($"Field {field_name} set to {location.Uri}");
                }
            }
        }

        // Return false and error message if unable to set the classification specified
        private bool ApplyClassificationType(string field_name, string field_value, Record record, ref string error_message)
        {
            // Cleared first so that a successful call hands back an empty message.
            error_message = "";

            try
            {
                // A fresh classification collection is selected at the top level of the hierarchy.
                // Start is called after this selection and again after each child selection,
                // before Count and Item are read.
                Classifications classification = _database.MakeClassifications();
                classification.SelectTopLevels();
                classification.Start();

                // The value is a hierarchy path joined by space-hyphen-space and walked from the
                // top down. For example, "Finance - Accounts - Payable" gives three terms. An
                // empty value gives one empty term, which is searched for like any other name.
                string[] terms = field_value.Split(new[]
                {
                    @" - "
                }, StringSplitOptions.None);

                Classification current = null;

                for (int i = 0; i < terms.Length; i++)
                {
                    string term = terms[i]; // The term at the current level of the hierarchy
                    // For i = 1 in the example above, partialPath is "Finance - Accounts". It is
                    // used only in log text; matching is done on the single term.
                    string partialPath = string.Join(" - ", terms.Take(i + 1)); // The path up to and including the current term

                    Logger.LogDebug($"Searching for term: Name='{term}', Path='{partialPath}'");
                    bool found = false;
                    // The !found condition ends the scan at the first match, so when siblings
                    // share a name the earliest in the collection wins. It also keeps the loop
                    // from reading Count of the child selection made inside it.
                    for (int j = 0; j < classification.Count && !found; j++)
                    {
                        Classification c = classification.Item(j);
                        // Matching uses current-culture, case-insensitive rules, so "finance"
                        // matches "Finance".
                        if (string.Equals(c.Name, terms[i], StringComparison.CurrentCultureIgnoreCase))
                        {
                            Logger.LogDebug("Found term '" + partialPath + "'");
                            current = c;
                            found = true;
                            // If we are not at end of list we need to navigate down to the child items so the next term can be found
                            if (i < terms.Length - 1)
                            {
                                // Unless this is the last term, the collection is narrowed to the
                                // children of the match. The next term is then searched only
                                // beneath it, never in another branch.
                                classification.SelectByChildClassifications(current);
                                classification.Start();
                            }
                        }
                    }

                    // Any level without a match aborts the whole lookup and leaves the record's
                    // classification untouched.
                    if (!found)
                    {
                        Logger.LogWarning($"Could not find classification term: Name='{term}', Path='{partialPath}'");
                        error_message = "Could not find classification term '" + term + "'";
                        return false;
                    }
                }

                // current is non-null here because Split returns at least one term and every term
                // had to be found to reach this line.
                Logger.LogInformation($"Attaching classification: Title='{current.Title}' Uri='{current.Uri}'");
                record.Classification = current;
                // A rejected assignment shows up in the record's ErrorCode, and the record's
                // ErrorMessage is copied into the returned message.
                if (record.ErrorCode == 0)
                {
                    Logger.LogDebug($"Classification set to {current.Uri}");
                }
                else
                {
                    Logger.LogWarning("Failed to attach classification - " + record.ErrorMessage);

                    error_message = "Failed to attach classification '" + current.Title + "'. Error = " + record.ErrorMessage;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null field_value or a COM call, is logged
                // with its stack trace and becomes false with only the exception's message.
                Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                return false;
            }
        }

        // Return false and error message if unable to set the access controls specified
        private bool SetAccessControls(string requested_access_controls, Record record, ref string error_message)
        {
            // ret stays false unless the try block completes, so any exception gives a false
            // result.
            bool ret = false;

            error_message = "";

            try
            {
                bool ok = true;

                // A null or empty request counts as success with nothing changed: ok stays true
                // and true is returned.
                if (!string.IsNullOrEmpty(requested_access_controls))
                {
                    Logger.LogInformation("Attempting to set access controls on " + record.Number);
                    Logger.LogInformation("Requested access controls = " + requested_access_controls);

                    // Examples of possible input:
                    // ViewDocument||Private|||
                    // ViewDocument||Private|||CreateDocument||Public|||
                    // ViewDocument||Private|||CreateDocument||Specific||Records User

                    // Get the individual access controls
                    string[] control_parameters = requested_access_controls.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);

                    Logger.LogInformation("Parsing access control values");

                    // Entries are split on "|||" with empty entries dropped, so the trailing "|||"
                    // in "ViewDocument||Private|||" leaves one entry. The loop stops after the
                    // first failing entry, and entries before it are already written to the
                    // record.
                    for (int i = 0; ((i < control_parameters.Length) & ok); i++)
                    {
                        Logger.LogInformation("Control index = " + (i + 1).ToString());

                        // Each entry splits on "||" into AccessType, AccessSetting and an optional
                        // location part. Two parts set the control with no locations, three parts
                        // set it for the listed locations, and any other count is rejected.
                        string[] control_value_pair = control_parameters[i].Split(new string[] { "||" }, StringSplitOptions.None);

                        if (ok && control_value_pair.Length != 2 && control_value_pair.Length != 3)
                        {
                            error_message = "Invalid access control parameters " + control_parameters[i] + " , should be in format AccessType||AccessSetting||OptionalLocation (e.g. ViewDocument||Private||Records Manager)";
                            ok = false;
                        }

                        if (ok && control_value_pair.Length == 2)
                        {
                            // If either Parse call throws on an unknown name, the catch below
                            // reports the error with a SetAccessControls prefix.
                            dxRecordAccess record_access = RecordAccessTypes.Parse(control_value_pair[0]);
                            asAccessControlSettings settings = AccessControlSettings.Parse(control_value_pair[1]);

                            // Set the access control details
                            record.SetAccessControlDetails(record_access, settings, null);

                            // Check for records with errors that fail to set the access control
                            if (record.ErrorCode != 0)
                            {
                                Logger.LogWarning("Failed to set access control - " + record.ErrorMessage);
                                error_message = "Failed to set access control " + control_parameters[i];
                                ok = false;
                            }
                        }

                        if (ok && control_value_pair.Length == 3)
                        {
                            // Only set either ViewDocument or ModifyDocument access controls with a location
                            // E.g. ViewDocument||Specific||Records Manager

                            dxRecordAccess record_access = RecordAccessTypes.Parse(control_value_pair[0]);
                            asAccessControlSettings access_control_settings = AccessControlSettings.Parse(control_value_pair[1]);

                            // The location part may hold several names separated by a single "|";
                            // for example, "Records User|Records Manager" gives two locations.
                            string[] location_uris = control_value_pair[2].Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                            // Holds, index for index with location_uris, each resolved location's
                            // Uri as a string.
                            string[] location_uri_list = new string[location_uris.Length];

                            // This loop does not stop at an unresolved location: every failure is
                            // logged, error_message keeps only the last one, and nothing is
                            // written for this entry.
                            for (int j = 0; j < location_uris.Length; j++)
                            {
                                Location location = ExtractLocation(location_uris[j]);
                                if (location == null)
                                {
                                    Logger.LogWarning("Unable to resolve location " + location_uris[j]);
                                    error_message = "Set access controls failed - unable to resolve location " + location_uris[j];
                                    ok = false;
                                }
                                else
                                {
                                    location_uri_list[j] = location.Uri.ToString();
                                }
                            }

                            if (ok)
                            {
                                // The resolved Uris are passed as one comma-separated string, for
                                // example "12,37" for two locations.
                                record.SetAccessControlDetailsEx(record_access, access_control_settings, string.Join(",", location_uri_list));
                                if (record.ErrorCode != 0)
                                {
                                    Logger.LogWarning("Failed to set access control - " + record.ErrorMessage);
                                    error_message = "Failed to set access control " + control_parameters[i];
                                    ok = false;
                                }
                            }
                        }

                        Logger.LogInformation("Processing next access control");
                    }
                }

                // Reached only without an exception; ok tells whether every entry was applied.
                ret = ok;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "SetAccessControls: " + ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Attaches workflow actions from a "|||"-separated list whose entries have five " ||
        /// "-separated parts: action name, responsible locations, days, hours and minutes, for
        /// example "Review || Team A;Team B || 2 || 0 || 0". Processing stops at the first bad
        /// entry, and actions attached before it stay on the record.
        /// </summary>
        private bool ApplyRecordAction(string field_name, string field_value, Record record, ref string error_message)
        {
            bool ok = true;

            error_message = "";

            try
            {
                // Empty entries are kept here, so a trailing "|||" yields an empty entry that then
                // fails the five-part check.
                string[] actions = field_value.Split(new string[] { "|||" }, StringSplitOptions.None);

                for (int i = 0; ((i < actions.Length) && ok); i++)
                {
                    // The separator includes the surrounding spaces, so "Review||Team A||2||0||0"
                    // does not split and is rejected as invalid syntax.
                    string[] elements = actions[i].Split(new string[] { " || " }, StringSplitOptions.None);

                    ActionDef actionDef = null;

                    string action_name = "";

                    int days = 0, hours = 0, minutes = 0;

                    if (elements.Length != 5)
                    {
                        error_message = "Invalid Record Action syntax specified: " + actions[i];
                        Logger.LogWarning(error_message);
                        ok = false;
                    }

                    if (ok)
                    {
                        Logger.LogInformation("Processing record action #" + (i + 1).ToString());

                        action_name = elements[0];
                        // int.Parse throws on non-numeric text; the catch below turns that into
                        // false with the parse error as the message.
                        days = int.Parse(elements[2]);
                        hours = int.Parse(elements[3]);
                        minutes = int.Parse(elements[4]);

                        Logger.LogInformation("Getting action definition:" + action_name);

                        actionDef = _database.GetActionDef(action_name);

                        // A null definition means the name did not resolve in the database; the
                        // entry fails before anything is attached.
                        if (actionDef == null)
                        {
                            error_message = "Unresolved Record Action " + action_name;
                            Logger.LogWarning(error_message);
                            ok = false;
                        }
                    }

                    if (ok)
                    {
                        // Update the action def if workflow parameters have been specified
                        if ((days + hours + minutes) > 0)
                        {
                            // Reached only when days + hours + minutes is above zero. For example,
                            // 2, 0, 0 sums to 2 and overwrites the definition's timing, while 0,
                            // 0, 0 keeps the definition's own values.
                            Logger.LogInformation($"Setting Action Days={days} Hours={hours} Minutes={minutes}");
                            actionDef.Days = days;
                            actionDef.Hours = hours;
                            actionDef.Minutes = minutes;
                        }

                        // Responsible location not defined in the action definition
                        if (actionDef.RespLocation == null)
                        {
                            // Locations delimited by ;
                            string[] responsibility_locations = elements[1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                            // The same definition is attached once per listed location, so "Team
                            // A;Team B" attaches it twice with different responsible locations. An
                            // unresolved or inactive location ends the loop, leaving earlier
                            // attachments in place.
                            for (int j = 0; ((j < responsibility_locations.Length) & ok); j++)
                            {
                                Location responsible_location = ExtractLocation(responsibility_locations[j]);

                                if (responsible_location == null)
                                {
                                    error_message = "Unresolved location " + responsibility_locations[j];
                                    Logger.LogWarning(error_message);
                                    ok = false;
                                }

                                // The ok test short-circuits, so IsActive is read only for a
                                // resolved location.
                                if (ok && !responsible_location.IsActive)
                                {
                                    // The message quotes the whole semicolon list from
                                    // elements[1], not only the inactive name.
                                    error_message = "Inactive location " + elements[1];
                                    Logger.LogWarning(error_message);
                                    ok = false;
                                }

                                if (ok)
                                {
                                    Logger.LogInformation($"Attaching record action = {actionDef.ActionName}");
                                    record.AttachAction(actionDef, responsible_location);
                                    Logger.LogInformation($"Record action set to = {actionDef.ActionName}, responsible location set to = {responsible_location.SortName}");
                                }
                            }
                        }
                        // Responsible location is defined in the action definition
                        else
                        {
                            Logger.LogInformation($"Attaching record action = {actionDef.ActionName}");

                            // When the definition already names a responsible location, the
                            // locations in the entry's second part are ignored and the
                            // definition's own location is used.
                            record.AttachAction(actionDef, actionDef.RespLocation);

                            Logger.LogInformation($"Record action set to = {actionDef.ActionName}, responsible location set to = {actionDef.RespLocation.SortName}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, from parsing or from the database and record calls, end processing
                // with the exception message and a false result.
                Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Looks up a retention schedule by the text in field_value and assigns it to the record.
        /// An unknown name fails with a fixed message, and an exception is reported with an "Apply
        /// retention schedule failed" prefix.
        /// </summary>
        private bool ApplyRetentionSchedule(string field_name, string field_value, Record record, ref string error_message)
        {
            bool ok = true;

            error_message = "";

            try
            {
                // Resolve the retention schedule and set it on the record
                Schedule schedule = _database.GetSchedule(field_value);
                // A null result from GetSchedule means the name did not resolve, and the record
                // keeps whatever schedule it had.
                if (schedule != null)
                {
                    record.RetSchedule = schedule;
                    Logger.LogInformation("Retention schedule set to = " + schedule.Name);
                }
                else
                {
                    error_message = "A valid retention schedule must be selected to create a document";
                    ok = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply retention schedule failed - " + ex.Message;
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Resolves a security level by name through the database and assigns it to SecLevel,
        /// following the same pattern as ApplyRetentionSchedule. A null lookup or an exception
        /// gives false and a message.
        /// </summary>
        private bool ApplySecurityLevel(string field_name, string field_value, Record record, ref string error_message)
        {
            bool ok = true;

            error_message = "";

            try
            {
                SecurityLevel securityLevel = _database.GetSecurityLevel(field_value);

                if (securityLevel != null)
                {
                    record.SecLevel = securityLevel;
                    Logger.LogInformation($"Security level set to = {securityLevel.Uri}");
                }
                else
                {
                    error_message = "A valid security level must be selected to create a document";
                    ok = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply security level failed - " + ex.Message;
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Adds each caveat named in a "|||"-separated list; for example, "Caveat A|||Caveat B"
        /// makes two lookups and two AddCaveat calls. Empty entries are dropped, so an empty value
        /// adds nothing and returns true.
        /// </summary>
        private bool ApplySecurityCaveats(string field_name, string field_value, Record record, ref string error_message)
        {
            bool ok = true;

            error_message = "";

            try
            {
                // Split the "|||" delimited caveat names
                string[] caveat_names = field_value.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; ((i < caveat_names.Length) && ok); i++)
                {
                    SecurityCaveat securityCaveat = _database.GetSecurityCaveat(caveat_names[i]);

                    // The first name that does not resolve ends the loop with false, while caveats
                    // added for earlier names stay on the record. The error text does not name the
                    // failing caveat.
                    if (securityCaveat != null)
                    {
                        record.AddCaveat(securityCaveat);
                        Logger.LogInformation("AddCaveat set to = " + securityCaveat.Name);
                    }
                    else
                    {
                        error_message = "A valid security caveat must be selected to create a document";
                        ok = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply security caveat failed - " + ex.Message;
                ok = false;
            }

            return ok;
        }
    }
}
