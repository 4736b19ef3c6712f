/*
 * Wraps a COM records-database SDK so callers can list databases, connect to one (optionally as an
 * impersonated login) and then read or change records in it. Connect must succeed before any
 * record method is used, because those methods all work through the single `_database` field it
 * sets and `Disconnect` clears. The methods that change records share a pattern: fetch the record,
 * refuse it if checked out, stage changes, call `Save`, then read the record's `ErrorCode`, since
 * failures are reported there rather than thrown. Each public method catches exceptions and turns
 * them into a false, `Error` or null result, usually with a message.
 */
using System;
using System.Linq;
using System.IO;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System.Collections.Concurrent;
using Interop.TRIMSDK;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
    {
		/// <summary>
		/// Null until Connect succeeds, and set back to null by a failed Connect or by Disconnect;
		/// record methods use it directly, so calling them unconnected throws inside their try
		/// block and is reported as a failure.
		/// </summary>
		private Interop.TRIMSDK.Database  _database;    // the TRIM Database the client connects to.
        /// <summary>
        /// Set only when Connect spawns an impersonated database, and reset to an empty string by
        /// Disconnect.
        /// </summary>
        private string _impersonatedLoginName;
        private bool _isDisposed = false;

		/// <summary>
		/// Assigned by the constructor and used without null checks in every method, including
		/// inside catch blocks, so it has to stay non-null.
		/// </summary>
		public ILogger Logger { get; set; }

		#region Constructors
		/// <summary>
		/// Constructor for the RecordsManagerClient class. the user must call Connect() to connect to
		/// the Records Manager database.
		/// </summary>
		public RecordsManagerClient(ILogger log)
        {
            // Only stores the logger; no SDK object is created until GetDatabases or Connect runs.
            this.Logger = log;
        }
		#endregion

		#region Public Methods
		/// <summary>
		/// Fills two parallel arrays so that `ids[i]` and `names[i]` describe the same valid
		/// database. Success with no valid databases returns true with both arrays empty.
		/// </summary>
		public bool GetDatabases(out string[] names, out string[] ids, out string error_message)
		{
			bool ret_status = false;
			// Starting from empty arrays means the out parameters are always assigned. Because the
			// loop grows these same arrays, an exception mid-loop leaves whatever had been added
			// so far in them.
			ids = new string[0];
			names = new string[0];
			error_message = "";
			try
			{
				this.Logger.LogDebug("Getting database names");
				Databases databases = new Databases();
				foreach (Database db in databases)
				{
					// Databases that report themselves invalid are skipped entirely, so neither
					// their id nor their name appears in the output.
					if(db.IsValid)
					{
						// Each valid database grows both arrays by one and writes at the new upper
						// bound; with two entries already present, the array becomes length 3 and
						// the new id goes to index 2.
						System.Array.Resize<string>(ref ids, ids.Length + 1);
						ids[ids.GetUpperBound(0)] = db.Id;

						System.Array.Resize<string>(ref names, names.Length + 1);
						names[names.GetUpperBound(0)] = db.Name;
					}
				}
				// Only reached when enumeration finished without throwing.
				ret_status = true;
			}
			catch (Exception e)
			{
				this.Logger.LogWarning(e.Message);
				error_message = e.Message;
				ret_status = false;
			}
			return ret_status;
		}

        public bool Connect(string database_id, string impersonate_login, out string error_message)
		{
			error_message = "";
            try
			{
				// Drops any earlier connection first, so one client holds at most one database at
				// a time and Connect can be called again to switch.
				Disconnect();

				Databases dbs = new Databases();
				// The id match ignores case using the current culture; if several databases
				// matched, the first in enumeration order would be used.
				this._database = dbs.Cast<Database>().FirstOrDefault(i => string.Equals(i.Id, database_id, StringComparison.CurrentCultureIgnoreCase));
				if (this._database == null)
				{
					error_message = "Could not find Database Id " + database_id + ".";
					this.Logger.LogWarning(error_message);
					return false;
				}
				else
					this.Logger.LogInformation("Found Database ID = " + database_id);

				if (!String.IsNullOrEmpty(impersonate_login))
				{
					this.Logger.LogInformation("Impersonating login '" + impersonate_login + "'");
					// The impersonated database replaces the looked-up one before Connect, so the
					// connection and every later record operation run as that login.
					this._database = this._database.SpawnImpersonatedDatabase(impersonate_login);
					this._impersonatedLoginName = impersonate_login;
				}

				this.Logger.LogInformation("Attempting connection to database");
				// Connect's own result is not used; success is decided only by the IsConnected
				// check that follows.
				this._database.Connect();
				System.Threading.Thread.Sleep(100);
				this.Logger.LogDebug("Verifying connection to database");
				if (!this._database.IsConnected)
				{
					error_message = "Could not connect to the database.";
					this.Logger.LogWarning(error_message);
					// Clearing the field here keeps a half-set-up database from being used by
					// later record calls.
					this._database = null;
					return false;
				}
				return true;
            }
            catch (Exception e)
            {
                // Logs the full exception text while the caller gets only the shorter message.
                this.Logger.LogWarning(e, e.ToString());
                error_message = e.Message;
				this._database = null;
				return false;
            }
        }

        /// <summary>
        /// Does nothing when no database is held, and swallows exceptions, which is what lets
        /// Connect call it unconditionally. If the SDK's Disconnect throws, the field is not
        /// cleared here; a following Connect overwrites it anyway.
        /// </summary>
        public void Disconnect()
		{
			try
			{
				if (this._database != null)
				{
					if (this._database.IsConnected)
					{
						this.Logger.LogDebug("Disconnecting Database");
						this._database.Disconnect();
					}
					this._impersonatedLoginName = "";
					this._database = null;
				}
			}
			catch (Exception e)
			{
				this.Logger.LogWarning(e, e.ToString());
			}
		}

		/// <summary>
		/// Returns true if database is connected
		/// </summary>
		/// <param name="database_id">Id of the database to check</param>
		/// <returns>true if the client is connected to the database with this id, otherwise false</returns>
		public bool IsDatabaseConnected(string database_id)
		{
			bool ret_status = false;
			try
			{
				if (this._database != null)
				{
					// Case-insensitive id comparison; asking about a different database id returns
					// false without touching the connection.
					if (String.Compare(database_id, this._database.Id, true) == 0)
					{
						this.Logger.LogDebug("Checking if database is still connected");
						ret_status = this._database.IsConnected;
					}
				}
			}
			catch (Exception e)
			{
				this.Logger.LogWarning(e, e.ToString());
				ret_status = false;
			}
			return ret_status;
		}
		/// <summary>
		/// Replaces the document of an existing electronic record and saves it. A `success` flag
		/// carries through the steps: the first failing check sets `error_message` and every later
		/// step is skipped. The incoming `error_message` value is discarded at the start.
		/// </summary>
		public bool ReplaceRecord(string document_path, int record_uri, ref string error_message, out RecordInfo record_info)
		{
			bool ret_status = false;
			record_info = null;
			error_message = "";
			try
			{
				bool success = true;

				// Uses the connected `_database`; before Connect this throws and ends in the catch
				// block.
				Record record = this._database.GetRecord(record_uri);
				if (record == null)
				{
					error_message = "Record number not found";
					success = false;
				}
				// The `success &&` guard keeps a null record from being dereferenced after the
				// lookup failed.
				if (success && !String.IsNullOrEmpty(record.CheckedOutPath))
				{
					error_message = "This is currently checked out";
					success = false;
				}
				if (success && !record.IsElectronic)
				{
					error_message = "This option is not allowed for paperdocs";
					success = false;
				}

				if (success)
				{
					// The fetched copy is deleted straight away; it is kept only long enough to
					// let `record.ErrorCode` show whether the stored document can be read.
					string tmpPath = record.GetDocument(@"%TEMP%", true, "", "");
					if (File.Exists(tmpPath))
					{
						this.Logger.LogDebug("Deleting temporary file: " + tmpPath);
						File.Delete(tmpPath);
					}

					if (record.ErrorCode != 0)
					{
						error_message = record.ErrorMessage;
						success = false;
					}
				}

				if (success)
				{
					// check if the extension is changing
					string extension = Path.GetExtension(document_path);
					// `Path.GetExtension("report.PDF")` gives ".PDF", trimmed to "PDF", which
					// compares equal to a stored "pdf" because case is ignored. A differing
					// extension is only logged and does not stop the replacement.
					extension = extension.TrimStart('.');
					if (String.Compare(record.Extension, extension, true) != 0)
					{
						string message = "Your new document is changing the file type from " + record.Extension.ToUpper() + " to " + extension.ToUpper();
						this.Logger.LogInformation(message);
					}
				}

				if (success)
				{
					this.Logger.LogInformation("Document.SetAsFile " + document_path);
					InputDocument doc = new InputDocument();
					doc.SetAsFile(document_path);

					this.Logger.LogInformation("Executing Record.SetDocument");
					// ReplaceRecord passes false as the second argument, the same value
					// AttachVersion passes when `replace_existing` is true.
					bool set_document_success = record.SetDocument(doc, false, false, "");
					if (!set_document_success)
					{
						error_message = record.ErrorMessage;
						success = false;
					}
				}

				if (success)
				{
					this.Logger.LogInformation("Executing Record.Save");
					// Save reports failure through `ErrorCode` and `ErrorMessage` rather than a
					// return value, so the check right after it is the only failure signal.
					record.Save();
					if (record.ErrorCode != 0)
					{
						error_message = "Save failed - " + record.ErrorMessage;
						success = false;
					}
				}

				if(success)
				{
					this.Logger.LogInformation("Parsing record info");
					// Record info is built only after a successful save, so `record_info` stays
					// null on every failure path.
					record_info = RecordInfo.FromRecord(record);
				}

				ret_status = success;
			}
			catch (Exception e)
			{
				// Unlike most catch blocks here, this one does not log; the method name prefix in
				// the message is what identifies the source.
				error_message = "ReplaceRecord Exception: " + e.Message;
				ret_status = false;
			}
			return ret_status;
		}

		/// <summary>
		/// Attach a file to an existing record as rendition. You can use notes_text to append record notes or set 
		/// the rendition description to mention whats in the rendition.
		/// </summary>
		public bool AttachRendition(IntPtr parent_handle, string document_path, int record_uri, string notes_text, string rendition_description, ref string error_message, out IRecordInfo record_info)
		{
			// `error_message` is null rather than empty on success, unlike the other record
			// methods.
			record_info = null;
			error_message = null;

			try
			{
				Logger.LogInformation("Getting record by URI {Uri}", record_uri);
				// Failures before the save return at once instead of using a success flag; none of
				// them throw to the caller.
				Record record = this._database.GetRecord(record_uri);
				if (record == null)
				{
					// This is a data related error. We don't throw here. The plugin shouldn't know how this function is used.
					error_message = $"Could not get record with URI = {record_uri}";
					return false;
				}

				if (!string.IsNullOrEmpty(record.CheckedOutPath))
				{
					error_message = "Record is currently checked out";
					return false;
				}

				// The rendition type is derived from `document_path` alone. No IsElectronic check
				// is made here, unlike ReplaceRecord.
				var renditionType = GetRenditionType(document_path);

				Logger.LogInformation(
					"Uploading file '{Path}' as new rendition of type {Type}. Description='{Description}'",
					document_path,
					renditionType,
					rendition_description
					);

				// The new rendition is only staged on the record; nothing is stored until the Save
				// below.
				record.RecRenditions.NewRendition(document_path, renditionType, rendition_description);

				if (!string.IsNullOrEmpty(notes_text))
				{
					Logger.LogInformation("Applying record notes with rendition enabled");
					// Notes are applied before the single Save, so the rendition and the notes are
					// persisted together or not at all.
					ApplyRecordNotes(record, notes_text);
				}

				Logger.LogInformation("Saving record changes");
				record.Save();
				// A non-zero `ErrorCode` after Save means the rendition and notes were not stored.
				if (record.ErrorCode != 0)
				{
					error_message = "Save failed - " + record.ErrorMessage;
					return false;
				}

				Logger.LogInformation("Parsing record info");
				record_info = RecordInfo.FromRecord(record);

				return true;
			}
			catch (Exception e)
			{
				Logger.LogWarning(e, e.ToString());
				error_message = "AttachRendition Exception: " + e.Message;
				return false;
			}
		}

		/// <summary>
		/// Add a new version to a record identified by the uri, replacing an existing version if
		/// replace_existing is set to true.
		/// </summary>
		public bool AttachVersion(IntPtr parent_handle, string document_path, int record_uri, string notes_text, bool replace_existing, ref string error_message, out IRecordInfo record_info)
		{
			// Adds or replaces a version. Unlike ReplaceRecord, non-electronic records are
			// accepted; the temporary fetch and the extension check run only for electronic ones.
			bool ret_status = false;
			record_info = null;
			error_message = "";
			try
			{
				bool success = true;

				this.Logger.LogInformation("Getting record by URI = " + record_uri.ToString());

				Record record = this._database.GetRecord(record_uri);
				if (record == null)
				{
					error_message = "Could not get record with URI = " + record_uri.ToString();
					success = false;
				}

				if (success && !string.IsNullOrEmpty(record.CheckedOutPath))
				{
					error_message = "This is currently checked out";
					success = false;
				}

				// For a record without an electronic document, this whole block is skipped and the
				// new file becomes its document.
				if (success && record.IsElectronic)
				{
					// As in ReplaceRecord, the downloaded copy is discarded and only `ErrorCode`
					// is used to decide whether to go on.
					string temp_path = record.GetDocument("%TEMP%", true, "", "");
					if (File.Exists(temp_path))
					{
						this.Logger.LogDebug("Deleting temporary file: " + temp_path);
						File.Delete(temp_path);
					}

					if (record.ErrorCode != 0)
					{
						error_message = "Get document failed - " + record.ErrorMessage;
						success = false;
					}

					if (success)
					{
						// check if the extension is changing
						string extension = Path.GetExtension(document_path);
						extension = extension.TrimStart('.');
						if (String.Compare(record.Extension, extension, true) != 0)
						{
							string message = "Your new document is changing the file type from " + record.Extension.ToUpper() + " to " + extension.ToUpper();
							this.Logger.LogInformation(message);
						}
					}
				}

				if (success)
				{
					if (!String.IsNullOrEmpty(notes_text))
					{
						this.Logger.LogInformation("Applying record notes");
						// Notes are staged before SetDocument, so a later SetDocument or Save
						// failure also leaves the notes unsaved.
						ApplyRecordNotes(record, notes_text);
					}

					this.Logger.LogInformation("Document.SetAsFile " + document_path);
					InputDocument doc = new InputDocument();
					doc.SetAsFile(document_path);

					this.Logger.LogInformation("Executing Record.SetDocument");
					// `replace_existing` is inverted into the second argument: true passes false,
					// matching ReplaceRecord, and false passes true.
					bool set_document_success = record.SetDocument(doc, !replace_existing, false, "");
					if (!set_document_success)
					{
						error_message = record.ErrorMessage;
						success = false;
					}
				}

				if (success)
				{
					this.Logger.LogInformation("Executing Record.Save");
					record.Save();
					if (record.ErrorCode != 0)
					{
						error_message = "Save failed - " + record.ErrorMessage;
						success = false;
					}
				}

				if (success)
				{
					this.Logger.LogInformation("Parsing record info");
					// Filled only after a successful save; on any failure `record_info` stays
					// null.
					record_info = RecordInfo.FromRecord(record);
				}
				ret_status = success;
			}
			catch (Exception e)
			{
				error_message = "AttachVersion Exception: " + e.Message;
				ret_status = false;
			}
			return ret_status;
		}

		/// <summary>
		/// Builds a new record step by step: type, title, container, creation date, custom field,
		/// parent inheritance, notes, document, relationship, finalising, optional properties
		/// dialog, then the final save. `ret_status` stays Success unless a step sets Error; Cancel
		/// is set only when the properties dialog returns false. Each failing step sets the message
		/// and stops the later guarded steps.
		/// </summary>
		public TrimActionResult CreateRecord(IntPtr parent_handle, string document_path, CreateRecordOptions options, bool show_ui, ref string error_message, out IRecordInfo record_info)
		{
			TrimActionResult ret_status = TrimActionResult.Success;
			error_message = null;
			record_info = null;

			try
			{
				bool success = true;
				RecordType recordTypeObj = null;
				Record rec = null;
				Record parentRecord = null;

				this.Logger.LogInformation($"Getting record type - {options.RecordType}");
				// The type is looked up among those allowed for creation; an unknown or
				// non-creatable name ends in Error.
				recordTypeObj = GetRecordType(options.RecordType, rfRecordTypeFilter.rfAllForCreate);
				if (recordTypeObj == null)
				{
					error_message = string.Format("An invalid record type '{0}' was specified.", options.RecordType);
					ret_status = TrimActionResult.Error;
					success = false;
				}

				if (success)
				{
					this.Logger.LogInformation("Creating record object");
					rec = this._database.NewRecord(recordTypeObj);
					if (rec == null)
					{
						error_message = "Unable to create new record object.";
						ret_status = TrimActionResult.Error;
						success = false;
					}
				}

				if (success)
				{
					// default title to the filename if that option is selected.
					if (options.DefaultTitleToFileName && !String.IsNullOrEmpty(document_path))
					{
						this.Logger.LogInformation("Setting record title to filename (no ext)");
						rec.Title = Path.GetFileNameWithoutExtension(document_path);
					}
					else
					{
						this.Logger.LogInformation("Setting record title to default value");
						rec.Title = options.DefaultTitle;
					}
				}

				if (success && !String.IsNullOrWhiteSpace(options.DefaultContainer))
				{
					this.Logger.LogInformation($"Getting container - {options.DefaultContainer}");
					// The container is looked up by its record number string; a number that finds
					// nothing is an error, not a skip.
					Record container = this._database.GetRecord(options.DefaultContainer);
					if (container != null)
					{
						rec.SetContainer(container, true);
						this.Logger.LogInformation("Record Container set to = " + container.Number);
					}
					else
					{
						error_message = "Failed to set the default container";
						ret_status = TrimActionResult.Error;
						success = false;
					}
				}

				if (success)
				{
					// Date Created
					// date created doesn't work like the default container. The date value is stored in a different
					// format so set the today's date.
					DateTime newDateCreated = DateTime.Today;
					// Today at midnight plus the current hour and minute drops the seconds: at
					// 14:37:52, `DateCreated` becomes today at 14:37:00.
					newDateCreated = newDateCreated.AddHours(DateTime.Now.Hour);
					newDateCreated = newDateCreated.AddMinutes(DateTime.Now.Minute);
					rec.DateCreated = newDateCreated;

					// The custom field is set only when both a field name and a value are given; a
					// name with no matching definition is an error.
					if(!String.IsNullOrWhiteSpace(options.InField) && !String.IsNullOrWhiteSpace(options.UseValue))
					{
						FieldDefinition customField = this._database.GetFieldDefinition(options.InField);
						if(customField != null)
						{
							this.Logger.LogInformation("Settings custom field value");
							rec.SetUserField(customField, options.UseValue);
						}
						else
						{
							error_message = "Failed to find the field called " + options.InField;
							ret_status = TrimActionResult.Error;
							success = false;
						}
					}
				}

				// A ParentRecordUri of zero or less means no parent. If the lookup finds nothing,
				// `parentRecord` stays null and the inheritance and relationship steps are skipped
				// without an error.
				if (success && options.ParentRecordUri > 0)
				{
					this.Logger.LogInformation("Getting parent record, uri=" + options.ParentRecordUri.ToString());
					parentRecord = this._database.GetRecord(options.ParentRecordUri);
				}

				/*
				*	Inherit SDF values from an existing record. 
				*	Separate field names with ||. 
				*	e.g. Container||Author||Retention Schedule||Title
				*/
				if (success && !String.IsNullOrWhiteSpace(options.InheritSDFValues) && parentRecord != null)
				{
					this.Logger.LogInformation("Applying Inherited SDF values");
					// "Container||Author" gives two names. Empty entries from "||||" are dropped,
					// and upper-casing makes the names case-insensitive. Surrounding spaces are
					// not trimmed, so " Author" falls to the default case.
					string[] tmpFields = options.InheritSDFValues.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string tmpField in tmpFields)
					{
						string tmpFieldUpper = tmpField.ToUpper();

						switch (tmpFieldUpper)
						{
							case "AUTHOR":
								// Author, container and retention schedule are copied only when
								// the parent has a value; TITLE is copied unconditionally.
								if(parentRecord.AuthorLoc != null)
								{
									this.Logger.LogInformation("Inheriting SDF value " + parentRecord.AuthorLoc.FullFormattedName + " for field " + tmpFieldUpper + " from existing record " + parentRecord.Number);
									rec.AuthorLoc = parentRecord.AuthorLoc;
								}								
								break;

							case "CONTAINER":
								if(parentRecord.Container != null)
								{
									this.Logger.LogInformation("Inheriting SDF value " + parentRecord.Container.Number + " for field " + tmpFieldUpper + " from existing record " + parentRecord.Number);
									rec.Container = parentRecord.Container;
								}
								break;

							case "RETENTION SCHEDULE":
								if(parentRecord.RetSchedule != null)
								{
									this.Logger.LogInformation("Inheriting SDF value " + parentRecord.RetSchedule.Name + " for field " + tmpFieldUpper + " from existing record " + parentRecord.Number);
									rec.RetSchedule = parentRecord.RetSchedule;
								}
								break;

							case "TITLE":
								this.Logger.LogInformation("Inheriting SDF value " + parentRecord.Title + " for field " + tmpFieldUpper + " from existing record " + parentRecord.Number);
								rec.Title = parentRecord.Title;
								break;

							// An unknown name sets the error but the loop keeps going, and the
							// Save below is skipped. The error also stops the steps after this
							// block.
							default:
								error_message = "Currently unsupported SDF field " + tmpFieldUpper;
								ret_status = TrimActionResult.Error;
								success = false;
								break;
						}
					}

					this.Logger.LogInformation("Saving inherited SDF values");
					// This intermediate save runs only if every listed SDF name was recognised.
					if (success)
						rec.Save();
				}

				if(success && !String.IsNullOrWhiteSpace(options.InheritUDFValues) && parentRecord != null)
				{
					this.Logger.LogInformation("Applying Inherited UDF values");
					string[] tmpFields = options.InheritUDFValues.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
					foreach(string tmpField in tmpFields)
					{
						string tmpFieldUpper = tmpField.ToUpper();
						// Field definitions are looked up by the upper-cased name, and each value
						// is copied as the parent's default string display.
						FieldDefinition customFieldDef = this._database.GetFieldDefinition(tmpFieldUpper);
						if(customFieldDef != null)
						{
							this.Logger.LogInformation($"Inheriting UDF value {parentRecord.GetUserField(customFieldDef, sdStringDisplayType.sdDefault)} for field {tmpFieldUpper} from existing record {parentRecord.Number}");
							rec.SetUserField(customFieldDef, parentRecord.GetUserField(customFieldDef, sdStringDisplayType.sdDefault));
						}
						else
						{
							// A missing field sets Error, but the loop continues with the
							// remaining names and the Save below still runs.
							error_message = "Inherit UDF value failed, unable to find the field called " + tmpFieldUpper;
							ret_status = TrimActionResult.Error;
							success = false;
						}
					}

					this.Logger.LogInformation("Saving inherited UDF values");
					rec.Save();
				}

				if (success)
				{
					if(!String.IsNullOrEmpty(options.NotesText))
					{
						this.Logger.LogInformation("Applying record notes");
						ApplyRecordNotes(rec, options.NotesText);
					}

					// The document is attached only when the path is given and the file exists; a
					// missing file is skipped without an error, leaving a record with no document.
					if (!String.IsNullOrEmpty(document_path) && File.Exists(document_path))
					{
						this.Logger.LogInformation("Setting document file");
						InputDocument inputDoc = new InputDocument();
						inputDoc.SetAsFile(document_path);
						bool setResult = rec.SetDocument(inputDoc, false, false, "");
						if (!setResult)
						{
							error_message = "Set document failed - " + rec.ErrorMessage;
							ret_status = TrimActionResult.Error;
							success = false;
						}
					}
				}

				if(success && parentRecord != null)
				{
					// Only RedactionOf and RelatedTo attach a relationship; any other value
					// attaches nothing, but the `ErrorCode` check below still runs.
					switch(options.ParentRelationship)
					{
						case RelationshipType.RedactionOf:
							this.Logger.LogInformation("Applying Relationship between this redacted record and the original record");
							rec.AttachRelationship(parentRecord, rrRecordRelationship.rrRedactionOf);
							break;

						case RelationshipType.RelatedTo:
							this.Logger.LogInformation("Applying Relationship between this record and the original record");
							rec.AttachRelationship(parentRecord, rrRecordRelationship.rrIsRelatedTo);
							break;
					}

					if (rec.ErrorCode != 0)
					{
						error_message = "Attach Relationship failed - " + rec.ErrorMessage;
						ret_status = TrimActionResult.Error;
						success = false;
					}
				}

				if(success && options.MakeRecord)
				{
					this.Logger.LogInformation("Finalising Record, retaining any prior versions");
					// Runs only when `MakeRecord` is set, after the document and relationship are
					// in place.
					rec.SetAsFinal(false);

					if(rec.ErrorCode != 0)
					{
						error_message = "Finalising Record failed - " + rec.ErrorMessage;
						ret_status = TrimActionResult.Error;
						success = false;
					}
				}

				// When the dialog is dismissed, the result becomes Cancel with no error message
				// and the final save is skipped.
				if (success & show_ui)
				{
					this.Logger.LogInformation("Showing record properties UI");
					bool uiResult = rec.PropertiesUI(parent_handle.ToInt32());
					if (uiResult == false)
					{
						ret_status = TrimActionResult.Cancel;
						success = false;
					}
				}

				if (success)
				{
					this.Logger.LogInformation("Saving record");
					// This is the save that persists everything staged since the last one,
					// including notes, document, relationship and dialog edits.
					rec.Save();
					if (rec.ErrorCode != 0)
					{
						error_message = "Save failed - " + rec.ErrorMessage;
						ret_status = TrimActionResult.Error;
						success = false;
					}
				}

				if(success)
				{
					this.Logger.LogInformation("Parsing record info");
					record_info = RecordInfo.FromRecord(rec);
				}
			}
			catch (Exception e)
			{
				// An exception at any step gives Error with `record_info` left null.
				error_message = "CreateRecord Exception: " + e.Message;
				ret_status = TrimActionResult.Error;
			}
			return ret_status;
		}

		/// <summary>
		/// Returns null when anything throws, including use before Connect; the exception is only
		/// logged.
		/// </summary>
		public IRecordInfo GetRecordInfoByUri(int record_uri)
		{
			RecordInfo ret_info = null;
			try
			{
				Record record = this._database.GetRecord(record_uri);
				ret_info = RecordInfo.FromRecord(record);
			}
			catch (Exception e)
			{
				this.Logger.LogWarning(e, e.ToString());
			}
			return ret_info;
		}
		/// <summary>
		/// Looks the record up by its number string rather than its numeric URI; otherwise it
		/// behaves like GetRecordInfoByUri.
		/// </summary>
		public IRecordInfo GetRecordInfoByNumber(string record_number)
		{
			RecordInfo ret_info = null;
			try
			{
				Record record = this._database.GetRecord(record_number);
				ret_info = RecordInfo.FromRecord(record);
			}
			catch (Exception e)
			{
				this.Logger.LogWarning(e, e.ToString());
			}
			return ret_info;
		}

		/// <summary>
		/// Null is returned both for a record that is not found and for any exception; only the log
		/// tells the two apart.
		/// </summary>
		public string GetRecordFieldValue(string record_number, string field_name)
		{
			try
			{
				Record record = this._database.GetRecord(record_number);
				if (record == null)
				{
					this.Logger.LogWarning("Record not found: " + record_number);
					return null;
				}

				// The value is read from the record's property named `field_name`, so the caller
				// works only with record numbers and property names.
				string fieldValue = GetRecordPropertyValue(record, field_name);
				return fieldValue;
			}
			catch (Exception e)
			{
				this.Logger.LogWarning(e, e.ToString());
				return null;
			}
		}
        #endregion
    }
}
