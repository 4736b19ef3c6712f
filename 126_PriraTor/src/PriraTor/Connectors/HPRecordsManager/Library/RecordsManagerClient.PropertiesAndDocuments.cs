using System;
using System.Collections.Generic;
using System.Linq;
using Interop.TRIMSDK;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
        /// <summary>
        /// Extracts a record property or user field value
        /// </summary>
        /// <param name="record"></param>
        /// <param name="property_path">The property (eg "Title") or field name (eg "Document Number"), or a full path to a sub-property (eg "AltContainer.Number" for record's alt.container number, or "RecussLocs[contact].FormattedID" for record's Notify Contact Person location)</param>
        /// <returns></returns>
        /// <remarks>
        /// For a notify location contact, it's nessesary to specify the contact index in square braces including the brace characters,
        /// so "RecussLoc[contact].FormattedID" will return just the first notify contact's name and "RecussLoc[contact].Address.Suburb" will return the first notify contact's suburb name.
        /// Use numbers such as "RecLocs[0].Address.Suburb" or "RecLocs[1].FormattedID" to retrieve the suburbs or names of other record contacts
        /// using the zero-based index of the contact usually shown under view->contact details.
        /// <br />
        /// Known override properties are:<br />
        ///     AltContainer - Gets the alt.container record
        ///     URI - Gets the record's URI (internal ID)
        /// All other properties are determined using reflection and any warnings/errors will be written to the log window.
        /// Some known properties are:
        ///     Alerts
        ///     ChangeKey
        ///     CheckedOutPath
        ///     CloseDate
        ///     ClosedBy
        ///     ContainerPartNumber
        ///     ContainerPosition
        ///     Copies
        ///     CreatedBy
        ///     DateCreated
        ///     DateReceived
        ///     DateRegistered
        ///     DateRevised
        ///     DisposalBy
        ///     DisposalMethod
        ///     DueDate
        ///     Features (see the Features class for more options)
        ///     FileLocation
        ///     HasAttachment
        ///     HasSecurity
        ///     Holder
        ///     HomeLocator
        ///     Host.Path
        ///     IsCaseFile
        ///     IsCheckedOut
        ///     IsContainer
        ///     IsEditNotStarted
        ///     IsElectronic
        ///     IsFinalized
        ///     IsPlaceHolder
        ///     LeafNode
        ///     LongNumber
        ///     MarkedFinalBy
        ///     MessageID
        ///     Notes
        ///     Number
        ///     Pages
        ///     PublicationDate
        ///     RecordType
        ///     RecordLevel
        ///     RevisedBy
        ///     SecurityLevel
        ///     SourceDocPath
        ///     Summary
        ///     TitlePartNumber
        ///     TypedTitle
        ///     URI
        ///     Volume
        ///     Workflow
        /// Other possible sub-contacts in RecsLocs index are:
        ///     FormattedID - the string supplied by HPRM in Contact view -> Contact Details
        ///     CheckedOutOutPath
        ///     Estimated LifeOfRecord
        ///     Final Action Date
        ///     Latest Version Number
        ///     FileLocation
        ///     IsCheckedOut
        ///     IsUnderVersionControl
        ///     IsUncategorized
        ///     MarkedFinalBy
        ///     Parts
        ///     Pages
        ///     Priority
        ///     Queue Count
        ///     Record Level
        ///     Record Type
        ///     Retention Schedules
        ///     Revised By
        /// </remarks>
        private string GetRecordPropertyValue(Record record, string property_path)
        {
            // default to the records number
            if (string.IsNullOrEmpty(property_path))
            {
                // An empty or null path falls back to the record number, so a caller that names no
                // property still gets a usable identifier rather than an error.
                property_path = "NUMBER";
            }

            string[] properties_paths = property_path.Split('.');

            string property_name = properties_paths.First();
            
            int? index = null;

            if (property_name.Contains('[') && property_name.Contains(']')) //if there is an index we need to seperate and insert it later
            {
                int from = property_name.IndexOf('[') + 1;
                int length = property_name.IndexOf(']') - from;
                // Only the first path segment may carry an index, as in "AuthorLoc[1].FormattedID"
                // giving property "AuthorLoc" and index 1. A non-numeric index such as "[contact]"
                // makes int.Parse throw, and this method does not catch it.
                index = int.Parse(property_name.Substring(from, length));
                // from - 1 is the position of '[', so everything from the bracket onward is cut
                // away: "CustomLoc[2]" becomes "CustomLoc".
                property_name = property_name.Substring(0, from - 1);
            }

            Logger.LogInformation("Getting record property or field: " + property_name);

            // These names are matched before reflection and user fields, so a user field with the
            // same name as one of them can never be reached through this method.
            switch (property_name.ToUpperInvariant()) // some properties always override the defaults
            {
                case "LONGNUMBER":
                    return record.LongNumber;
                case "NUMBER":
                    return record.Number;
                case "RECORDTYPE":
                    return record.RecordType.Name;
                case "ISCHECKEDOUT":
                    return record.IsCheckedOut ? "Y" : "N";
                case "ISELECTRONIC":
                    return record.IsElectronic ? "Y" : "N";
                case "ALTCONTAINER":
                case "CONTAINEREX":
                    // The remaining segments are passed on to the alt.container, so
                    // "AltContainer.Number" reads the container's number. With no further segments
                    // the path is empty, and the recursive call falls back to "NUMBER".
                    property_path = String.Join(".", properties_paths.Skip(1));
                    return GetRecordPropertyValue(record.AltContainer, property_path);

                case "AUTHORLOC":
                    // The remaining path segments go to the contact lookup.
                    // "AuthorLoc.Address.Suburb" therefore passes "Address.Suburb". A missing
                    // segment arrives as an empty string, which defaults to the formatted
                    // ID.
                    return GetRecordContactPropertyValue(record, ctContactType.ctAuthor, index, String.Join(".", properties_paths.Skip(1)));
                case "ADDRESSEELOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctAddressee, index, String.Join(".", properties_paths.Skip(1)));
                case "CLIENTLOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctClient, index, String.Join(".", properties_paths.Skip(1)));
                case "OTHERLOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctOther, index, String.Join(".", properties_paths.Skip(1)));
                case "REPRESENTATIVELOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctRepresentative, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM1LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom1, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM2LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom2, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM3LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom3, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM4LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom4, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM5LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom5, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM6LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom6, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM7LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom7, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM8LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom8, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM9LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom9, index, String.Join(".", properties_paths.Skip(1)));
                case "CUSTOM10LOC":
                    return GetRecordContactPropertyValue(record, ctContactType.ctCustom10, index, String.Join(".", properties_paths.Skip(1)));
                case "URI":
                    return record.Uri.ToString();
                case "WORKFLOW":
                    property_path = String.Join(".", properties_paths.Skip(1));
                    // Only the first value of a multi-valued workflow result is returned. A null
                    // result gives null, which is the same value returned for an unknown property.
                    IEnumerable<string> vals = GetRecordWorkflowValues(record, property_path);
                    return vals != null ? vals.FirstOrDefault() : null;
                default:
                    // The full, unsplit path is passed on, and for an indexed first segment it
                    // still contains the bracket text. The indexed form is therefore only
                    // meaningful for the contact cases above.
                    return GetObjectPropertyValue((IBaseObject)record, property_path);
            }
        }

        /// <summary>
        /// Extracts the specified value from a specified contact located held by a record
        /// </summary>
        /// <param name="record">the container record ID</param>
        /// <param name="contact_type"></param>
        /// <param name="contact_index">The index of the specific contact of the contact type to retrieve</param>
        /// <param name="property_name">The name of the contact property to retrieve (such as  `Number`, `FormattedID`, `Address.Suburb`)</param>
        /// <returns></returns>
        public string GetRecordContactPropertyValue(Record record, ctContactType contact_type, int? contact_index, string property_name)
        {
            // Contacts are collected in the order the record lists them, filtered to one contact
            // subtype. The index selects within this filtered list, not within all of the record's
            // locations.
            List<Location> locations = new();

            for (int i = 0; i < record.RecLocations.Count; i++)
            {
                var reclocation = record.RecLocations.Item(i);
                if (reclocation.RecLocType == rlRecordLocationType.rlContact && reclocation.SubType == contact_type)
                    locations.Add(reclocation.Location);
            }

            // With no index the first matching contact is used. A negative index passes this check
            // and fails when the list is indexed.
            int index = contact_index ?? 0;

            if (index >= locations.Count)
            {
                Logger.LogInformation($"Could not resolve record contact: ContactType={contact_type} ItemIndex={contact_index}");
                // A missing contact gives an empty string rather than null, so callers cannot tell
                // it apart from a contact whose property is blank.
                return "";
            }

            return GetLocationPropertyValue(locations[index], property_name);
        }

        /// <summary>
        /// Gets details from a location/contact
        /// </summary>
        /// <param name="location_uri"></param>
        /// <param name="field_name"></param>
        /// <returns></returns>
        public string GetLocationFieldValue(int location_uri, string field_name)
        {
            try
            {
                // Lookup failures and exceptions both come back as null, with only a warning in
                // the log.
                Location location = _database.GetLocation(location_uri);
                if (location == null)
                {
                    Logger.LogWarning("Location not found: " + location_uri);
                    return null;
                }
                return GetLocationPropertyValue(location, field_name);

            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                return null;
            }
        }
        
        /// <summary>
        /// Extracts a location property or user field value
        /// </summary>
        /// <param name="location"></param>
        /// <param name="property_name">The property (eg "Title") or field name (eg "Document Number")</param>
        /// <returns></returns>
        /// <remarks>
        /// Known override properties are:<br />
        /// FORMATTEDID - gets the formatted name that shows up in Contact View
        /// URI - gets the URI (internal ID) of the contact
        /// IDNumber - gets the external ID number property of the contact
        /// EmailAddress - ?
        /// For all other properties reflection will be used to determine whether the supplied string matches a valid property or field of the Location.
        /// Known properties are:
        ///     Address
        ///     AlertTypes
        ///     AlertUserGroups
        ///     AlertUsers
        ///     Alerts
        ///     ALS1, ALS1Style
        ///     ALS2, ALS2Style
        ///     ALS3, ALS3Style
        ///     ALS4, ALS4Style
        ///     ALS5, ALS5Style
        ///     ALS6, ALS6Style
        ///     ALS7, ALS7Style
        ///     ALS8, ALS8Style
        ///     Attribute1, Attribute1Style
        ///     Attribute2, Attribute2Style
        ///     Attribute3, Attribute3Style
        ///     Attribute4, Attribute4Style
        ///     Attribute5, Attribute5Style
        ///     Attribute6, Attribute6Style
        ///     Attribute7, Attribute7Style
        ///     Attribute8, Attribute8Style
        ///     AttributeRateValues
        ///     AutomaticallyCreateJobRecord
        ///     BillableAs
        ///     BillableJobCostCategoryUsers
        ///     BillableJobRates
        ///     Biller
        ///     BillerGroup
        ///     BillerGroups
        ///     Biller_User
        ///     Billers
        ///     Billers_User
        ///     Business
        ///     BusinessRole
        ///     CanApprove
        ///     ChargeOutCost
        ///     ChychTitle     
        ///     ChychValue
        ///     ChychNotes
        ///     IsCurrentUserMemberOfSecurityGroup
        ///     Color
        ///     CreatedBy
        ///     CurrentGroup
        ///     CurrentUser
        ///     CurrentUsers
        ///     Database
        ///     Dept
        ///     Description
        ///     DisposalMethod
        ///     Email
        ///     EmailAddress
        ///     FormattedID
        ///     FullName
        ///     GeneratingUser
        ///     Group
        ///     HasAnnotations
        ///     HasDefaultSecurity
        ///     HighlightJobOverdueByDays
        ///     IDNumber
        ///     Import_
        ///     IncludeInCalloutList
        ///     IsExternal
        ///     IsGroup
        ///     IsJobAllocatee
        ///     IsMemberOf, IsMemberOf_Group, IsMemberOf_User
        ///     IsOnline
        ///     JobAllocator
        ///     JobAllocator1
        ///     JobCostingUnit
        ///     JobCreatable
        ///     JobSchedules
        ///     LastName, Title, FirstName, MiddleNames
        ///     Level
        ///     LoginName
        ///     Members, MembersAsUsers
        ///     MyJobsAllocateePriority
        ///     NextAssigner 
        ///     Notes
        ///     Other, Other1, or Other2
        ///     OverdueOptions
        ///     ParentGroup
        ///     Parents
        ///     PercentageReturn
        ///     Periodicals_Group   
        ///     Periodicals_User
        ///     ProductionRecordType
        ///     Container
        ///     Revisor
        ///     SecondAllocator
        ///     Security
        ///     SecurityGroup
        ///     Staff_Group
        ///     Staff_User
        ///     Status
        ///     Street Region
        ///     SubDept     
        ///     SystemLevelSecurity
        ///     SystemLevelSecuritys
        ///     TimeZoneID
        ///     TitlePosition
        ///     UnmaskedHighSecurityLevel
        ///     UnmaskedLowSecurityLevel
        ///     UserRole
        /// </remarks>
        public string GetLocationPropertyValue(Location location, string property_name)
        {
            // default to the formatted ID
            if (string.IsNullOrEmpty(property_name))
            {
                // An empty name falls back to the display name shown in contact view.
                property_name = "FORMATTEDID";
            }

            Logger.LogInformation("Getting location property or field: " + property_name);

            switch (property_name.ToUpperInvariant())
            {
                case "FORMATTEDID":
                    return CommonFunctions.GetLocationString(LocationInfo.FromLocation(location));
                case "IDNUMBER":
                    return location.IdNumber;
                case "EMAILADDRESS":
                    return location.EmailAddress;
                case "URI":
                    return location.Uri.ToString();
                default:
                    // Any name not handled by the cases above goes to the generic
                    // property-or-field lookup, which returns null when the name matches neither.
                    return GetObjectPropertyValue((IBaseObject)location, property_name);
            }
        }

        /// <summary>
        /// Gets a property or field value from a generic base object (such as a record or location)
        /// </summary>
        /// <param name="base_object"></param>
        /// <param name="property_path">The property or field path (eg "Title" or "Document Number" or "AuthorLoc.Suburb")</param>
        /// <returns></returns>
        private string GetObjectPropertyValue(IBaseObject base_object, string property_path)
        {
            // Only the first dot splits the path. "AuthorLoc.Address.Suburb" gives property
            // "AuthorLoc" and sub-path "Address.Suburb", which the resolved object then handles.
            int indexOfDot = property_path.IndexOf('.');
            string property_name = (indexOfDot > -1) ? property_path.Substring(0, indexOfDot) : property_path;
            string sub_property_name = (indexOfDot > -1) ? property_path.Substring(indexOfDot + 1) : "";

            object propertyValue = null;
            btyBaseObjectTypes? valueObjectType = null;

            // check if a property exists
            PropertyDef prop = GetPropertyDefinition(property_name, base_object.Type);
            if (prop != null)
            {
                Logger.LogInformation("Found property: " + property_name);

                propertyValue = base_object.GetProperty(prop.Id);
                valueObjectType = prop.ObjectType;
                if (propertyValue == null)
                {
                    Logger.LogInformation("Property '" + property_name + "' has no value");
                    // The return values follow a fixed rule: an empty string means the property
                    // exists but has no value, while null below means the name matched nothing.
                    return "";
                }
            }
            else
            {
                // check if a user field exists
                FieldDefinition field = _database.GetFieldDefinition(property_name);
                if (field != null)
                {
                    Logger.LogInformation("Found user field: " + property_name);

                    propertyValue = base_object.GetUserField(field, sdStringDisplayType.sdDefault);
                    valueObjectType = field.ObjectType;
                    if (propertyValue == null)
                    {
                        Logger.LogInformation("Field '" + property_name + "' has no value");
                        return "";
                    }
                }
                else
                {
                    Logger.LogWarning("Property or Field '" + property_name + "' does not exist");
                    return null;
                }
            }

            // When the value refers to another object, the lookup recurses with the rest of the
            // path. An empty sub-path then falls back to that object's default, which is the
            // formatted ID for a location and the number for a record.
            if (valueObjectType == btyBaseObjectTypes.btyLocation)
            {
                Logger.LogInformation($"Resolving location '{propertyValue}'");

                Location location = _database.GetLocation(propertyValue);
                return GetLocationPropertyValue(location, sub_property_name);
            }
            else if (valueObjectType == btyBaseObjectTypes.btyRecord)
            {
                Logger.LogInformation($"Resolving record '{propertyValue}'");

                Record record = _database.GetRecord(propertyValue);
                return GetRecordPropertyValue(record, sub_property_name);
            }
            else if (valueObjectType == btyBaseObjectTypes.btyWorkflow)
            {
                Logger.LogInformation($"Resolving workflow '{propertyValue}'");

                Workflow workflow = _database.GetWorkflow(propertyValue);
                return GetWorkflowPropertyValue(workflow, sub_property_name);
            }
            
            if (propertyValue is DateTime)
            {
                // return DateTime as ISO 8601 format
                return ((DateTime)propertyValue).ToString("yyyy-MM-dd HH:mm:ss");
            }

            return propertyValue.ToString();
        }

        /// <summary>
        /// Gets whether is connected
        /// </summary>
        public bool IsConnected => this._database != null ? this._database.IsConnected : false;
        /// <summary>
        /// The currently connected database
        /// </summary>
        public string CurrentDatabaseID => this._database != null ? this._database.Id : "";
        /// <summary>
        /// Current logged in user
        /// </summary>
        public string CurrentUserID
        {
            get
            {
                // This accesses _database without a null check, unlike the two properties above.
                ILocationInfo info = LocationInfo.FromLocation(_database.CurrentUser);
                return info != null ? CommonFunctions.GetUserString(info) : "";
            }
        }
        /// <summary>
        /// If Impersonate was used, gets the login Name name impersonated, else empty string
        /// </summary>
        public string ImpersonatedLoginName { get { return _impersonatedLoginName; } }

        /// <summary>
        /// Upload revision to an existing Electronic Record
        /// </summary>
        /// <param name="document_path">Full path to source document</param>
        /// <param name="record_uri">The Electronic Recordi ID</param>
        /// <param name="upload_fields"></param>
        /// <param name="replace_version">if true, will replace (overwrite) the current version, if false the document will be stored in a new version</param>
        /// <param name="container_record_type"></param>
        /// <param name="create_missing_containers"></param>
        /// <param name="attach_document_to_record"></param>
        /// <param name="latest_file_part_when_closed"></param>
        /// <param name="error_message">If returns success=false, will contain the error message</param>
        /// <param name="record_info"></param>
        /// <returns></returns>
        public bool UploadRevision(string document_path, IUploadFieldDictionary upload_fields, int record_uri, bool replace_version, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out IRecordInfo record_info)
        {
            error_message = "";
            record_info = null;

            try
            {
                // Prepare the InputDocument
                InputDocument inputDocument = new InputDocument();

                // Get record
                Record record = _database.GetRecord(record_uri);
                if (record == null)
                {
                    error_message = "Unable to locate specified record";
                    return false;
                }

                //reset title
                record.Title = GetRecordTitle(upload_fields, document_path, null, record, true);
                
                // Set optional standard fields
                if (!SetRecordStandardFields(upload_fields, record, ref error_message))
                {
                    return false;
                }

                // Set optional custom fields
                if (!SetRecordCustomFields(upload_fields, record, ref error_message))
                {
                    return false;
                }

                // Get/Create a container for this record as required
                Logger.LogInformation("Checking Container requirements");
                // A container failure is fatal here, but a failure to assign the record to it
                // further down is only recorded in error_message, and the upload can still return
                // true.
                if (!GetOrCreateUploadContainer(upload_fields, container_record_type, create_missing_containers, out Record container, out error_message))
                {
                    return false;
                }

                if (!AssignRecordToContainer(upload_fields, container, record, latest_file_part_when_closed, ref error_message))
                {
                    error_message = String.Format("Apply container failed - {0}", error_message);
                    // non crit - don't return false
                }

                // If required, add document info to current InputDocumentd
                if (attach_document_to_record)
                {
                    // Add document attachment to input document container
                    Logger.LogInformation("Setting input document file");
                    // The attachment error is read from the record, not from the input document.
                    inputDocument.SetAsFile(document_path);
                    if (record.ErrorCode != 0)
                    {
                        error_message = "Set as file failed - " + record.ErrorMessage;
                        return false;
                    }
                }
                // Set optional standard fields that must be set before saving
                if (!SetRecordStandardFieldsBeforeSave(upload_fields, record, ref error_message))
                {
                    return false;
                }

                // attach document version
                if (attach_document_to_record)
                {
                    if (replace_version)
                    {
                        Logger.LogInformation("Replacing record version");
                        if (!SetRecordDocument(record, inputDocument, false))
                        {
                            error_message = "Replace record failed - " + record.ErrorMessage;
                            return false;
                        }
                    }
                    else
                    {
                        if(record.IsElectronic)
                        {
                            Logger.LogInformation("Creating new record version");
                        }
                        else
                        {
                            Logger.LogInformation("Creating initial record version");
                        }
                        if (!SetRecordDocument(record, inputDocument, true))
                        {
                            error_message = "Create revision failed - " + record.ErrorMessage;
                            return false;
                        }
                    }
                }
                else
                {
                    if (!replace_version)
                    {
                        // Without an attachment, a new version is created only when
                        // replace_version is false. The variable then points at the returned
                        // version record, and every later step acts on that version.
                        record = record.CreateNewVersion("", "");
                    }

                }

                // Set finalise options
                var finaliseOption = GetFinaliseOptionsFromFieldValue(upload_fields["Finalise Record"].Value);
                switch (finaliseOption)
                {
                    case FinaliseOptions.DontFinalise:
                        Logger.LogInformation("Setting FinalizeOnSave = false");
                        record.FinalizeOnSave = false;
                        break;
                    case FinaliseOptions.Finalise:
                        if (!MarkRecordAsFinal(record, ref error_message))
                        {
                            LogUserError("Mark as final failed - " + error_message);
                            return false;
                        }
                        break;
                    default:
                        break;
                }

                // Save !
                Logger.LogInformation("Saving record");
                // The save is checked through the record's ErrorCode, not through an exception.
                // record_info is filled before the after-save steps, so it may be set even when
                // the method later returns false.
                record.Save();
                if (record.ErrorCode == 0)
                {
                    Logger.LogDebug("Parsing record info");
                    record_info = RecordInfo.FromRecord(record);
                }
                else
                {
                    LogUserError("Save record failed - " + record.ErrorMessage);
                    return false;
                }

                // Set optional standard fields that must be set after saving
                bool bUpdated = false;
                // Some fields can only be set once the record exists, so a second save happens
                // only when the helper reports a change.
                if (!SetRecordStandardFieldsAfterSave(upload_fields, record, ref bUpdated, ref error_message))
                {
                    return false;
                }
                if (bUpdated)
                {
                    // save changes if necessary
                    Logger.LogInformation("Items were updated, saving changes");
                    record.Save();
                    if (record.ErrorCode != 0)
                    {
                        error_message = String.Format("Update record failed - {0}", record.ErrorMessage);
                        return false;
                    }
                }

                // Attach To Workflow
                if (!string.IsNullOrWhiteSpace(upload_fields["Attach To Workflow"].Value))
                {
                    if (!AttachToWorkflow(record, upload_fields["Attach To Workflow"].Value, out error_message))
                    {
                        // When a workflow step fails after a new version was added, that version
                        // is removed so the record goes back to its previous content. A replaced
                        // version cannot be restored, so nothing is rolled back in that case. A
                        // failed delete is only logged.
                        if (!replace_version)
                        {
                            try
                            {
                                Logger.LogInformation("Attach to workflow failed, attempting to delete current record version " + record.CurrentVersion.Number);
                                record.CurrentVersion.Delete();
                            }
                            catch (Exception ex)
                            {
                                Logger.LogDebug("Delete failed - " + ex.Message);
                                Logger.LogWarning("Unable to delete current record version");
                            }
                        }
                        return false;
                    }
                }

                // Run Workflow
                if (!string.IsNullOrWhiteSpace(upload_fields["Workflow Template"].Value))
                {
                    if (!RunWorkflows(record, upload_fields["Workflow Template"].Value, out error_message))
                    {
                        if (!replace_version)
                        {
                            try
                            {
                                Logger.LogInformation("Run workflow failed, attempting to delete current record version " + record.CurrentVersion.Number);
                                record.CurrentVersion.Delete();
                            }
                            catch (Exception ex)
                            {
                                Logger.LogDebug("Delete failed - " + ex.Message);
                                Logger.LogWarning("Unable to delete current record version");
                            }
                        }
                        return false;
                    }
                }

                // Create TR5 File
                if (!CreateTr5File(upload_fields["TR5 Output Path"].Value, upload_fields["TR5 File Name"].Value, record))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                error_message = "UploadRevision Exception: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        ///     Add a document to a record, replacing any existing version if it is not finalised
        /// </summary>
        /// <param name="record"></param>
        /// <param name="document"></param>
        /// <returns></returns>
        private bool SetRecordDocument(Record record, InputDocument document, bool make_new_revision)
        {
            DateTime orig_date_created = record.DateCreated;
            // make_new_revision decides whether a new version is created or the current one is
            // replaced.
            bool ret = record.SetDocument(document, make_new_revision, false);

            // preserve Date Created where possible
            if (_database.SdkVersion >= 92 && orig_date_created > new DateTime(1899, 12, 30) && record.DateCreated != orig_date_created)
            {
                Location msgrUser = _database.CurrentUser;
                bool hasPerm = msgrUser.HasPermission(prmUserPermissions.prmRecordAdminRestricted);
                
                if (hasPerm)
                {
                    Logger.LogInformation($"Restoring DateCreated value '{orig_date_created}'");
                    record.DateCreated = orig_date_created;
                }
                else
                {
                    Logger.LogWarning("Unable to maintain record Created Date, the user requires RecordAdminRestricted permission to perform this task");
                }
            }

            return ret;
        }

        /// <summary>
        /// Checkout the current document associated with the Electronic Record
        /// The returned document will be deleted
        /// </summary>
        /// <param name="record_uri">The Electronic Record ID</param>
        /// <param name="checkout_path"></param>
        /// <param name="error_message"></param>
        /// <returns></returns>
        public bool CheckOutDocument(int record_uri, ref string checkout_path, ref string error_message)
        {
            bool bReturn = false;

            try
            {
                bool retval = true;

                // Get record
                Record record = _database.GetRecord(record_uri);
                // Each check runs only while retval is still true, so the first failure's message
                // is kept and the null record is never dereferenced.
                if (retval && record == null)
                {
                    error_message = "Unable to locate specified record";
                    retval = false;
                }

                // Verify is electroni
                if (retval && record.IsContainer == true)
                {
                    error_message = "Record must not be a container";
                    retval = false;
                }

                // Verify not already checked out
                if (retval && !String.IsNullOrEmpty(record.CheckedOutPath))
                {
                    error_message = "Record is currently checked out.";
                    retval = false;
                }

                // Check out record
                if (retval)
                {
                    // The file is written to the temp folder. An empty returned path signals
                    // failure, and the reason is taken from the record.
                    checkout_path = record.GetDocument("%TEMP%", true, "");
                    if (String.IsNullOrEmpty(checkout_path))
                    {
                        error_message = "Get document failed - " + record.ErrorMessage;
                        retval = false;
                    }
                }
                bReturn = retval;
            }
            catch (Exception ex)
            {
                error_message = "CheckOutDocument Exception: " + ex.Message;
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        ///  Upload a document as a record
        /// </summary>
        /// <param name="document_path">Full path to source document</param>
        /// <param name="upload_fields"></param>
        /// <param name="container_record_type"></param>
        /// <param name="create_missing_containers"></param>
        /// <param name="attach_document_to_record"></param>
        /// <param name="error_message">If returns success=false, will contain the error message</param>
        /// <returns></returns>
        public bool UploadDocument(string document_path, IUploadFieldDictionary upload_fields, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out IRecordInfo record_info)
        {
            bool retval = true;

            record_info = null;
            error_message = "";

            try
            {
                Record record = null;

                // Get/Create a container for this record as required
                retval = GetOrCreateUploadContainer(upload_fields, container_record_type, create_missing_containers, out Record container, out error_message);
                
                // Create the record object...
                if (retval)
                    retval = CreateRecord(upload_fields, ref record, ref error_message);

                if (retval)
                    record.Title = GetRecordTitle(upload_fields, document_path, container, record, false);
                
                // Set optional standard fields
                if (retval)
                    retval = SetRecordStandardFields(upload_fields, record, ref error_message);

                // Set optional custom fields
                if (retval)
                    retval = SetRecordCustomFields(upload_fields, record, ref error_message);
                
                // If required, add document info to current InputDocumentd
                if (retval && attach_document_to_record)
                {
                    // Attaching a file can overwrite the typed title, so it is cached here and
                    // restored afterwards.
                    string cacheTypedTitle = record.TypedTitle;
                    // Add document attachment to input document container
                    InputDocument inputDocument = new InputDocument();
                    inputDocument.SetAsFile(document_path);

                    for (int i = 0; i < upload_fields.Count; i++)
                    {
                        var field_info = upload_fields[i];
                        if (!field_info.isIgnored && !string.IsNullOrEmpty(field_info.Value))
                        {
                            // NB: these fields are assigned to document rather than record, they do not persist and have to be assigned at the doc stage
                            if (field_info.FieldName == "Mail Message ID")
                            {
                                if (_database.SdkVersion >= 81)
                                {
                                    Logger.LogInformation("Setting input document MessageId = '" + field_info.Value + "'");
                                    ((Interop.TRIMSDK82.InputDocument)inputDocument).MessageId = field_info.Value;
                                }
                                else
                                {
                                    Logger.LogInformation($"Unable to set Mail Message ID, SDK version {_database.SdkVersion} does not support this feature");
                                }
                            }
                        }
                    }
                    // The result of SetDocument and the record's error state afterwards are both
                    // checked.
                    if (record.SetDocument(inputDocument, false, false) && record.ErrorCode == 0)
                    {
                        if (!String.Equals(record.TypedTitle, cacheTypedTitle, StringComparison.CurrentCulture))
                        {
                            Logger.LogInformation($"Record typed title was changed to '{record.TypedTitle}' when attaching the file, restoring old value '{cacheTypedTitle}'");
                            record.TypedTitle = cacheTypedTitle;
                        }
                    }
                    else
                    {
                        error_message = String.Format("Set document file failed - {0}", record.ErrorMessage);
                        retval = false;
                    }
                }
                
                // Set optional standard fields that must be set before saving
                if (retval)
                    retval = SetRecordStandardFieldsBeforeSave(upload_fields, record, ref error_message);

                // Assign record to Container once all properties have been set
                if (retval && !AssignRecordToContainer(upload_fields, container, record, latest_file_part_when_closed, ref error_message))
                {
                    error_message = String.Format("Apply container failed - {0}", error_message);
                    retval = false;
                }

                // set records finalised option
                if (retval)
                {
                    var finaliseOption = GetFinaliseOptionsFromFieldValue(upload_fields["Finalise Record"].Value);
                    switch (finaliseOption)
                    {
                        case FinaliseOptions.DontFinalise:
                            Logger.LogInformation("Setting FinalizeOnSave = false");
                            record.FinalizeOnSave = false;
                            break;
                        case FinaliseOptions.Finalise:
                            retval = MarkRecordAsFinal(record, ref error_message);
                            break;
                        default:
                            break;
                    }
                }

                if (retval)
                {
                    // Save !
                    Logger.LogInformation("Saving record");
                    record.Save();
                    if (record.ErrorCode != 0)
                    {
                        error_message = String.Format("Save record failed - {0}", record.ErrorMessage);
                        retval = false;
                    }
                }

                if (retval)
                {
                    // Set optional standard fields that must be set after saving
                    bool bUpdated = false;
                    retval = SetRecordStandardFieldsAfterSave(upload_fields, record, ref bUpdated, ref error_message);
                    if (retval && bUpdated)
                    {
                        // save changes if necessary
                        Logger.LogInformation("Items were updated, saving changes");
                        record.Save();
                        if (record.ErrorCode != 0)
                        {
                            error_message = String.Format("Update record failed - {0}", record.ErrorMessage);
                            retval = false;
                        }
                    }
                }

                if (retval)
                {
                    Logger.LogInformation($"Record saved - (Record Number = {record.Number})");
                    record_info = RecordInfo.FromRecord(record);
                }

                // Attach To Workflow
                if (retval)
                {
                    if (!string.IsNullOrWhiteSpace(upload_fields["Attach To Workflow"].Value))
                    {
                        retval = AttachToWorkflow(record, upload_fields["Attach To Workflow"].Value, out error_message);
                        if (!retval)
                        {
                            try
                            {
                                Logger.LogInformation("Attach to workflow failed, attempting to delete record " + record.Number);
                                // For a new upload, a workflow failure deletes the whole record
                                // rather than just a version. record_info above stays set even
                                // though the method returns false.
                                record.Delete();
                            }
                            catch (Exception ex)
                            {
                                Logger.LogDebug("Delete failed - " + ex.Message);
                                Logger.LogWarning("Unable to delete record");
                            }
                        }
                    }
                }

                // Run Workflow
                if (retval)
                {
                    if (!string.IsNullOrWhiteSpace(upload_fields["Workflow Template"].Value))
                    {
                        retval = RunWorkflows(record, upload_fields["Workflow Template"].Value, out error_message);
                        if (!retval)
                        {
                            try
                            {
                                Logger.LogInformation("Run workflow failed, attempting to delete record " + record.Number);
                                record.Delete();
                            }
                            catch (Exception ex)
                            {
                                Logger.LogDebug("Delete failed - " + ex.Message);
                                Logger.LogWarning("Unable to delete record");
                            }
                        }
                    }
                }

                // Create TR5 File
                if (retval)
                {
                    retval = CreateTr5File(upload_fields["TR5 Output Path"].Value, upload_fields["TR5 File Name"].Value, record);
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, ex.ToString());
                // Unlike UploadRevision, the message carries no prefix, and the full exception is
                // written to the log.
                error_message = ex.Message;
                retval = false;
            }

            return retval;
        }


    }
}
