/*
 * Turns dotted property paths into strings by reading records, locations and other SDK objects,
 * and runs the upload flows that create a record, or revise one, with an attached file.
 * GetRecordPropertyValue handles record names and indexed contact names itself and passes other
 * names to GetObjectPropertyValue. That method tries a property definition, then a user field, and
 * recurses into the location, record or workflow resolver with the rest of the path when the value
 * is an object. UploadDocument and UploadRevision follow one order: container, fields, document,
 * before-save fields, finalise option, save, after-save fields with an optional second save,
 * workflow steps, then the TR5 file. Both report failure through a false result and error_message,
 * and all steps use the shared _database connection.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.NetClient.EventSinks;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.NetClient
{
	public partial class RecordsManagerClient : Library.IRecordsManagerClient, IDisposable
	{
		/// <summary>
		/// Gets field/property value from record
		/// </summary>
		/// <param name="record"></param>
		/// <param name="property_path"></param>
		/// <returns></returns>
		private string GetRecordPropertyValue(Record record, string property_path)
		{
			// default is Number
			if(string.IsNullOrEmpty(property_path))
				property_path = "NUMBER";

			// The first dot-separated segment picks the handler. For example
			// "AuthorLoc[1].EmailAddress" splits into "AuthorLoc[1]" and "EmailAddress".
			var properties_fields = property_path.Split('.');
			string pName = properties_fields.First();
			int? pIndex = null;
			// check for indexed property or field
			if(pName.Contains('[') && pName.Contains(']'))
			{
				// For "AuthorLoc[1]" the '[' sits at 9, so start is 10 and length is 11 - 10 = 1.
				// That gives pIndex 1 and pName "AuthorLoc". A non-numeric index such as "[x]"
				// makes Int32.Parse throw.
				int start = pName.IndexOf('[') + 1;
				int length = pName.IndexOf(']') - start;
				pIndex = Int32.Parse(pName.Substring(start, length));
				pName = pName.Substring(0, start - 1);
			}
			// Only the contact cases below use pIndex. Every other case ignores it.
			Logger.LogInformation($"Getting record property or field: {pName}");
			// The name is matched case-insensitively after the index is stripped, so "number" and
			// "NUMBER" both land on the same case.
			switch (pName.ToUpperInvariant())
			{
				case "LONGNUMBER":
					return record.LongNumber;
				case "NUMBER":
					return record.Number;
				case "RECORDTYPE":
					return record.RecordType.Name;
				case "ISCHECKEDOUT":
					// Boolean flags come back as "Y" or "N", not as True or False.
					return record.IsCheckedOut ? "Y" : "N";
				case "ISELECTRONIC":
					return record.IsElectronic ? "Y" : "N";
				case "ALTCONTAINER":
				case "CONTAINEREX":
					// The first segment is dropped and the rest is resolved against the
					// alternative container, so "AltContainer.Title" reads "Title" from the
					// container. A bare "AltContainer" leaves an empty path, and the recursive
					// call then defaults to NUMBER.
					property_path = string.Join(".", properties_fields.Skip(1));
					return GetRecordPropertyValue(record.AlternativeContainer, property_path);
				case "AUTHORLOC":
					// Contact cases take only the second path segment as the location property,
					// and further segments are ignored. A missing index selects the first contact
					// of that type.
					return GetRecordContactPropertyValue(record, ContactType.Author, pIndex, properties_fields.ElementAtOrDefault(1));
				case "ADDRESSEELOC":
					return GetRecordContactPropertyValue(record, ContactType.Addressee, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CLIENTLOC":
					return GetRecordContactPropertyValue(record, ContactType.Client, pIndex, properties_fields.ElementAtOrDefault(1));
				case "OTHERLOC":
					return GetRecordContactPropertyValue(record, ContactType.Other, pIndex, properties_fields.ElementAtOrDefault(1));
				case "REPRESENTATIVELOC":
					return GetRecordContactPropertyValue(record, ContactType.Representative, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM1LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom1, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM2LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom2, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM3LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom3, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM4LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom4, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM5LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom5, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM6LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom6, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM7LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom7, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM8LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom8, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM9LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom9, pIndex, properties_fields.ElementAtOrDefault(1));
				case "CUSTOM10LOC":
					return GetRecordContactPropertyValue(record, ContactType.Custom10, pIndex, properties_fields.ElementAtOrDefault(1));
				case "URI":
					return record.Uri.ToString();
				case "WORKFLOW":
					property_path = string.Join(".", properties_fields.Skip(1));
					// Only the first workflow value is returned. The result is null when the
					// lookup returns null or nothing.
					return GetRecordWorkflowValues(record, property_path)?.FirstOrDefault();
				default:
					// The full original path is passed on, not just pName, so dotted paths through
					// standard properties and user fields are resolved there.
					return GetObjectPropertyValue(record, property_path);
			}
		}

		/// <summary>
		/// Gets field/property value from a record contact
		/// </summary>
		/// <param name="record"></param>
		/// <param name="contact_type"></param>
		/// <param name="contact_index"></param>
		/// <param name="property_name"></param>
		/// <returns></returns>
		public string GetRecordContactPropertyValue(Record record, ContactType contact_type, int? contact_index, string property_name)
		{
			// create a list of Contacts / Locations based on ContactType
			var locations = new List<Location>();
			// Only contact-type child locations of the requested contact type are kept, in
			// enumeration order, so the index counts within that type. For example, with contacts
			// Author, Addressee, Author, index 1 selects the second Author.
			foreach (RecordLocation rl in record.ChildLocations)
			{
				if (rl.TypeOfRecordLocation == RecordLocationType.Contact && rl.TypeOfContact == contact_type)
					locations.Add(rl.Location);
			}
			// check index boundaries & get contact
			int loc_index = contact_index ?? 0;
			// A null index means 0. An index at or past the number of matching contacts logs and
			// returns an empty string, not null.
			if (loc_index >= locations.Count)
			{
				Logger.LogInformation($"Could not resolve record contact: ContactType={contact_type} ItemIndex={contact_index}");
				return "";
			}
			Location location = locations[loc_index];
			// A null or empty property name falls through to the FORMATTEDID default in
			// GetLocationPropertyValue.
			return GetLocationPropertyValue(location, property_name);
		}

		/// <summary>
		/// Gets field/property value from location
		/// </summary>
		/// <param name="location_uri"></param>
		/// <param name="field_name"></param>
		/// <returns></returns>
		public string GetLocationFieldValue(long location_uri, string field_name)
		{
			// Any exception from loading the location or reading the field is logged and turned
			// into null. A field with no value comes back as "" instead.
			try
			{
				// fetch Trim location object
				var location = new Location(_database, location_uri);
				if (location == null)
				{
					Logger.LogWarning("Location not found: " + location_uri);
					return null;
				}
				// get field value
				return GetLocationPropertyValue(location, field_name);
			}
			catch (Exception ex) 
			{ 
				Logger.LogWarning(ex, ex.ToString());
				return null;
			}
		}


        /// <summary>
        /// Gets field/property value from location
        /// </summary>
        /// <param name="location"></param>
        /// <param name="property_name"></param>
        /// <returns></returns>
        public string GetLocationPropertyValue(Location location, string property_name)
		{
			// default
			if(string.IsNullOrEmpty(property_name))
				property_name = "FORMATTEDID";
			// Names are matched case-insensitively. An empty name gives the FORMATTEDID form built
			// by CommonFunctions, and unknown names go to GetObjectPropertyValue, which can follow
			// a further dotted path.
			Logger.LogInformation($"Getting location property or field: {property_name}");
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
                    return GetObjectPropertyValue(location, property_name);
            }
        }

		/// <summary>
		/// Gets field/property value from object
		/// </summary>
		/// <param name="base_object"></param>
		/// <param name="property_path"></param>
		/// <returns></returns>
		private string GetObjectPropertyValue(TrimObject base_object, string property_path)		
		{
			// check for dot notation
			int dot = property_path.IndexOf('.');
			// The path is split at the first dot only. "Owner.EmailAddress" gives name "Owner" and
			// path "EmailAddress"; with no dot the remaining path is empty, and the nested
			// resolvers treat that as their default.
			string name = dot > -1 ? property_path.Substring(0, dot) : property_path;
			string path = dot > -1 ? property_path.Substring(dot + 1) : "";

			// try standard property first
			object value_raw = null;
			// A standard property defined for the object's TrimType wins. If it exists but holds
			// no value, "" is returned and user fields are not tried.
			var def = GetPropertyDefinition(name, base_object.TrimType);
			if (def != null)
			{
				Logger.LogInformation("Found property: " + name);
				value_raw = base_object.GetProperty(def.Id);
				if (value_raw == null)
				{
					Logger.LogInformation("Property '" + name + "' has no value");
					return "";
				}
			}
			else // fallback to user field
			{
				// The user-field fallback applies only to objects implementing ITrimUserFields.
				// Otherwise value_raw stays null and the default case returns null.
				var trimObject = base_object as ITrimUserFields;
				if (trimObject != null)
				{
					var field_Def = new FieldDefinition(_database, name);
					if (field_Def != null)
					{
						Logger.LogInformation("Found user field: " + name);
						value_raw = trimObject.GetFieldValue(field_Def).ToDotNetObject();
						if (value_raw == null)
						{
							Logger.LogInformation("Field '" + name + "' has no value");
							return "";
						}
					}
					else
					{
						Logger.LogWarning("Property or Field '" + name + "' does not exist");
						return null;
					}
				}
			}
			// format value & resolve remainging path for nested object
			switch (value_raw)
			{
				// Object values resolve the rest of the path on the nested object, so
				// "Container.Title" on a record continues as a record lookup of "Title". An empty
				// rest uses that resolver's default, NUMBER for records or FORMATTEDID for
				// locations.
				case Location location:
					return GetLocationPropertyValue(location, path);
				case Record record:
					return GetRecordPropertyValue(record, path);
				case Workflow workflow:
					return GetWorkflowPropertyValue(workflow, path);
				case TrimCurrency trimCurrency:
					// Invariant culture keeps the decimal separator a dot whatever the machine
					// locale, so 1234.5 is written as "1234.5".
					return ((decimal)trimCurrency).ToString(CultureInfo.InvariantCulture);
				case TrimDecimal trimDecimal:
					return ((decimal)trimDecimal).ToString(CultureInfo.InvariantCulture);
                case TrimDateTime trimDateTime:
					// Dates use a fixed 24-hour pattern, so an afternoon hour of 2 is written as
					// 14.
					return ((DateTime)trimDateTime).ToString("yyyy-MM-dd HH:mm:ss");
                default:
                    // Any other type uses its ToString. A null value returns null.
                    return value_raw?.ToString();
			}
		}


		/// <summary>
		/// Is the client connected to a database?
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// Reports connected only when a database object exists and that object says it is
				// connected.
				return _database != null && _database.IsConnected;
			}
		}

		/// <summary>
		/// Currently connected Resulting Database identifier
		/// </summary>
		public string CurrentDatabaseID
		{
			get
			{
				// With no database an empty string is returned, not null.
				if (_database == null)
					return "";
				return _database.Id;
			}
		}

		/// <summary>
		/// Currently connected UserId
		/// </summary>
		public string CurrentUserID
		{
			get
			{
				var user = LocationInfo.FromLocation(_database.CurrentUser);
				// The user is formatted by CommonFunctions.GetUserString. A null LocationInfo
				// gives an empty string.
				return user == null ? "" : CommonFunctions.GetUserString(user);
			}
		}

		/// <summary>
		/// Login name of impersonated user, if any
		/// </summary>
		public string ImpersonatedLoginName
		{
			get
			{
				return _impersonatedLoginName;
			}
		}

		/// <summary>
		/// UploadRevision
		/// </summary>
		/// <param name="document_path"></param>
		/// <param name="upload_fields"></param>
		/// <param name="record_uri"></param>
		/// <param name="replace_version"></param>
		/// <param name="container_record_type"></param>
		/// <param name="create_missing_containers"></param>
		/// <param name="error_message"></param>
		/// <param name="record_info"></param>
		/// <returns></returns>
		public bool UploadRevision(string document_path, Library.IUploadFieldDictionary upload_fields, long record_uri, bool replace_version, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out RecordInfo record_info)
		{
			// Both outputs are set first so every return leaves them assigned. record_info stays
			// null unless the first save succeeds.
			error_message = "";
			record_info = null;
			try
			{
				// The input document is created up front but is only filled and used when
				// attach_document_to_record is true.
				InputDocument input_doc = new InputDocument();
				// get the target record
				var record = new Record(_database, record_uri);
				if (record == null)
				{
					error_message = "Unable to locate specified record";
					return false;
				}
				// should we update the title
				record.Title = GetRecordTitle(upload_fields, document_path, null, record, true);
				// set dynamic uploader fields
				if (!SetRecordStandardFields(upload_fields, record, ref error_message))
					return false;
				// set record custom fields
				if (!SetRecordCustomFields(upload_fields, record, ref error_message))
					return false;
				// assign to container if specifed
				Logger.LogInformation("Checking Container requirements");
				// A container lookup failure stops the revision. A failed assignment only sets
				// error_message and the revision carries on, so a true result may still come with
				// a message.
				if (!GetOrCreateUploadContainer(upload_fields, container_record_type, create_missing_containers, out var container, out error_message))
					return false;
				else if (!AssignRecordToContainer(upload_fields, container, record, latest_file_part_when_closed, ref error_message))
					    error_message = string.Format("Apply container failed - {0}", error_message);
				if (attach_document_to_record)
				{
					// set document file
					Logger.LogInformation("Setting input document file");
					// Failure of SetAsFile is detected by reading the record's error state after
					// the call.
					input_doc.SetAsFile(document_path);
					if (record.Error.ErrorCode != 0)
					{
						error_message = "Set as file failed - " + record.ErrorMessage;
						return false;
					}
				}
				// This step sets fields that must come after the document is chosen but before the
				// save.
				if(!SetRecordStandardFieldsBeforeSave(upload_fields, record, ref error_message))
					return false;
                // either replace or create a new version
				if (attach_document_to_record)
				{
					// With replace_version, SetRecordDocument is called with make_new_revision
					// false, replacing the current file. Otherwise it adds a revision, which is
					// the first version when the record is not yet electronic.
					if (replace_version)
					{
						Logger.LogInformation("Replacing record version");
						if (!SetRecordDocument(record, input_doc, false))
						{
							error_message = "Replace record failed - " + record.ErrorMessage;
							return false;
						}
					}
					else
					{
						if (record.IsElectronic)
							Logger.LogInformation("Creating new record version");
						else
							Logger.LogInformation("Creating initial record version");
						if (!SetRecordDocument(record, input_doc, true))
						{
							error_message = "Create revision failed - " + record.ErrorMessage;
							return false;
						}
					}
				}
				else
				{
					// Without a file, a non-replacing revision calls CreateNewVersion and
					// continues with the record object that call returns.
					if (!replace_version)
						record = record.CreateNewVersion(string.Empty, string.Empty);
				}
                // Finalise Record option
                switch (GetFinaliseOptionsFromFieldValue(upload_fields["Finalise Record"].Value))
				{
					// Only DontFinalise and Finalise change anything here. Any other option leaves
					// FinalizeOnSave as it was.
					case FinaliseOptions.DontFinalise:
						Logger.LogInformation("Setting FinalizeOnSave = false");
						record.FinalizeOnSave = false;
						break;
					case FinaliseOptions.Finalise:
						if (!MarkRecordAsFinal(record, ref error_message))
						{
							// The message from MarkRecordAsFinal is kept and given a prefix.
							error_message = "Mark as final failed - " + error_message;
							return false;
						}
						break;
				}
                // Save Record
                Logger.LogInformation("Saving record");
				// Save errors are read from record.Error. On success record_info is built from
				// this first save, before the after-save fields run.
				record.Save();
				if (record.Error.ErrorCode == 0)
				{
					Logger.LogDebug("Parsing record info");
					record_info = RecordInfo.FromRecord(record);
				}
				else
				{
					error_message = "Save record failed - " + record.ErrorMessage;
					return false;
				}

                // has the document / file changed?
                bool documentChanged = false;

                // After-save fields can change the record's files. In that case documentChanged is
                // set and a second save follows.
                if (!SetRecordStandardFieldsAfterSave(upload_fields, record, ref documentChanged, ref error_message))
                    return false;

                if (documentChanged)
                {
                    Logger.LogInformation("Items were updated, saving changes");                    
                    record.Save();
                    if (record.Error.ErrorCode != 0)
                    {
                        error_message = "Update record failed - " + record.ErrorMessage;
                        return false;
                    }
                }

				// Attach Trim Object to Workflow
				if(!string.IsNullOrWhiteSpace(upload_fields["Attach To Workflow"].Value))
				{
					// If attaching fails and a new version was made, the current version is
					// deleted to undo it. A replaced version is left in place. A failed delete is
					// only logged, and the result is false with the attach error, while
					// record_info stays set.
					if(!AttachToWorkflow(record, upload_fields["Attach To Workflow"].Value, out error_message))
					{
						if(!replace_version)
						{
							try
							{
								Logger.LogInformation("Attach to workflow failed, attempting to delete current record version " + record.CurrentVersion.Number);
								record.CurrentVersion.Delete();
							}
							catch(Exception ex) 
							{ 
								Logger.LogDebug("Delete failed - " + ex.Message);
								Logger.LogWarning("Unable to delete current record version");
							}
						}
						return false;
					}
				}

				// Run Workflow Template
				if(!string.IsNullOrWhiteSpace(upload_fields["Workflow Template"].Value))
				{
					// Workflow template failure is undone the same way as the attach failure
					// above. error_message holds the message from RunWorkflows.
					if(!RunWorkflows(record, upload_fields["Workflow Template"].Value, out error_message))
					{
						if(!replace_version)
						{
							try
							{
								Logger.LogInformation("Run workflow failed, attempting to delete current record version " + record.CurrentVersion.Number);
								record.CurrentVersion.Delete();
							}
							catch(Exception ex) 
							{ 
								Logger.LogDebug("Delete failed - " + ex.Message);
								Logger.LogWarning("Unable to delete current record version");
							}
						}
						return false;
					}
				}
				// The overall result is the TR5 step's result, which is true when no output path
				// is given.
				return CreateTr5File(upload_fields["TR5 Output Path"].Value, upload_fields["TR5 File Name"].Value, record);
			}
			catch (Exception ex)
			{
				// Any exception returns false with a prefixed message. record_info may already be
				// set if the throw came after the save.
				error_message = "UploadRevision Exception: " + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Helper method to set document
		/// </summary>
		private bool SetRecordDocument(Record record, InputDocument document, bool make_new_revision)
		{
			// Cache the Created Date
			DateTime created = (DateTime)record.DateCreated;

			// make the change
			record.SetDocument(document, make_new_revision, false, "");

			// test for Restore Create Date
            if (created > new DateTime(1899, 12, 30) && (DateTime)record.DateCreated != created)
            {
                // SetDocument can change DateCreated. The cached value is put back only when it is
                // later than the cut-off in the condition and the current user holds
                // RecordAdminRestricted; otherwise a warning is logged.
                if (_database.CurrentUser.HasPermission(UserPermissions.RecordAdminRestricted))
                {
                    Logger.LogInformation($"Restoring DateCreated value '{created}'");
                    record.DateCreated = (TrimDateTime)created;
                }
                else
                    Logger.LogWarning("Unable to maintain record Created Date, the user requires RecordAdminRestricted permission to perform this task");
            }
			// Returns true on every path that does not throw. Callers read record.ErrorMessage for
			// details.
			return true;
		}

		/// <summary>
		/// Check out a record document
		/// </summary>
		/// <param name="record_uri"></param>
		/// <param name="checkout_path"></param>
		/// <param name="error_message"></param>
		/// <returns></returns>
		public bool CheckOutDocument(long record_uri, ref string checkout_path, ref string error_message)
		{
			bool success = false;
			try
			{
				// Each check runs only while success is still true, so error_message holds the
				// first reason found.
				success = true;
				var record = new Record(_database, record_uri);
				if (success && record == null) { error_message = "Unable to locate specified record"; success = false; }
				// Containers are refused, and so are records whose CheckedOutPath is non-empty,
				// since that marks them as already checked out.
				if (success && record.IsContainer) { error_message = "Record must not be a container"; success = false; }
				if (success && !string.IsNullOrEmpty(record.CheckedOutPath)) { error_message = "Record is currently checked out."; success = false; }
				if (success)
				{
					// The document is fetched into %TEMP% with the checkout flag set, and the
					// returned path goes into checkout_path. An empty path counts as failure.
					checkout_path = record.GetDocument(@"%TEMP%", true, "", "");
					if (string.IsNullOrEmpty(checkout_path))
					{
						error_message = "Get document failed - " + record.ErrorMessage;
						success = false;
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions become false with a prefixed message. checkout_path keeps whatever
				// value it already had.
				error_message = "CheckOutDocument Exception: " + ex.Message;
				success = false;
			}
			return success;
		}

		// Standard Upload
		public bool UploadDocument(string document_path, Library.IUploadFieldDictionary upload_fields, string container_record_type, bool create_missing_containers, bool attach_document_to_record, bool latest_file_part_when_closed, out string error_message, out RecordInfo record_info)
		{
			// One success flag gates every step, so the first failure skips all later steps and
			// error_message holds that step's message.
			var success = true;
			record_info = null;
			error_message = "";
			try
			{
				Record record = null;
				Record container = null;

                // find / get / create container
                if (success)
					success = GetOrCreateUploadContainer(upload_fields, container_record_type, create_missing_containers, out container, out error_message);
				// create new empty record
				if (success)
					success = CreateRecord(upload_fields, ref record, ref error_message);
				// set record title, cannot be set on revision / update
				if (success)
					record.Title = GetRecordTitle(upload_fields, document_path, container, record, false);
				// set dynamic uploader fields
				if (success)
					success = SetRecordStandardFields(upload_fields, record, ref error_message);
				// set record custom fields
				if (success)
					success = SetRecordCustomFields(upload_fields, record, ref error_message);
				// set input document file
				if (success && attach_document_to_record)
				{
					// HACK: We wish to save the original title string because TRIM may decide to truncate the 
					// title when the document is attached. This is a temporary fix for [EXN-567].
					string original_title = record.TypedTitle;

					// set document file
					InputDocument input_doc = new InputDocument();
					// The typed title is saved before the file is attached, then restored after
					// SetDocument if it changed.
					input_doc.SetAsFile(document_path);
					// Only a non-ignored, non-empty field named exactly "Mail Message ID"
					// (case-sensitive) sets MessageId. If several match, the last one wins.
					for (int i = 0; i < upload_fields.Count; i++)
					{
						UploadFieldInfo field = upload_fields[i];

						if (!field.isIgnored && !string.IsNullOrEmpty(field.Value))
						{
							if (field.FieldName == "Mail Message ID")
							{
								Logger.LogInformation("Setting input document MessageId = '" + field.Value + "'");
								input_doc.MessageId = field.Value;
							}
						}
					}
					// The record's error state is read before SetDocument runs. Problems from
					// SetDocument itself surface at the save check.
					if (record.Error.ErrorCode == 0)
					{
						record.SetDocument(input_doc, false, false, string.Empty);

						// HACK: Restore record's display name if it was changed due to truncation [EXN-567].
						if (!string.Equals(record.TypedTitle, original_title, StringComparison.CurrentCulture))
						{
							Logger.LogInformation($"Record typed title was changed to '{record.TypedTitle}' when attaching the file, restoring old value '{original_title}'");
							record.TypedTitle = original_title;
						}
					}
					else
					{
						error_message = string.Format("Set document file failed - {0}", record.ErrorMessage);
						success = false;
					}
				}
				// set Record values that cannot be set before SetDocument but can be before Save
				if (success)
					success = SetRecordStandardFieldsBeforeSave(upload_fields, record, ref error_message);
				// Apply container if specified
				if (success && !AssignRecordToContainer(upload_fields, container, record, latest_file_part_when_closed, ref error_message))
				{
					// Unlike UploadRevision, a failed container assignment stops this upload.
					error_message = string.Format("Apply container failed - {0}", error_message);
					success = false;
				}
				// Finalise Record option
				if (success)
				{
					// Finalise handling matches UploadRevision, except that a MarkRecordAsFinal
					// failure keeps its own message with no prefix.
					switch (GetFinaliseOptionsFromFieldValue(upload_fields["Finalise Record"].Value))
					{
						case FinaliseOptions.DontFinalise:
							Logger.LogInformation("Setting FinalizeOnSave = false");
							record.FinalizeOnSave = false;
							break;
						case FinaliseOptions.Finalise:
							success = MarkRecordAsFinal(record, ref error_message);
							break;
					}
				}
				// Save Record
				if (success)
				{
					Logger.LogInformation("Saving record");
					record.Save();
					if (record.Error.ErrorCode != 0)
					{
						error_message = string.Format("Save record failed - {0}", record.ErrorMessage);
						success = false;
					}
				}
				// set Record values that require SaveRecord to be called prior
				if (success)
				{
					bool filesWereChanged = false;
					// After-save fields run only once the record has been saved. A second save
					// happens only when they report changed files.
					success = SetRecordStandardFieldsAfterSave(upload_fields, record, ref filesWereChanged, ref error_message);
					if (success && filesWereChanged)
					{
						Logger.LogInformation("Items were updated, saving changes");
						record.Save();
						if (record.Error.ErrorCode != 0)
						{
							error_message = string.Format("Update record failed - {0}", record.ErrorMessage);
							success = false;
						}
					}
				}
				// output new record info
				if (success)
				{
					Logger.LogInformation($"Record saved - (Record Number = {record.Number})");
					// record_info is set before the workflow steps, so it stays set even if a
					// later step fails and the record is deleted.
					record_info = RecordInfo.FromRecord(record);
				}
				// Attach Trim Object to Workflow
				if (success)
				{
					if(!string.IsNullOrWhiteSpace(upload_fields["Attach To Workflow"].Value))
					{
						// This record was created by this call, so a workflow attach failure
						// deletes the whole record, not just a version. Delete errors are only
						// logged.
						success = AttachToWorkflow(record, upload_fields["Attach To Workflow"].Value, out error_message);
						if(!success)
						{
							try
							{
								Logger.LogInformation("Attach to workflow failed, attempting to delete record " + record.Number);
								record.Delete();
							}
							catch(Exception ex) 
							{ 
								Logger.LogDebug("Delete failed - " + ex.Message);
								Logger.LogWarning("Unable to delete record");
							}
						}
					}
				}
				// Run Workflow Template
				if (success)
				{
					if(!string.IsNullOrWhiteSpace(upload_fields["Workflow Template"].Value))
					{
                        // A failed workflow template run deletes the new record the same way.
                        // error_message holds the message from RunWorkflows.
                        success = RunWorkflows(record, upload_fields["Workflow Template"].Value, out error_message);
						if(!success)
						{
							try
							{
								Logger.LogInformation("Run workflow failed, attempting to delete record " + record.Number);
								record.Delete();
							}
							catch(Exception ex) 
							{ 
								Logger.LogDebug("Delete failed - " + ex.Message);
								Logger.LogWarning("Unable to delete record");
							}
						}
					}
				}
				// The TR5 reference file is written last, only after every earlier step has
				// succeeded.
				if (success)
					success = CreateTr5File(upload_fields["TR5 Output Path"].Value, upload_fields["TR5 File Name"].Value, record);
			}
			catch (Exception ex)
			{
				// The exception is logged in full, and its message is returned without a prefix.
				Logger.LogWarning(ex, ex.ToString());
				error_message = ex.Message;
				success = false;
			}
			return success;
		}

		/// <summary>
		/// Writes a TR5 reference file for the record into the given folder. It returns true when
		/// nothing is requested or when writing succeeds.
		/// </summary>
		private bool CreateTr5File(string tr5_output_path, string tr5_filename, Record record)
		{
            // if no file name or path specified - ignore
            bool success = true;
            Logger.LogDebug(string.Format("TR5 Path: '{0}' TR5 Name: {1}", tr5_output_path, tr5_filename));
            // A blank or whitespace path skips output and returns true. A missing folder is
            // created first.
            if (!string.IsNullOrWhiteSpace(tr5_output_path))
            {
                // create directory if not exists
                if (!Directory.Exists(tr5_output_path))
                    Directory.CreateDirectory(tr5_output_path);
                // no file name - create random one
                tr5_filename = !string.IsNullOrWhiteSpace(tr5_filename) ? tr5_filename : Path.GetRandomFileName();
                // ChangeExtension forces the .tr5 extension. "batch.txt" becomes "batch.tr5", and
                // a random name such as "abcd1234.xyz" becomes "abcd1234.tr5".
                tr5_output_path = Path.Combine(tr5_output_path, Path.ChangeExtension(tr5_filename, "tr5"));
                Logger.LogInformation(string.Format("Outputting TR5 file to '{0}'", tr5_output_path));
                // Success means MakeReference returned a non-empty string.
                success = !string.IsNullOrEmpty(record.MakeReference(tr5_output_path));
            }
			return success;
		}

		/// <summary>
		/// Loads the workflow by its id, adds the record as a reference to the workflow's child
		/// documents, then saves the workflow. Any exception returns false with its message.
		/// </summary>
		private bool AttachToWorkflow(Record record, string workflow_id, out string error_message)
		{
			try
			{
				Logger.LogInformation("Getting workflow with id '" + workflow_id + "'");
				var workflow = new Workflow(_database, workflow_id);
				if(workflow == null)
				{
					error_message = "Unable to attach document to workflow. Workflow " + workflow_id + " does not exist";
					Logger.LogWarning(error_message);
					return false;
				}
				// Add record to workflow childdocuments
				Logger.LogInformation("Attaching record '" + record.Number + "' to workflow references");
				workflow.ChildDocuments.NewReference(record);
				// Save workflow
				Logger.LogInformation("Saving workflow");
				workflow.Save();
				// error_message is cleared on success so the out parameter is assigned on every
				// path.
				error_message = "";
				return true;
			}
			catch(Exception ex)
			{
				Logger.LogWarning(ex, ex.ToString());
				error_message = ex.Message;
				return false;
			}
		}
	}
}
