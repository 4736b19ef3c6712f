/*
 * Turns delimited text values into records-manager operations on a record: it starts workflows
 * from templates, links records, and resolves or creates locations that are then attached to the
 * record. ApplyLocation splits a multi-location value with SplitLocationsString and resolves each
 * entry in one of three ways: a barcode, a "||" name/value string, or ExtractLocation. The
 * name/value path goes through FindLocationByField, which searches by IDNUMBER or by name and
 * falls back to CreateNewLocation. Most private helpers report failure as a false result plus an
 * error message, and they catch and log exceptions rather than let them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.TrimNet.Library;
using TRIM.SDK;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TrimNet.NetClient
{
	public partial class RecordsManagerClient : PriraTor.Connectors.TrimNet.Library.IRecordsManagerClient, IDisposable
	{
		/// <summary>
		/// Runs every workflow in a "|||"-separated list and stops at the first one that fails.
		/// Workflows already created earlier in the list are left in place. Any exception is logged
		/// and its message is returned through error_message.
		/// </summary>
		private bool RunWorkflows(Record record, string workflow_templates, out string error_message)
		{
			try
			{
				// The separator may have one space on either side. A null value becomes one empty
				// entry. For example, "T1 || Subj || 12 ||| T2" gives "T1 || Subj || 12" and "T2".
				string[] workflows = System.Text.RegularExpressions.Regex.Split(workflow_templates ?? "", @" ?\|\|\| ?");
				error_message = "";

				foreach (string workflow in workflows)
				{
					Logger.LogDebug("Workflow template field value = " + workflow);
                    // Each entry is template, subject, then next assignee. ElementAtOrDefault
                    // yields null for missing parts, so "T2" alone gives a null subject and a null
                    // assignee.
                    string[] fields = System.Text.RegularExpressions.Regex.Split(workflow, @" ?\|\| ?");
					string template_name = fields.ElementAtOrDefault<string>(0);
					string workflow_subject = fields.ElementAtOrDefault<string>(1);
					string next_assignee = fields.ElementAtOrDefault<string>(2);

					// A template that fails validation ends the whole run, and
					// ValidateWorkflowTemplate fills error_message.
					if (ValidateWorkflowTemplate(template_name, ref error_message))
					{
                        Logger.LogInformation("Verified workflow template okay");
                    }
					else
					{
						return false;
					}

					Location assignee_location = null;
					if (!string.IsNullOrEmpty(next_assignee))
                    {
						int next_assignee_uri;
						// A non-numeric assignee throws rather than returning, so the catch below
						// reports it with the exception's message.
						if (!int.TryParse(next_assignee, out next_assignee_uri))
                        {
                            throw new Exception("Workflow's next assignee Uri is not an integer: " + next_assignee);
                        }

                        Logger.LogInformation("Looking up location Uri: " + next_assignee_uri);
                        // The assignee is looked up by URI only. When no assignee is given, a null
                        // location is passed on to CreateWorkflowFromTemplate.
                        assignee_location = new Location(_database, next_assignee_uri);
						if (assignee_location == null)
						{
							error_message = $"Workflow's next assignee could not be found using Uri: {next_assignee_uri}";
							Logger.LogWarning(error_message);
							return false;
						}
					}

					if (CreateWorkflowFromTemplate(template_name, workflow_subject, assignee_location, record, ref error_message))
					{
						Logger.LogInformation("Created workflow from template");
					}
					else
					{
						return false;
					}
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
		/// Describes each user-defined field of a record type, giving its name, length, mapped
		/// field type and lookup set name. A missing name or an unknown record type throws instead
		/// of returning an empty list.
		/// </summary>
		public IEnumerable<FieldDefinitionInfo> GetRecordTypeUserFields(string record_type_name)
		{
			if (string.IsNullOrEmpty(record_type_name))
			{
				throw new ArgumentNullException("Record type name is required");
			}

			// Both filters are combined, so a container record type is found as well as an
			// ordinary record type.
			RecordType record_type = GetRecordType(record_type_name, RecordTypeFilter.FilterRecords | RecordTypeFilter.FilterContainers);
			if (record_type == null)
			{
				throw new Exception("Unable to find record type '" + record_type_name + "'");
			}
			int field_count = record_type.UserFields.Count;

			List<FieldDefinitionInfo> user_field_info = new	List<FieldDefinitionInfo>();
			foreach (FieldDefinition user_field in record_type.UserFields)
			{
				UserFieldTypes userFieldType;
				FieldDefinitionInfo field_def;
				// Maps each SDK field format to the UserFieldTypes member of the same name.
				switch (user_field.Format)
				{
					case UserFieldFormats.String:
						userFieldType = UserFieldTypes.String;
						break;

					case UserFieldFormats.Number:
						userFieldType = UserFieldTypes.Number;
						break;

					case UserFieldFormats.Boolean:
						userFieldType = UserFieldTypes.Boolean;
						break;

					case UserFieldFormats.Date:
						userFieldType = UserFieldTypes.Date;
						break;

					case UserFieldFormats.DateTime:
						userFieldType = UserFieldTypes.DateTime;
						break;

					case UserFieldFormats.Decimal:
						userFieldType = UserFieldTypes.Decimal;
						break;

					case UserFieldFormats.Text:
						userFieldType = UserFieldTypes.Text;
						break;

					case UserFieldFormats.Currency:
						userFieldType = UserFieldTypes.Currency;
						break;

					case UserFieldFormats.Object:
						userFieldType = UserFieldTypes.Object;
						break;

					// An unrecognised format is not an error; the field is still returned, typed
					// as String.
					default:
						Logger.LogWarning("Unknown field type = " + user_field.Format.ToString() + ", defaulting to String");
						userFieldType = UserFieldTypes.String;
						break;
				}

				field_def = new FieldDefinitionInfo();
				field_def.Name = user_field.Name;
				field_def.Length = user_field.Length;
				field_def.FieldType = userFieldType;

				// LookupSet stays unset on the result when the field has no lookup set.
				if (user_field.LookupSet != null)
				{
					field_def.LookupSet = user_field.LookupSet.Name;
				}

				user_field_info.Add(field_def);
			}

			return user_field_info;
		}

		/// <summary>
		/// Links two records, both found by number, as Related. A failed lookup or attach gives
		/// false instead of an exception.
		/// </summary>
		public bool AddRelationship(string record_number, string related_record_number)
		{
			try
			{
				Record record = GetRecord(record_number);
				Record related_record = GetRecord(related_record_number);

				// AttachRelationship reports failure through record.Error, not by throwing, so the
				// code checks the error code before saving.
				record.AttachRelationship(related_record, RecordRelationshipType.Related);
				if (record.Error.ErrorCode != 0)
				{
					Logger.LogWarning("Failed to attach relationship type, " + record.ErrorMessage);
					return false;
				}

				// Saving happens only after a successful attach, so a failed link leaves the
				// record unsaved by this method.
				record.Save();
				return true;
			}
			catch(Exception e)
			{
				Logger.LogWarning(e, e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Attaches each "|||"-separated link in field_value to the record with the given
		/// relationship type. The record is not saved here. error_message describes the first
		/// failure, and a null field_value ends up in the catch.
		/// </summary>
		private bool ApplyRecordLink(string field_name, string field_value, Record record, RecordRelationshipType relationship_type, ref string error_message)
		{
			bool success = true;
			error_message = "";

			try
			{
				// RemoveEmptyEntries drops the empty pieces left by leading, trailing or doubled
				// separators.
				string[] links = field_value.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);
				// Because success is part of the loop condition, processing stops after the first
				// link that fails.
				for (int i = 0; (i < links.Length) & success; i++)
				{
					string record_link = links[i];
					string recordlink_number = "";
					int recordlink_uri = 0;

					// The field name decides how each link is read. Identifier fields are parsed
					// for a number or URI, barcode fields must validate against the "R" prefix and
					// the current database, and any other field name fails.
					switch (field_name)
					{
						case "Record Is Attached To":
						case "Record Is Redaction Of":
						case "Record Is Related To":
							CommonFunctions.ExtractRecordIdentifierFromValue(record_link, out recordlink_number, out recordlink_uri);
							break;

						case "Record Barcode Is Redaction Of":
						case "Record Barcode Is Related To":
							string validation_msg_rec = "";

							// A barcode that fails validation stops the loop and reports the raw
							// link value.
							if (BarcodeUtil.Validate(record_link, "R", CurrentDatabaseID, ref validation_msg_rec))
							{
								Logger.LogInformation($"Extracting record uri from barcode field = {field_name}, value = {record_link}");
								recordlink_uri = BarcodeUtil.ExtractUri(record_link);
							}
							else
							{
								Logger.LogWarning("Record barcode validation failed - " + validation_msg_rec);
								error_message = string.Format("Unresolved {0} record link {1}", field_name, record_link);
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
						Record record_link_rec = null;
						// A positive URI is preferred. Otherwise the record is looked up by the
						// number taken from the value, for example when the value held only a
						// record number.
						if (recordlink_uri > 0)
						{
							Logger.LogInformation("Finding link record using URI " + recordlink_uri);
							record_link_rec = new Record(_database, recordlink_uri);
						}
						else
						{
							Logger.LogInformation("Finding link record using Number " + recordlink_number);
							record_link_rec = new Record(_database, recordlink_number);
						}

						if (record_link_rec != null)
						{
							Logger.LogInformation("Attaching relationship to record");
							// As with AddRelationship, the attach result is read from
							// record.Error.
							record.AttachRelationship(record_link_rec, relationship_type);
							if (record.Error.ErrorCode != 0)
							{
								error_message = "Failed to attach relationship type, " + record.ErrorMessage;
								success = false;
							}
						}
						else
						{
							error_message = string.Format("A valid link record was not provided for {0}", field_name);
							success = false;
						}
					}
				}
			}
			catch(Exception e)
			{
				// The exception message becomes error_message, so callers see why the link failed.
				Logger.LogWarning(e, e.ToString());
				error_message = e.Message;
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Assumes search string contains any of the following:
		///		IDNUMBER		
		///		SURNAME
		///	Other search fields will be ignored
		/// </summary>
		/// <param name="location_search"></param>
		/// <returns></returns>
		private bool FindLocationByField(string location_search, out Location location)
		{
			// Finds or creates a location from a "||" string of alternating names and values. An
			// IDNUMBER entry takes priority; otherwise SURNAME and an exact TYPE entry are
			// required, plus GIVENNAMES unless the type is COMPANY. Keys other than TYPE match
			// when a field merely contains them, ignoring case. A key with no following value
			// throws, and the catch turns that into false.
			var _indexIdnumber = -1;
			var _idNumber = "";
			var _indexSurname = -1;
			var _locationSurname = "";
			var _indexGivenNames = -1;
			var _locationGiven = "";
			var _indexType = -1;
			var _locationType = "";
			var _indexForceNew = -1;
			var _forceNew = "";

			var _validSearchParams = true;
			var _success = false;
			var _isIndividual = false;

			location = null;

			try
			{
				// For example, "TYPE||PERSON||SURNAME||Smith||GIVENNAMES||Jan" gives six entries,
				// and each value sits just after its key.
				var _fields = location_search.Split(new string[] { "||" }, StringSplitOptions.None);

				TrimMainObjectSearch _search = new TrimMainObjectSearch(_database, BaseObjectTypes.Location);

				// LOOK FOR IDNUMBER
				_indexIdnumber = Array.FindIndex(_fields, t => t.IndexOf("IDNUMBER", StringComparison.InvariantCultureIgnoreCase) >= 0);
				// When IDNUMBER is present, only the ID number is searched and the name fields are
				// ignored.
				if (_indexIdnumber > -1)
				{
					// The value is the entry right after the key. In "IDNUMBER||123" that is
					// "123".
					_idNumber = _fields[_indexIdnumber + 1];
					TrimSearchClause _clause = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.IdNumber);
					_clause.SetCriteriaFromString(_idNumber);
					_search.AddSearchClause(_clause);

					Logger.LogInformation($"Searching for location returned {_search.Count} results");

					// With several matches, the first one returned by the search is used.
					if (_search.Count > 0)
					{
						location = _search.OfType<Location>().First();
						Logger.LogInformation($"Selected first item. FormattedName={location.FormattedName} Uri={location.Uri}");

						_success = true;
					}
					else
					{
						// No match on ID number creates a location from the whole search string,
						// not just the ID.
						if (CreateNewLocation(location_search, out location))
						{
							Logger.LogInformation($"Saved new location. FormattedName={location.FormattedName} Uri={location.Uri}");
							_success = true;
						}
					}
				}
				else
				{
					// LOOK FOR SURNAME
					_indexSurname = Array.FindIndex(_fields, t => t.IndexOf("SURNAME", StringComparison.InvariantCultureIgnoreCase) >= 0);
					// Each check below runs only while the earlier ones passed, so the first
					// missing key decides the outcome.
					_validSearchParams = (_indexSurname > -1);
					Logger.LogDebug(string.Format("{0} Check passed: {1}", "SURNAME", _validSearchParams));

					// MAKE SURE TYPE FIELD IS AVAILABLE FOR VERFICATION
					if (_validSearchParams)
					{
						// Unlike the other keys, TYPE must match exactly and in upper case,
						// because Array.IndexOf compares whole strings.
						_indexType = Array.IndexOf(_fields, "TYPE");
						_validSearchParams = (_indexType > -1);
						Logger.LogDebug(string.Format("{0} Check passed: {1}", "TYPE", _validSearchParams));
					}

					// TYPE IS GOOD TO GO - MAKE SURE WE HAVE A GIVEN NAME
					if (_validSearchParams)
					{
						_indexGivenNames = Array.FindIndex(_fields, t => t.IndexOf("GIVENNAMES", StringComparison.InvariantCultureIgnoreCase) >= 0);
						// A COMPANY type does not need GIVENNAMES. The comparison upper-cases the
						// value, so "Company" also passes.
						_validSearchParams = (_indexGivenNames > -1) || _fields[_indexType + 1].ToUpper() == "COMPANY";
						Logger.LogDebug(string.Format("{0} Check passed: {1}", "GIVENNAMES", _validSearchParams));
					}

					// FORCE NEW LOCATION
					if (_validSearchParams) //Get Force new field value
					{
						// FORCENEW is optional, so this step never makes the search parameters
						// invalid.
						_indexForceNew = Array.FindIndex(_fields, t => t.IndexOf("FORCENEW", StringComparison.InvariantCultureIgnoreCase) >= 0);
						_validSearchParams = true;
						Logger.LogDebug(string.Format("{0} Check passed: {1}", "FORCENEW", _validSearchParams));
					}

					// WE NOW HAVE ALL REQUIRED VALUES TO SEARCH FOR MATCHING INDIVIDUAL
					if (_validSearchParams)
					{
						// HAVE ALL PARAMETERS AVAILABLE - COLLECT ALL FIELD VALUES
						_locationSurname = _fields[_indexSurname + 1];
						_locationGiven = _fields[_indexGivenNames + 1];
						_locationType = _fields[_indexType + 1];
						// An absent FORCENEW gives an empty value, which does not start with "T",
						// so the search still runs.
						_forceNew = _indexForceNew > -1 ? _fields[_indexForceNew + 1] : "";
					}
					else
					{
						Logger.LogWarning("Invalid query string specified.");
					}

					// CONTINUE IF WE HAVE ALL OF THE REQUIRED PARAMETERS
					if (_validSearchParams)
					{
						_success = false;

						// Any type other than PERSON, such as COMPANY, takes the organisation
						// search below.
						_isIndividual = (_locationType.ToUpper() == "PERSON");

						// ONLY SEARCH WHEN USER HAS NOT FORCED A NEW LOCATION
						if (!_forceNew.StartsWith("T", StringComparison.InvariantCultureIgnoreCase))
						{
							// Reached only when FORCENEW is absent or its value does not start
							// with T (for example "False" or "N"); a value like "True" skips
							// searching and always creates a new location.
							bool _locationFound = false;

							if (_isIndividual)
							{
								Logger.LogInformation($"Searching for Surname: {_locationSurname}, Given Names: {_locationGiven}");

								// The surname and given-names clauses are both added to one
								// search, so a match must satisfy both.
								TrimSearchClause _surname = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.Surname); //381
								_surname.SetCriteriaFromString(_locationSurname);
								_search.AddSearchClause(_surname);

								// IDENTIFY MATCHING LOCATION BASED ON SURNAME GIVENNAME
								TrimSearchClause _given = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.GivenNames); //382
								_given.SetCriteriaFromString(_locationGiven);
								_search.AddSearchClause(_given);

								Logger.LogInformation("Matching Locations found: {Count}", _search.Count);

								_locationFound = _search.Count > 0;
							}
							else
							{
                                Logger.LogInformation("Searching for Organisation Name: {OrganisationName}", _locationSurname);

                                // For organisations the SURNAME value is searched as the company
                                // name. This lines up with CreateNewLocation, which stores
                                // COMPANYNAME in Surname.
                                TrimSearchClause _organisation = new TrimSearchClause(_database, BaseObjectTypes.Location, SearchClauseIds.CompanyName); //476
                                _organisation.SetCriteriaFromString(_locationSurname);
                                _search.AddSearchClause(_organisation);

                                Logger.LogInformation("Matching Locations found: {Count}", _search.Count);

                                _locationFound = _search.Count > 0;
                            }

							if (_locationFound)
							{
								// Several matches are only logged, and the first one is still
								// used.
								if (_search.Count > 1)
								{
									Logger.LogWarning("Multiple locations found with the same name. Updating first matched record only.");

								}

								// GET THE FIRST MATCHING LOCATION - UPDATE REGARDLESS ONLY UPDATING FIRST
								location = _search.OfType<Location>().First();
								Logger.LogInformation("Found matching location: FormattedName={FormattedName} Uri={Uri}", location.FormattedName, location.Uri);

								_success = true;
							}
							else
							{
								Logger.LogInformation($"Specified location does not exist in the collection: Adding new location");
								if (CreateNewLocation(location_search, out location))
								{
									Logger.LogInformation($"Saved new location. FormattedName={location.FormattedName} Uri={location.Uri}");
									_success = true;
								}
							}
						}
						else
						{
							Logger.LogInformation($"User specified Force New Location: Adding new location");
							if (CreateNewLocation(location_search, out location))
							{
								Logger.LogInformation($"Saved new location. FormattedName={location.FormattedName} Uri={location.Uri}");
								_success = true;
							}
						}
					}
					else
					{
						Logger.LogWarning("Search string is missing 1 or more mandatory field search values");
						_success = false;
					}
				}

				_search = null;
			}
			catch (Exception ex)
			{
                // Exceptions, including a key with no value after it, leave _success false and are
                // only logged.
                Logger.LogWarning(ex, ex.ToString());
            }

			// Clearing here means the caller never gets a half-created location when creation or
			// search failed.
			if (!_success)
			{
				location = null;
			}

			return _success;
		}


		/// <summary>
		/// Builds and saves a new location from a "||" name/value string and reports whether the
		/// save succeeded. A TYPE other than COMPANY or PERSON throws, and the catch turns that
		/// into false. On a failed save, location stays set to the unsaved object.
		/// </summary>
		private bool CreateNewLocation(string location_search, out Location location)
		{
			bool success = false;
			LocationAddress location_address = null;
			LocationAddress postal_address = null;

			location = null;

			try
			{
				// Names and values are read in pairs (0,1), (2,3) and so on. A trailing name with
				// no value is skipped because the loops stop at Length - 1.
				string[] fields = location_search.Split(new string[] { "||" }, StringSplitOptions.None);

				Logger.LogInformation(string.Format("Creating new location: {0}", location_search));
				location = new Location(_database);

				// Retrieve Location Type value first
				for (int j = 0; j < fields.Length - 1; j = j + 2)
				{
					// This first pass sets the location type before any other field is applied.
					string field_name = fields[j];
					string field_value = fields[j + 1];

					if (field_name.ToUpper() == "TYPE")
					{
						switch (field_value.ToUpper())
						{
							case "COMPANY":
								Logger.LogInformation("Location Type = Organisation");
								location.TypeOfLocation = LocationType.Organization;
								break;

							case "PERSON":
								Logger.LogInformation("Location Type = Person");
								location.TypeOfLocation = LocationType.Person;
								break;

							default:
								throw new Exception("Unknown location type specified - " + field_value);
						}
					}
				}

				// A location with no TYPE entry keeps the Unknown type and is still saved.
				if (location.TypeOfLocation == LocationType.Unknown)
				{
					Logger.LogWarning("Location Type was not found in fields");
				}

				// Fill in the rest of the location details - skipping Location Type
				for (int i = 0; i < fields.Length - 1; i = i + 2)
				{
					// Field names are matched after upper-casing, so "city" and "CITY" are the
					// same. Unlisted names are ignored.
					string field_name = fields[i];
					string field_value = fields[i + 1];

					// Empty values are skipped, so an empty entry does not clear a field.
					if (!string.IsNullOrEmpty(field_value))
					{
						switch (field_name.ToUpper())
						{
							case "TYPE":
								// Skip here, already processed above
								break;

							case "EMAILADDRESS":
								LocationEAddress eAddress = location.ChildEAddresses.New();
								eAddress.ElectronicAddressData = field_value;
								eAddress.ElectronicAddressType = EAddressType.Email;
								break;

							case "STREETADDRESS":
								// The first delivery-address field creates the address, and later
								// delivery fields fill in that same address. The P_ fields do the
								// same for one postal address.
								InitialiseAddressContainer(ref location_address, AddressTypes.Delivery, location);
								location_address.AddressLines = field_value;
								break;

							case "CITY":
								InitialiseAddressContainer(ref location_address, AddressTypes.Delivery, location);
								location_address.City = field_value;
								break;

							case "STATE":
								InitialiseAddressContainer(ref location_address, AddressTypes.Delivery, location);
								location_address.State = field_value;
								break;

							case "POSTCODE":
								InitialiseAddressContainer(ref location_address, AddressTypes.Delivery, location);
								location_address.Postcode = field_value;
								break;

							case "COUNTRY":
								InitialiseAddressContainer(ref location_address, AddressTypes.Delivery, location);
								location_address.Country = field_value;
								break;

							case "REGION":
								InitialiseAddressContainer(ref location_address, AddressTypes.Delivery, location);
								location_address.City = field_value;
								break;

							case "P_STREETADDRESS":
								InitialiseAddressContainer(ref postal_address, AddressTypes.Postal, location);
								postal_address.AddressLines = field_value;
								break;

							case "P_CITY":
								InitialiseAddressContainer(ref postal_address, AddressTypes.Postal, location);
								postal_address.City = field_value;
								break;

							case "P_STATE":
								InitialiseAddressContainer(ref postal_address, AddressTypes.Postal, location);
								postal_address.State = field_value;
								break;

							case "P_POSTCODE":
								InitialiseAddressContainer(ref postal_address, AddressTypes.Postal, location);
								postal_address.Postcode = field_value;
								break;

							case "P_COUNTRY":
								InitialiseAddressContainer(ref postal_address, AddressTypes.Postal, location);
								postal_address.Country = field_value;
								break;

							case "P_REGION":
								InitialiseAddressContainer(ref postal_address, AddressTypes.Postal, location);
								postal_address.City = field_value;
								break;

							case "INTERNAL":
								// Any value starting with Y or y, such as "Yes", marks the
								// location as internal; anything else sets it to false.
								location.IsWithin = field_value.ToUpper().StartsWith("Y");
								break;

							case "IDNUMBER":
								location.IdNumber = field_value;
								break;

							case "HONORIFIC":
								location.Honorific = field_value;
								break;

							case "INITIALS":
								location.Initials = field_value;
								break;

							case "GIVENNAMES":
								location.GivenNames = field_value;
								break;

							case "SURNAME":
								location.Surname = field_value;
								break;

							case "BUSINESSPHONE":
								location.PhoneNumber = field_value;
								break;

							case "MOBILE":
								location.MobileNumber = field_value;
								break;

							case "HOMEPHONE":
								location.AfterHoursPhoneNumber = field_value;
								break;

							case "FAX":
								location.FaxNumber = field_value;
								break;

							case "DOB":
								DateTime birthday;
								// A date that cannot be parsed is ignored rather than failing the
								// whole location.
								if (DateTime.TryParse(field_value, out birthday))
								{
									location.DateOfBirth = birthday;
								}
								break;

							case "GENDER":
								location.GenderValue = GetGenderFromString(field_value);
								break;

							case "COMPANYNAME":
								// The company name is stored in Surname, the same field
								// FindLocationByField searches as the company name.
								location.Surname = field_value;
								break;

							case "JOBTITLE":
								location.JobDescription = field_value;
								break;
						}
					}
				}

				Logger.LogInformation("Saving new location");
				location.Save();

				// Save reports failure through location.Error, so the error code decides the
				// result.
				if (location.Error.ErrorCode == 0)
				{
					Logger.LogDebug("Save new location success");
					success = true;
				}
				else
				{
					Logger.LogWarning("Save new location failed: " + location.ErrorMessage);
					success = false;
				}
			}
			catch (Exception ex)
			{
				// Exceptions, including an unknown TYPE, are logged and leave success false.
				Logger.LogWarning(ex, ex.ToString());
			}

			return success;
		}

		/// <summary>
		/// Maps free text to a Gender value. Null or empty gives NotApplicable, a leading M or F
		/// (ignoring case) gives Male or Female, and any other text gives Unknown.
		/// </summary>
		private Gender GetGenderFromString(string gender_string)
		{
			Gender result = Gender.NotApplicable;
			if (!string.IsNullOrEmpty(gender_string))
			{
				if (gender_string.StartsWith("M", StringComparison.CurrentCultureIgnoreCase))
				{
					result = Gender.Male;
				}
				else if (gender_string.StartsWith("F", StringComparison.CurrentCultureIgnoreCase))
				{
					result = Gender.Female;
				}
				else
				{
					result = Gender.Unknown;
				}
			}

			return result;
		}

		/// <summary>
		/// Creates the address only the first time it is needed. The ref parameter passes the new
		/// address back into the caller's variable, so later calls reuse it and keep the address
		/// type chosen on the first call.
		/// </summary>
		private static void InitialiseAddressContainer(ref TRIM.SDK.LocationAddress location_address, AddressTypes address_type, TRIM.SDK.Location location)
		{
			if (location_address == null)
			{
				location_address = location.ChildAddresses.New();
				location_address.AddressType = address_type;
			}
		}

		/// <summary>
		/// Splits a multi-location value on "|||" separators and drops blank entries. For example,
		/// "TYPE||PERSON|||TYPE||COMPANY" becomes two location strings.
		/// </summary>
		private static string[] SplitLocationsString(string locations_string)
		{
            // ||| has no meaning as an attached locations delimeter since it occurs naturally as part of metadata field convention strings
            // HACK: MUST keep replacing ||| (three | characters) with zero string until we convert all ||| to NULL and delimit with that NULL
            string locations_string_before;
            do
            {
                locations_string_before = locations_string;
                // Each pass swaps matched "|||" runs for a null character. Repeating until nothing
                // changes catches the matches a single pass can skip. A null input makes
                // Regex.Replace throw, and ApplyLocation catches that.
                locations_string = System.Text.RegularExpressions.Regex.Replace(locations_string_before, @"(?<=[\|]{2,3}|[^\|]|^)\|\|\|(?=[^\|]|$)", "\0");
            } while (locations_string != locations_string_before);

            // Entries that are empty or whitespace after the split are removed.
            return locations_string.Split('\0').Where(
                location => !string.IsNullOrWhiteSpace(location)).ToArray();
        }

        /// <summary>
        /// Resolves each location in field_value and applies it to the record under field_name. It
        /// stops at the first one that cannot be resolved and reports it in error_message.
        /// </summary>
        private bool ApplyLocation(string field_name, string field_value, string field_type, Record record, ref string error_message)
		{
			bool success = true;
			bool field_name_empty = string.IsNullOrEmpty(field_name);
			error_message = "";

			try
			{
				// A plain value with no "|||" yields a single location string.
				string[] locations = SplitLocationsString(field_value);
				for (int i = 0; (i < locations.Length) & success; i++)
				{
					Location location = null;

					// When no field name was passed in, the name is reset to empty for each
					// location. This way a contact type taken from one location's CONTACTTYPE does
					// not carry over to the next.
					field_name = field_name_empty ? "" : field_name;

					// Barcodes must validate against the "L" prefix and the current database. The
					// URI inside the barcode then finds the location.
					if (field_type == "Location Barcode")
					{
						Logger.LogDebug("Extracting location from barcode value");
						string msg = "";
						if (BarcodeUtil.Validate(locations[i], "L", CurrentDatabaseID, ref msg))
						{
							int location_uri = BarcodeUtil.ExtractUri(locations[i]);
							location = new Location(_database, location_uri);
						}
						else
						{
							Logger.LogWarning("Location barcode validation failed - " + msg);
							error_message = string.Format("Unresolved {0} location {1}", field_name, locations[i]);
							success = false;
						}
					}
					else if (!string.IsNullOrEmpty(locations[i]) && locations[i].Contains("||"))
					{
						// The boolean result is not needed here, because a failed lookup leaves
						// location null and the check below catches it.
						FindLocationByField(locations[i], out location);
					}
					else
					{
						Logger.LogDebug("Extracting location from location string");
						// Values without "||" are handed whole to ExtractLocation.
						location = ExtractLocation(locations[i]);
					}

					// The success check keeps a barcode failure's error message from being
					// overwritten here.
					if (success && ((location == null)))
					{
						error_message = string.Format("Unresolved {0} location {1}", field_name, locations[i]);
						success = false;
					}

					if (success)
					{
						Logger.LogInformation(string.Format("Checking Field Name: {0}", field_name));
						Logger.LogDebug(string.Format("Location String: {0}", locations[i]));

						// With no field name, the location's own CONTACTTYPE entry, mapped through
						// ContactTypeNameToID, picks the field. If there is none, the name stays
						// empty.
						if (string.IsNullOrEmpty(field_name))
						{
							Logger.LogInformation($"Field name is empty - searching location string for value");
							field_name = ExtractContactTypeFromLocation(locations[i]);
							Logger.LogInformation(string.Format("New Field Name: {0}", field_name));
						}

						ApplyLocationInternal(field_name, record, location);
					}
				}
			}
			catch(Exception e)
			{
				Logger.LogWarning(e, e.ToString());
				// Exceptions are logged, their message is put into error_message, and success
				// is set to false.
				error_message = e.Message;
				success = false;
			}

			return success;
		}

        /// <summary>
        /// Returns the field ID for the CONTACTTYPE entry in a "||" location string, or empty when
        /// there is no such entry. For example, "SURNAME||Smith||CONTACTTYPE||Author" gives
        /// "AuthorLoc".
        /// </summary>
        private string ExtractContactTypeFromLocation(string location_string)
        {
            var _fieldResult = "";

            var _fields = location_string.Split(new string[] { "||" }, StringSplitOptions.None);
            // Unlike FindLocationByField, the key must equal CONTACTTYPE as a whole entry, though
            // case is ignored.
            var _indexCT = Array.FindIndex(_fields, t => string.Equals(t, "CONTACTTYPE", StringComparison.InvariantCultureIgnoreCase));

            if (_indexCT >= 0)
            {
                // A CONTACTTYPE key with nothing after it throws IndexOutOfRangeException here.
                _fieldResult = ContactTypeNameToID(_fields[_indexCT + 1]);
            }

            return _fieldResult;
        }

		/// <summary>
		/// Maps a contact type name to its "...Loc" field ID. Matching is case-sensitive, so
		/// "author" is not mapped.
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
			}

			// Names with no mapping are returned unchanged, so a value already in ID form, such as
			// "AuthorLoc", passes through.
			return contact_type_name;
		}

		/// <summary>
		/// Attaches a location as a contact of the given type unless the record already has that
		/// same location as a contact of that type.
		/// </summary>
		private void AttachContactIfUnique(Record record, Location location, ContactType contact_type)
		{
			// URIs are compared as decimal strings built from the same long conversion on both
			// sides.
			string new_location_uri = System.Convert.ToString((long)location.Uri);
			bool primary = false;

			for (uint i = 0; i < record.ChildLocations.Count; i++)
			{
				RecordLocation existing_location = record.ChildLocations.getItem(i);
				if (existing_location.TypeOfRecordLocation == RecordLocationType.Contact)
				{
					string existing_location_uri = System.Convert.ToString((long)existing_location.Location.Uri);
					Logger.LogDebug($"Contact: Uri={existing_location_uri} Type={existing_location.TypeOfContact}");
					// Only contact entries of the same contact type are compared, so the same
					// location can still be attached under a different type.
					if (existing_location.TypeOfContact == contact_type)
					{
						primary = false;
						if (existing_location_uri == new_location_uri)
						{
							Logger.LogWarning($"Contact {new_location_uri} has already been attached to this record as type {contact_type}");
							return;
						}
					}
				}
			}

			Logger.LogInformation($"Attaching location {new_location_uri} as contact type {contact_type}");
			// Reached only when no duplicate was found, so each call adds at most one contact.
			record.AttachContact(location, contact_type, primary);
		}
	}
}
