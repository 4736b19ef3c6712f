/*
 * Copies string-encoded metadata onto a TRIM.SDK Record. It covers location fields and contacts, a
 * classification found by walking a " - " separated path, access controls and record actions
 * parsed from pipe-delimited text, retention schedule, security level and caveats, alternative
 * containers, and user-field or property values. Lookups go through the shared _database handle
 * and helpers such as ExtractLocation and GetRecord, and progress is written to Logger. After each
 * SDK assignment the code reads record.Error.ErrorCode to detect failure. The bool-returning
 * methods reset error_message to an empty string, return false with a message on failure and turn
 * any exception into that message, while ApplyLocationInternal throws instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using TRIM.SDK;

using FluentResults;   // Result lives here

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.TrimNet.Library;

namespace PriraTor.Connectors.TrimNet.NetClient
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        /// <summary>
        /// Assign the specified location to the record.  Location values can be set for :
        ///
        /// OwnerLoc
        /// CurrentLoc
        /// HomeLoc
        /// AuthorLoc
        /// AddresseeLoc
        /// OtherLoc
        /// PrimaryContactLoc
        /// ClientLoc
        /// Custom1Loc
        /// Custom2Loc
        /// Custom3Loc
        /// Custom4Loc
        /// Custom5Loc
        /// Custom6Loc
        /// Custom7Loc
        /// Custom8Loc
        /// Custom9Loc
        /// Custom10Loc
        /// </summary>
        /// <param name="field_name">Field name</param>
        /// <param name="record">Record of interest</param>
        /// <param name="location">Location being set</param>
        private void ApplyLocationInternal(string field_name, TRIM.SDK.Record record, TRIM.SDK.Location location)
        {
            // field_name is matched case-sensitively against exact strings, so a name outside the
            // listed cases (for example "ownerloc") falls through with no change to the record and
            // no error raised.
            switch (field_name)
            {
                case "OwnerLoc":
                    // Owner, current (assignee) and home locations go through SDK setter methods
                    // rather than properties, and no duplicate or existing-value check is made for
                    // them here.
                    record.SetOwnerLocation(location);
                    break;
                case "CurrentLoc":
                    record.SetAssignee(location);
                    break;
                case "HomeLoc":
                    record.SetHomeLocation(location);
                    break;
                case "AuthorLoc":
                    // The first location supplied fills the single Author property. Once an Author
                    // exists, further locations are added as extra Author contacts, so two calls
                    // with locations A then B leave A as Author and B as a contact. Addressee,
                    // OtherContact and Client follow the same pattern.
                    if (record.Author == null)
                    {
                        record.Author = location;
                        // The record reports SDK failures through record.Error rather than by
                        // throwing, so the error code has to be read straight after the assignment
                        // to notice a rejected location.
                        ThrowIfRecordHasError();
                    }
                    else
                    {
                        // AttachContactIfUnique receives the contact type matching the field, so
                        // an extra Author is stored as an Author contact and not as a generic one.
                        AttachContactIfUnique(record, location, ContactType.Author);
                    }
                    break;
                case "AddresseeLoc":
                    if (record.Addressee == null)
                    {
                        record.Addressee = location;
                        ThrowIfRecordHasError();
                    }
                    else
                    {
                        AttachContactIfUnique(record, location, ContactType.Addressee);
                    }
                    break;
                case "OtherLoc":
                    if (record.OtherContact == null)
                    {
                        record.OtherContact = location;
                        ThrowIfRecordHasError();
                    }
                    else
                    {
                        AttachContactIfUnique(record, location, ContactType.OtherContact);
                    }
                    break;
                case "PrimaryContactLoc":
                    break;
                case "ClientLoc":
                    if (record.Client == null)
                    {
                        record.Client = location;
                        ThrowIfRecordHasError();
                    }
                    else
                    {
                        AttachContactIfUnique(record, location, ContactType.Client);
                    }
                    break;
                // The ten custom location fields have no single-value property handled here, so
                // every location for them is added through AttachContactIfUnique with the matching
                // ContactType.
                case "Custom1Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom1);
                    break;
                case "Custom2Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom2);
                    break;
                case "Custom3Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom3);
                    break;
                case "Custom4Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom4);
                    break;
                case "Custom5Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom5);
                    break;
                case "Custom6Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom6);
                    break;
                case "Custom7Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom7);
                    break;
                case "Custom8Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom8);
                    break;
                case "Custom9Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom9);
                    break;
                case "Custom10Loc":
                    AttachContactIfUnique(record, location, ContactType.Custom10);
                    break;
            }
            
            // The local function captures record, field_name and location from the enclosing call.
            // It is used only by the four branches that assign a contact property directly.
            void ThrowIfRecordHasError()
            {
                if (record.Error.ErrorCode != 0)
                {
                    // The exception leaves ApplyLocationInternal, so the caller must catch it. The
                    // field name is upper-cased in the message, so "AuthorLoc" appears as
                    // "AUTHORLOC".
                    throw new Exception("Failed to apply location value to field " + field_name.ToUpper());
                }
                else
                {
                    // This line runs only on success and logs the location's Uri as evidence that
                    // the property was accepted.
                    Logger.LogInformation($"Field {field_name} set to {location.Uri}");
                }
            }

        }

        /// <summary>
        /// Apply classification to record if classification is not an empty string
        /// </summary>
        /// <param name="record">Record of interest</param>
        /// <param name="field_name">Classification Field name</param>
        /// <param name="field_value">Value of Field</param>
        /// <param name="error_message">Output error if fails</param>
        /// <returns>True if succeeds</returns>
        private bool ApplyClassificationType(string field_name, string field_value, TRIM.SDK.Record record, ref string error_message)
        {
            // The message is cleared first so that a successful call hands the caller an empty
            // string, not text from an earlier call.
            error_message = "";

            try
            {
                // The first path segment is searched among top-level classifications only, so a
                // term that exists only lower in the tree cannot match at the first level.
                TrimMainObjectSearch classifications_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Classification);
                classifications_search.SelectTopLevels();

                // The path separator is the exact string " - " with spaces. "Finance - Accounts -
                // Payables" gives three levels, while "Finance-Accounts" stays a single name.
                // Split returns at least one element, so the loop below runs at least once.
                String[] classifications = field_value.Split(new string[] { " - " }, StringSplitOptions.None);

                Classification classification = null;

                for (var i = 0; i < classifications.Length; i++)
                {
                    string name = classifications[i];
                    // The path is the prefix up to the current level, used only for logging. At i
                    // = 1 in the example above it is "Finance - Accounts".
                    string path = String.Join(" - ", classifications.Take(i + 1));

                    // From the second level on, the search is replaced by one restricted to
                    // children of the classification matched at the previous level. This makes
                    // each segment resolve under its parent rather than anywhere in the tree.
                    if (i > 0)
                    {
                        classifications_search = new TrimMainObjectSearch(_database, BaseObjectTypes.Classification);
                        var search_clause = new TrimSearchClause(_database, BaseObjectTypes.Classification, SearchClauseIds.ParentClassification);
                        search_clause.SetCriteriaFromObject(classification);
                        classifications_search.AddSearchClause(search_clause);

                    }

                    Logger.LogDebug("Searching for term: Name='{Name}', Path='{Path}'", name, path);

                    bool found_term = false;
                    // The first result whose Name equals the segment, ignoring case under the
                    // current culture, is taken and the rest are not examined. "finance" therefore
                    // matches a term named "Finance".
                    foreach (Classification term in classifications_search)
                    {
                        if (string.Equals(term.Name, classifications[i], StringComparison.CurrentCultureIgnoreCase))
                        {
                            Logger.LogDebug("Found term '" + path + "'");
                            classification = term;
                            found_term = true;
                            break;
                        }
                    }

                    // A level with no match stops the walk before the record is touched. The
                    // method returns false with the missing segment's name, not the full path.
                    if (!found_term)
                    {
                        Logger.LogWarning("Could not find classification term: Name='{Name}', Path='{Path}'", name, path);
                        error_message = "Could not find classification term '" + name + "'";
                        return false;
                    }
                }

                // At this point classification holds the term matched at the deepest level,
                // because every level either matched or returned early.
                Logger.LogInformation($"Attaching classification: Title='{classification.Title}' Uri='{classification.Uri.ToString()}'");

                // Only the final, deepest term is assigned. Its parents are used solely to narrow
                // each search.
                record.Classification = classification;

                // The assignment is judged by record.Error, and the SDK's error text is copied
                // into error_message for the caller.
                if (record.Error.ErrorCode == 0)
                {
                    Logger.LogDebug("Classification set to " + classification.Uri.ToString());
                    return true;
                }
                else
                {
                    Logger.LogWarning("Failed to attach classification - " + record.ErrorMessage);
                    error_message = "Failed to attach classification '" + classification.Title + "'. Error = " + record.ErrorMessage;
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception from searching or assigning, including a null field_value at
                // Split, ends here and turns into a false result carrying the exception message.
                Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Set access controls on the specified record
        ///
        /// Example Access Controls and Settings
        ///
        /// AmendAccessControls	Private
        /// AmendMetadata	Private
        /// AmendSecurity	Private
        /// ArchiveDocument	Private
        /// Borrow	Private
        /// ChangeLocation	Private
        /// ChangeOwner	Public
        /// CopyDocument	Could be set to Limited by Location access, By Location with a location assigned (e.g. Records Manager)
        /// CreateDocument	
        /// CreateSecondaries	
        /// CreateTemporaryDocuments	
        /// DeleteAll	Private
        /// DeleteAnnotations	Private
        /// DeleteContainer	RM only
        /// DeleteDocument	
        /// DeleteMetadata	Private
        /// DeleteSpecificVersions	
        /// DeleteVersion	
        /// FullLocationSecurity	
        /// RecordLocation	
        /// RenameContainer	RM only
        /// RenameDocument	Private
        /// SecuritySecurity	
        /// Unborrow	
        /// ViewContainer	RM only
        /// ViewDocument	Could be set to Limited by Location Access (e.g. Records Manager)
        /// </summary>
        /// <param name="requested_access_controls">Access Controls List (e.g. ViewDocument||Private||Records Manager|||AmendMetadata||Public</param>
        /// <param name="record">Record of interest</param>
        /// <param name="error_message">Error message if fails</param>
        /// <returns>True if controls were applied</returns>
        private bool SetAccessControls(string requested_access_controls, TRIM.SDK.Record record, ref string error_message)
        {
            // success starts false and is overwritten only after the try block completes, so an
            // exception path always returns false.
            bool success = false;

            error_message = "";

            try
            {
                bool update_ok = true;

                // A null or empty request skips all parsing, leaves update_ok true and makes the
                // method return true with no change to the record.
                if (!String.IsNullOrEmpty(requested_access_controls))
                {
                    Logger.LogInformation("Attempting to set access controls on " + record.Number);

                    Logger.LogInformation("Requested access controls = " + requested_access_controls);

                    // "|||" separates whole access-control entries, and empty entries are dropped.
                    // "ViewDocument||Private||Records Manager|||AmendMetadata||Public" yields two
                    // entries.
                    String[] control_attributes_list = requested_access_controls.Split(new String[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);

                    Logger.LogInformation("Parsing access control values");

                    // The loop stops after the first entry that clears update_ok. Entries
                    // processed before it stay applied to the record, so a failure can leave a
                    // partial update.
                    for (int i = 0; (i < control_attributes_list.Length) & update_ok; i++)
                    {
                        Logger.LogInformation("Control index = " + (i + 1));

                        // Each entry is split on "||" without dropping empties.
                        // "AmendMetadata||Public" gives 2 parts (type and setting), and
                        // "ViewDocument||Private||Records Manager" gives 3, the last being the
                        // locations.
                        String[] access_control_details = control_attributes_list[i].Split(new String[] { "||" }, StringSplitOptions.None);


                        // Any part count other than 2 or 3 is rejected. For example,
                        // "ViewDocument" alone or four parts produce the format message and stop
                        // the loop.
                        if (update_ok & (access_control_details.Length != 2 & access_control_details.Length != 3 ))
                        {
                            error_message = "Invalid access control parameters " + control_attributes_list[i] + " , should be in format AccessType||AccessSetting||OptionalLocation (e.g. ViewDocument||Private||Records Manager)";
                            update_ok = false;
                        }

                        // public |||record_access||Public
                        // private |||record_access||Private
                        // limited location |||record_action||Limited||Location||Records|Policy Makers
                        
                        // role only do first 2
                        if (update_ok && access_control_details.Length == 2)
                        {
                            // Both names are parsed into SDK values. Any exception thrown by the
                            // parsing is caught by the outer handler and reported with the
                            // "SetAccessControls:" prefix.
                            TRIM.SDK.RecordAccess access_type = RecordAccessTypes.Parse(access_control_details[0]);
                            TRIM.SDK.AccessControlSettings access_setting = AccessControlSettings.Parse(access_control_details[1]);

                            // The access type is cast to int because the ACL methods take the
                            // access type as an integer index.
                            record.AccessControlList.SetCurrentAccessControlSettings((int)access_type, access_setting);

                            // Check for failure
                            if (record.Error.ErrorCode != 0)
                            {
                                Logger.LogWarning("Failed to set access control - " + record.ErrorMessage);
                                error_message = "Failed to set access control " + control_attributes_list[i];
                                update_ok = false;
                            }
                        }

                        if (update_ok && access_control_details.Length == 3)
                        {
                            TRIM.SDK.RecordAccess access_type = RecordAccessTypes.Parse(access_control_details[0]);
                            TRIM.SDK.AccessControlSettings access_setting = AccessControlSettings.Parse(access_control_details[1]);
                            
                            // The third part holds locations separated by a single "|", with empty
                            // entries dropped. "Records Manager|Policy Makers" resolves two
                            // locations through ExtractLocation.
                            String[] location_list = access_control_details[2].Split(new String[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                            var access_locations = new TRIM.SDK.LocationList(); 
                            foreach (var location_string in location_list)
                            {
                                TRIM.SDK.Location loc = ExtractLocation(location_string);

                                // An unresolved location marks failure, but the inner loop still
                                // visits the remaining names, so error_message ends up naming the
                                // last unresolved one. Nothing from this entry is applied.
                                if (loc == null)
                                {
                                    Logger.LogWarning("Unable to resolve location " + location_string);
                                    error_message = "Set access controls failed - unable to resolve location " + location_string;
                                    update_ok = false;
                                }
                                else
                                {
                                    access_locations.Add(loc);
                                }
                            }

                            if (update_ok)
                            {
                                // The setting and its location list are applied for the same
                                // access type, and the error check below covers both calls
                                // together.
                                record.AccessControlList.SetCurrentAccessControlSettings((int)access_type, access_setting);
                                record.AccessControlList.SetAccessLocations((int)access_type, access_locations);

                                // Check for failure
                                if (record.Error.ErrorCode != 0)
                                {
                                    Logger.LogWarning("Failed to set access control - " + record.ErrorMessage);
                                    error_message = "Failed to set access control " + control_attributes_list[i];
                                    update_ok = false;
                                }
                            }
                        }

                        Logger.LogInformation("Processing next access control");
                    }
                }

                // The result mirrors update_ok, so an empty request or all entries applied gives
                // true.
                success = update_ok;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "SetAccessControls: " + ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Apply record action(s)
        /// </summary>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        /// <param name="record"></param>
        /// <param name="error_message"></param>
        /// <returns>True if applies</returns>
        private bool ApplyRecordAction(string field_name, string field_value, TRIM.SDK.Record record, ref string error_message)
        {
            // success doubles as the loop guard. The first failing action stops further actions,
            // while earlier ones stay attached.
            bool success = true;

            error_message = "";

            try
            {
                // Actions are separated by "|||" without dropping empties, so a trailing "|||"
                // yields an empty action. That action fails the five-part check and makes the call
                // return false.
                string[] actionStrings = field_value.Split(new string[] { "|||" }, StringSplitOptions.None);

                for (var i = 0; i < actionStrings.Length && success; i++)
                {
                    // Each action must have exactly five parts separated by " || " with spaces:
                    // action name, locations, days, hours, minutes. An example is "Review ||
                    // Records Manager;Policy Makers || 5 || 0 || 0".
                    string[] actionStringParts = actionStrings[i].Split(new string[] { " || " }, StringSplitOptions.None);

                    TRIM.SDK.ActionDef action = null;
                    string action_name = "";
                    int days = 0;
                    int hours = 0;
                    int minutes = 0;

                    if (actionStringParts.Length != 5)
                    {
                        error_message = "Invalid Record Action syntax specified: " + actionStrings[i];
                        Logger.LogWarning(error_message);
                        success = false;
                    }

                    // check values
                    if (success)
                    {
                        Logger.LogInformation("Processing record action #" + (i + 1));

                        action_name = actionStringParts[0];
                        // Non-numeric day, hour or minute text makes int.Parse throw. The catch
                        // below turns that into false with the exception message.
                        days = int.Parse(actionStringParts[2]);
                        hours = int.Parse(actionStringParts[3]);
                        minutes = int.Parse(actionStringParts[4]);

                        // Get record action
                        Logger.LogInformation("Getting action definition:" + action_name);
                        // The action definition is looked up by name against the current database,
                        // and a lookup that throws is handled by the outer catch.
                        action = new ActionDef(_database, action_name);

                        if (action == null)
                        {
                            error_message = "Unresolved Record Action " + action_name;
                            Logger.LogWarning(error_message);
                            success = false;
                        }
                    }

                    // action override
                    if (success)
                    {
                        // The definition's own durations are overridden only when the three values
                        // sum to more than zero. "5 || 0 || 0" sets Days=5, Hours=0, Minutes=0,
                        // while "0 || 0 || 0" keeps the definition's durations.
                        if (days + hours + minutes > 0)
                        {
                            Logger.LogInformation($"Setting Action Days={days} Hours={hours} Minutes={minutes}");
                            action.Days = days;
                            action.Hours = hours;
                            action.Minutes = minutes;
                        }

                        //if no record action assignee is set, set it to the location specified in the RecordActionString
                        if (action.Assignee == null)
                        {
                            // The locations part is split on ";" with empties dropped, and the
                            // action is attached once per resolved location. "Records
                            // Manager;Policy Makers" therefore attaches it twice.
                            string[] locationStrings = actionStringParts[1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            for( int j=0; j<locationStrings.Length && success; j++ )
                            {
                                // Resolve the specified user or location etc
                                TRIM.SDK.Location location = ExtractLocation(locationStrings[j]);

                                // A null location clears success, and the && on the next check
                                // stops location.IsActive from being read on a null reference.
                                if (location == null)
                                {
                                    error_message = "Unresolved location " + locationStrings[j];
                                    Logger.LogWarning(error_message);
                                    success = false;
                                }

                                // Inactive locations are rejected. The message quotes the whole
                                // locations part, not just the entry that failed.
                                if (success && !location.IsActive)
                                {
                                    error_message = "Inactive location " + actionStringParts[1];
                                    Logger.LogWarning(error_message);
                                    success = false;
                                }

                                if (success)
                                {
                                    Logger.LogInformation(string.Format("Attaching record action = {0}", action.ActionName));

                                    // An attachment made for an earlier location in the list is
                                    // not undone when a later location fails.
                                    record.AttachAction(action, location);

                                    Logger.LogInformation(string.Format("Record action set to = {0}, responsible location set to = {1}", action.ActionName, location.SortName));

                                }
                            }
                        }
                        else
                        {

                            // Now set the record action
                            Logger.LogInformation(string.Format("Attaching record action = {0}", action.ActionName));

                            // When the definition already has an assignee, the locations part is
                            // ignored and the action is attached once to that assignee.
                            record.AttachAction(action, action.Assignee);

                            Logger.LogInformation(string.Format("Record action set to = {0}, responsible location set to = {1}", action.ActionName, action.Assignee.SortName));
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
        /// Apply retention schedule if schedule is not an empty string
        /// </summary>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        /// <param name="record"></param>
        /// <param name="error_message"></param>
        /// <returns>True if applies</returns>
        private bool ApplyRetentionSchedule(string field_name, string field_value, TRIM.SDK.Record record, ref string error_message)
        {
            bool success = true;

            error_message = "";

            try
            {
                // The schedule is looked up by the text in field_value. An exception from the
                // lookup ends in the catch below with the "Apply retention schedule failed"
                // prefix.
                Schedule schedule = new Schedule(_database, field_value);

                if (schedule != null)
                {
                    // The schedule is assigned without reading record.Error afterwards, so only
                    // exceptions mark this step as failed.
                    record.RetentionSchedule = schedule;

                    Logger.LogInformation("Retention schedule set to = " + schedule.Name);
                }
                else
                {
                    error_message = "A valid retention schedule must be selected to create a document";
                    success = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply retention schedule failed - " + ex.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Apply record security level
        /// </summary>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        /// <param name="record"></param>
        /// <param name="error_message"></param>
        /// <returns>True if applies</returns>
        private bool ApplySecurityLevel(string field_name, string field_value, TRIM.SDK.Record record, ref string error_message)
        {
            bool success = true;

            error_message = "";

            try
            {
                // The security level is looked up by the text in field_value, and a lookup that
                // throws is reported through the catch below.
                SecurityLevel level = new SecurityLevel(_database, field_value);

                if (level != null)
                {
                    // The security profile has to be read, changed and assigned back to the record
                    var record_security_profile = record.SecurityProfile;
                    record_security_profile.SecurityLevel = level;
                    record.SecurityProfile = record_security_profile;                    

                    // The log records the level's Uri, which identifies exactly which level was
                    // resolved from the supplied text.
                    Logger.LogInformation("Security level set to = " + level.Uri);
                }
                else
                {
                    error_message = "A valid security level must be selected to create a document";
                    success = false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply security level failed - " + ex.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Apply record security caveat(s)
        /// </summary>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        /// <param name="record"></param>
        /// <param name="error_message"></param>
        /// <returns>True if applies</returns>
        private bool ApplySecurityCaveats(string field_name, string field_value, TRIM.SDK.Record record, ref string error_message)
        {
            bool success = true;

            error_message = "";

            try
            {
                // The profile is read once, so every caveat in the list is added to the same
                // profile object before the single write-back at the end.
                var record_security_profile = record.SecurityProfile;

                // If multiple security caveats are to be applied then use three pipes as separator
                String[] caveat_list = field_value.Split(new String[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);

                // Empty entries are dropped, so "A|||B" adds two caveats. An empty field_value
                // adds none but still assigns the profile back.
                for (int i = 0; i < caveat_list.Length && success; i++)
                {
                    // Each caveat is looked up by name, and a lookup that throws stops the loop in
                    // the catch block.
                    SecurityCaveat caveat = new SecurityCaveat(_database, caveat_list[i]);

                    if (caveat != null)
                    {
                        record_security_profile.AddCaveat(caveat);

                        Logger.LogInformation("AddCaveat set to = " + caveat.Name);
                    }
                    else
                    {
                        error_message = "A valid security caveat must be selected to create a document";
                        success = false;
                    }
                }
                // Assigning the profile back stores the added caveats. An exception inside the
                // loop jumps to the catch and skips this assignment.
                record.SecurityProfile = record_security_profile;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = "Apply security caveat failed - " + ex.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Attach a relationship if it is not already attached
        /// </summary>
        /// <param name="record">Record of interest</param>
        /// <param name="related_record">Related Record </param>
        /// <param name="relationship_type">Relationship Type</param>
        private void AttachRelationshipIfUnique(TRIM.SDK.Record record, TRIM.SDK.Record related_record, RecordRelationshipType relationship_type)
        {
            // Relationships are compared by numeric Uri value, so two Record objects for the same
            // stored record count as equal.
            var related_uri = related_record.Uri.Value;

            // Any existing child relationship to the same record counts as a duplicate, whatever
            // its relationship type. The method then returns after a warning, without attaching.
            foreach (RecordRelationship existing in record.ChildRelationships)
            {
                var appended_uri = existing.RelatedRecord.Uri.Value;
                
                Logger.LogDebug($"Relationship: Uri={appended_uri} Type={existing.RelationType}");

                if (appended_uri == related_uri)
                {
                    Logger.LogWarning($"Record {related_uri} has already been attached as a relationship to this record");
                    return;
                }
            }

            Logger.LogInformation($"Attaching record {related_uri} as relationship type {relationship_type}");
            // Attachment is reached only when no existing child relationship points at
            // related_record. Its outcome is not checked through record.Error here.
            record.AttachRelationship(related_record, relationship_type);
        }

        /// <summary>
        /// Apply record alternative containers(s)
        /// </summary>
        /// <param name="record"></param>
        /// <param name="field_value"></param>
        /// <param name="error_message"></param>
        /// <returns></returns>
        private bool ApplyAlternativeContainer(TRIM.SDK.Record record, string field_value, ref string error_message)
        {
            error_message = "";

            try
            {
                // If multiple relationships are to be applied then use three pipes as separator
                String[] alternative_container_list = field_value.Split(new String[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);

                // Entries are resolved in order. The first one fills the AlternativeContainer
                // property when it is empty, and later ones become AlternativeContainer
                // relationships. "A|||B" on a record without a container sets A as the property
                // and attaches B.
                foreach (var alternative_container in alternative_container_list)
                {
                    Logger.LogInformation("Getting alternative container: " + alternative_container);
                    // GetRecord resolves the entry text, and a null result is treated as an
                    // invalid container.
                    TRIM.SDK.Record alt_container = GetRecord(alternative_container);

                    if (alt_container != null)
                    {
                        if (record.AlternativeContainer == null)
                        {
                            Logger.LogInformation("Applying alternative container to record");
                            record.AlternativeContainer = alt_container;
                        }
                        else
                        {
                            var existing_uri = record.AlternativeContainer.Uri.Value;
                            var alt_container_uri = alt_container.Uri.Value;
                            // Repeating the container already held by the property only logs a
                            // warning and still counts as success.
                            if (existing_uri == alt_container_uri)
                            {
                                Logger.LogWarning($"Record {alt_container_uri} is already assigned to this record as an alternative container");
                            }
                            else
                            {
                                // A record that already has an alternative container gets further ones attached as relationships
                                Logger.LogInformation("Attaching alternative container to record");
                                AttachRelationshipIfUnique(record, alt_container, RecordRelationshipType.AlternativeContainer);
                            }
                        }
                    }
                    else
                    {
                        // An unresolvable entry returns false at once, and containers applied from
                        // earlier entries remain on the record.
                        Logger.LogWarning("Invalid alternative container specified");
                        error_message = "Invalid alternative container specified";
                        return false;
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                error_message = string.Format("Failed to apply alternative container = {0}, {1}", field_value, ex.Message);
                // The message includes the whole field_value, not just the entry being processed
                // when the exception occurred.
                return false;
            }
        }

        /// <summary>
        /// Apply specified record field value if it's not blank.  It will first get the Field Definition
        /// for the FieldName and then try and find the field value that is a member of the definition if
        /// field is of Picklist/Combo type.  It appears that Text field types need to a Property to set
        /// </summary>
        /// <param name="record">Record of interest</param>
        /// <param name="field_name">TRIM field name</param>
        /// <param name="field_value">TRIM field value</param>
        /// <returns>True if applied, false if there was an error</returns>
        private bool ApplyFieldValue(TRIM.SDK.Record record, string field_name, string field_type, string field_value, ref string error_message)
        {
            bool success = true;

            error_message = "";

            try
            {
                bool update_ok = true;

                object field_value_object = null;

                // field_type chooses how the text is converted before being passed to the SDK. An
                // unrecognised type leaves field_value_object null, so nothing is set, but the
                // call can still return true if the name resolves.
                switch (field_type)
                {
                    case "String":
                    case "Text":
                    case "Decimal":
                    case "Currency":
                    case "Integer":
                        // Numeric and text types are passed as the raw string, leaving any
                        // conversion to UserFieldValue.FromDotNetObject or SetProperty.
                        field_value_object = field_value;
                        break;
                    case "Date/Time":
                    case "Date":
                        // Date and Boolean text is converted by class helpers before being passed
                        // on.
                        field_value_object = ConvertDateString(field_value);
                        break;
                    case "Boolean":
                        field_value_object = ConvertBooleanString(field_value);
                        break;
                    case "URI":
                        // An empty URI leaves the value null, so nothing is written. Non-numeric
                        // text makes Convert.ToInt64 throw, and the outer catch reports it.
                        if (!string.IsNullOrEmpty(field_value))
                        {
                            Logger.LogInformation("Converting URI " + field_value + " to integer");
                            field_value_object = Convert.ToInt64(field_value);
                        }
                        break;
                    case "RecordNumber":
                        if (!string.IsNullOrEmpty(field_value))
                        {
                            // Find the record
                            Logger.LogInformation("Finding record with number " + field_value);
                            // A record number is stored as the Uri of the matching record, not as
                            // the number text.
                            TRIM.SDK.Record recByNumber = GetRecord(field_value);

                            if (recByNumber != null)
                            {
                                Logger.LogInformation($"Record URI = {recByNumber.Uri}");
                                field_value_object = recByNumber.Uri;
                            }
                            else
                            {
                                Logger.LogWarning("Unresolved record " + field_value);
                                error_message = $"Could not resolve record number '{field_value}' for attribute or property '{field_name}'";
                                update_ok = false;
                            }
                        }
                        break;
                    case "Location":
                    case "Location Barcode":
                        {
                            string uri_str = field_value;

                            // A location barcode is validated with type prefix "L" against
                            // CurrentDatabaseID, which also fills error_message on failure. The
                            // extracted Uri is turned back into text so it flows through the same
                            // ExtractLocation call as plain locations.
                            if (field_type == "Location Barcode")
                            {
                                Logger.LogInformation($"Validating barcode value = {field_value}");
                                update_ok = BarcodeUtil.Validate(field_value, "L", CurrentDatabaseID, ref error_message);
                                if (update_ok)
                                {
                                    var uri = BarcodeUtil.ExtractUri(field_value);
                                    uri_str = uri.ToString();
                                }
                            }

                            if (update_ok)
                            {
                                // Resolve the specified user or location etc
                                TRIM.SDK.Location location = ExtractLocation(uri_str);

                                if (location != null)
                                {
                                    Logger.LogInformation($"Location set to = {location.Uri}");
                                    field_value_object = location.Uri;
                                }
                                else
                                {
                                    Logger.LogWarning("Unresolved location " + field_value);
                                    error_message = $"Could not resolve location '{field_value}' for attribute or property '{field_name}'";
                                    update_ok = false;
                                }
                            }
                        }
                        break;
                }

                //Check type of field
                PropertyDef propertyDefinition = null;
                FieldDefinition fieldDefinition = null;
                // The definition lookup runs only when the conversion succeeded, so a conversion
                // error is not overwritten by a lookup message.
                if (update_ok)
                {
                    try
                    {
                        // The user field definition is looked up by name, and any exception is
                        // logged at debug level and treated as "not a user field".
                        fieldDefinition = new FieldDefinition(_database, field_name);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogDebug(ex, $"No field definition found for '{field_name}'");
                    }

                    // The FieldDefinition constructor throws for a name that is not a user field, so fall back to a record property
                    if (fieldDefinition == null)
                    {
                        // A property definition is sought only when no user field matched, so at
                        // most one of the two definitions is non-null below.
                        propertyDefinition = GetPropertyDefinition(field_name, BaseObjectTypes.Record);
                    }

                    // A name that is neither a user field nor a record property fails with an
                    // "Invalid attribute or property" message.
                    if (fieldDefinition == null && propertyDefinition == null)
                    {
                        error_message = "Invalid attribute or property detected - " + field_name;
                        update_ok = false;
                    }
                }

                // A null converted value (empty URI or record number, or an unknown field_type)
                // skips the write while update_ok stays true, so the call reports success without
                // changing the record.
                if (update_ok && field_value_object != null)
                {   
                    // Try field name first
                    if (fieldDefinition != null)
                    {
                        Logger.LogInformation($"Setting field '{field_name}' = '{field_value_object}'");

                        // For multi-line text fields, " || " stands for a line break. "line one ||
                        // line two" is stored as two lines joined by Environment.NewLine.
                        if (fieldDefinition.Format == UserFieldFormats.MultiLineText && field_value_object.GetType() == typeof(string) && field_value_object.ToString().Contains(" || "))
                        {
                            Logger.LogInformation($"Replacing multi-line delimiter(s) with vbCrLf");
                            field_value_object = field_value_object.ToString().Replace(" || ", System.Environment.NewLine);
                        }

                        // The converted value is wrapped as a UserFieldValue because SetFieldValue
                        // takes that type, not a plain object.
                        var value_to_set = UserFieldValue.FromDotNetObject(field_value_object);
                        record.SetFieldValue(fieldDefinition, value_to_set);
                    }

                    // Fall back to property
                    if (propertyDefinition != null)
                    {
                        Logger.LogInformation($"Setting property '{field_name}' = '{field_value_object}'");
                        // Record properties are addressed by the definition's Id and receive the
                        // converted object directly.
                        record.SetProperty(propertyDefinition.Id, field_value_object);
                    }

                    // Check for failure
                    if (record.Error.ErrorCode != 0)
                    {
                        error_message = string.Format("Failed to apply field value = {0}, {1}", field_value,
                                record.ErrorMessage);
                        update_ok = false;
                    }
                }

                // success mirrors update_ok, covering conversion, definition lookup and the write.
                // The catch overrides it to false when an exception occurs.
                success = update_ok;
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());

                error_message = string.Format("Failed to apply field value = {0}, {1}", field_value, ex.Message);

                success = false;
            }

            return success;
        }
    }
}
