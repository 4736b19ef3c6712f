/*
 * Implements a configurable browse button that, depending on the mode chosen in its parameters,
 * lets the operator pick contacts, pick or read values from application entities, or manage links,
 * and writes the outcome back into a field's visible and hidden values. The constructor builds the
 * parameter list, BrowseField reads those parameters and dispatches to one helper per mode, and
 * EditCustomParameter opens the editors behind the parameters marked as editable. Entity browsing
 * and value reading share the instance field _selectedEntityResultString, so a "Get Entity Value"
 * field with no entity key only works after an entity browse on the same instance. Contact
 * selections travel through the fields as "||"-delimited keys plus "|||"-separated detail strings,
 * parsed and rebuilt by the helpers at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CalneTix.Forms;
using CalneTix.Pathway;
using CalneTix.Pathway.Data;
using CalneTix.Pathway.Schema;
using PriraTor.Interfaces;
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Core;
using PriraTor.PluginUtils.Forms;

namespace CalneTix.Plugin
{
	/// <summary>
	/// Browse (KFI) button
	///
	/// Integrates with HP TRIM's Name and Addresses
	/// Integrates Pathway's person and organisation records
	/// </summary>
	internal class KfiBrowse : IKFI
	{
		/// <summary>
		/// Parameter IDs used both when registering parameters in the constructor and when reading
		/// them back with GetParameterValue, so each pair must stay identical.
		/// </summary>
		private const string BROWSE_MODE_PARAM_ID = "BrowseMode";
		private const string ROLE_TYPE_CODE_PARAM_ID = "RoleTypeCode";
		private const string ROLE_TYPE_NUMBER_PARAM_ID = "RoleTypeNumber";
		private const string TEMPORARY_LINK_KEY_PARAM_ID = "TemporaryLinkKey";
		private const string ENTITY_MODULE_KEY_PARAM_ID = "EntityKey";
		private const string ENTITY_COLUMN_PARAM_ID = "EntityColumn";
		private const string NAR_QUERY_PARAM_ID = "NarQueryString";
		private const string LINK_RECORD_TYPE_PARAM_ID = "LinkRecordType";
		private const string LINK_CONFIG_FILE_PARAM_ID = "TRIM Link Config File";
		private const string NAR_CONTACT_PROMPT_PARAM_ID = "PromptForNarContactType";
		private const string ENTITY_TYPES = "EntityTypes";
		private const string ALLOW_CREATE_CUSTOMER_SERVICE_REQUEST = "AllowCreateCustomerServiceRequest";

		/// <summary>
		/// Browse mode values are compared by exact string equality in BrowseField's switch and
		/// FieldReturnsHiddenData, so changing a value here changes what stored field
		/// configurations select.
		/// </summary>
		private const string BROWSE_MODE_CHOOSE_NAR_LINK = "Choose NAR Link For HP TRIM";
		private const string BROWSE_MODE_CHOOSE_NAR_LINK_OTHER = "Choose NAR Link";
		private const string BROWSE_MODE_ANIMAL_CONTROL = "Animal Control";
		private const string BROWSE_MODE_APPLICATIONS = "Applications";
		private const string BROWSE_MODE_LICENSING = "Licensing";
		private const string BROWSE_MODE_PROPERTIES = "Properties";
		private const string BROWSE_MODE_STREETS = "Street/Suburbs";
		private const string BROWSE_MODE_PARCELS = "Parcels";
		private const string BROWSE_MODE_ASSESSMENTS = "Assessments";
		private const string BROWSE_MODE_WATER_BILLING = "Water Billing";
		private const string BROWSE_MODE_DEBTORS = "Debtors";
		private const string BROWSE_MODE_BOOKINGS = "Bookings";
		private const string BROWSE_MODE_INFIRNGEMENTS = "Infringments";
		private const string BROWSE_MODE_INSPECTIONS = "Inspections";
		private const string BROWSE_MODE_GET_ENTITY_VALUE = "Get Entity Value";
		private const string BROWSE_MODE_LINKS = "Browse Links";

		/// <summary>
		/// A checkbox option counts as on only when its stored value equals CHECKBOX_CHECKED
		/// exactly; any other value, including null, reads as off.
		/// </summary>
		private const string CHECKBOX_CHECKED = "CheckBox:Checked";
		private const string CHECKBOX_UNCHECKED = "CheckBox:Unchecked";

		/// <summary>
		/// Placeholder strings alternate label and placeholder separated by this delimiter, e.g.
		/// "Surname||{SURNAME}", which ParseKeyValuePairs turns into the pair ("Surname",
		/// "{SURNAME}").
		/// </summary>
		private const string NAR_DELIMITER = "||";
		private const string NAR_SHARED_PLACEHOLDERS =
			"IdNumber" + NAR_DELIMITER + "CNA/CNAIDTY/{TPKCNAIDTY}" + NAR_DELIMITER +
			"Surname" + NAR_DELIMITER + "{SURNAME}" + NAR_DELIMITER +
			"GivenNames" + NAR_DELIMITER + "{SORTGNAME1} {SORTGNAME2}" + NAR_DELIMITER +
			"Type" + NAR_DELIMITER + "{NTYPE}" + NAR_DELIMITER +
			"Date Of Birth" + NAR_DELIMITER + "{BIRTHDATE}" + NAR_DELIMITER +
			"Title" + NAR_DELIMITER + "{TITLE}" + NAR_DELIMITER +
			"Sex Description" + NAR_DELIMITER + "{GENDER}" + NAR_DELIMITER +
			"Organisation Name" + NAR_DELIMITER + "{COMPNAME}" + NAR_DELIMITER +
			"Home Address" + NAR_DELIMITER + "{FORMATADDR}" + NAR_DELIMITER +
			"Business Phone" + NAR_DELIMITER + "{COMMTYPE/Bus. Phone Number/DESCR}" + NAR_DELIMITER +
			"Mobile Phone" + NAR_DELIMITER + "{COMMTYPE/Mobile Phone Number/DESCR}";
		/// <summary>
		/// The "[Person]" and "[Company]" suffixes keep these labels distinct from each other;
		/// TrimNameTypeFilterFromKeys strips them before contact details are written to a field.
		/// </summary>
		private const string NAR_PERSON_PLACEHOLDERS =
			"EmailAddress [Person]" + NAR_DELIMITER + "{COMMTYPE/Private eMail Address/DESCR}" + NAR_DELIMITER +
			"Fax [Person]" + NAR_DELIMITER + "{COMMTYPE/Home Fax Number/DESCR}" + NAR_DELIMITER +
			"Home Phone [Person]" + NAR_DELIMITER + "{COMMTYPE/Home Phone Number/DESCR}";
		private const string NAR_COMPANY_PLACEHOLDERS =
			"EmailAddress [Company]" + NAR_DELIMITER + "{COMMTYPE/Business eMail Address/DESCR}" + NAR_DELIMITER +
			"Fax [Company]" + NAR_DELIMITER + "{COMMTYPE/Business Fax Number/DESCR}" + NAR_DELIMITER +
			"Home Phone [Company]" + NAR_DELIMITER + "{COMMTYPE/After Hours Number/DESCR}";
		/// <summary>
		/// Holds the full list of label/placeholder pairs the placeholder editor offers; it repeats
		/// the shared, person and company lists in that order.
		/// </summary>
		private const string DEFAULT_PLACEHOLDERS =
			"IdNumber" + NAR_DELIMITER + "CNA/CNAIDTY/{TPKCNAIDTY}" + NAR_DELIMITER +
			"Surname" + NAR_DELIMITER + "{SURNAME}" + NAR_DELIMITER +
			"GivenNames" + NAR_DELIMITER + "{SORTGNAME1} {SORTGNAME2}" + NAR_DELIMITER +
			"Type" + NAR_DELIMITER + "{NTYPE}" + NAR_DELIMITER +
			"Date Of Birth" + NAR_DELIMITER + "{BIRTHDATE}" + NAR_DELIMITER +
			"Title" + NAR_DELIMITER + "{TITLE}" + NAR_DELIMITER +
			"Sex Description" + NAR_DELIMITER + "{GENDER}" + NAR_DELIMITER +
			"Organisation Name" + NAR_DELIMITER + "{COMPNAME}" + NAR_DELIMITER +
			"Home Address" + NAR_DELIMITER + "{FORMATADDR}" + NAR_DELIMITER +
			"Business Phone" + NAR_DELIMITER + "{COMMTYPE/Bus. Phone Number/DESCR}" + NAR_DELIMITER +
			"Mobile Phone" + NAR_DELIMITER + "{COMMTYPE/Mobile Phone Number/DESCR}" + NAR_DELIMITER +
			"EmailAddress [Person]" + NAR_DELIMITER + "{COMMTYPE/Private eMail Address/DESCR}" + NAR_DELIMITER +
			"Fax [Person]" + NAR_DELIMITER + "{COMMTYPE/Home Fax Number/DESCR}" + NAR_DELIMITER +
			"Home Phone [Person]" + NAR_DELIMITER + "{COMMTYPE/Home Phone Number/DESCR}" + NAR_DELIMITER +
			"EmailAddress [Company]" + NAR_DELIMITER + "{COMMTYPE/Business eMail Address/DESCR}" + NAR_DELIMITER +
			"Fax [Company]" + NAR_DELIMITER + "{COMMTYPE/Business Fax Number/DESCR}" + NAR_DELIMITER +
			"Home Phone [Company]" + NAR_DELIMITER + "{COMMTYPE/After Hours Number/DESCR}";
		/// <summary>
		/// Fallback contact format used when the query string parameter is empty; it is the first
		/// four pairs of DEFAULT_PLACEHOLDERS.
		/// </summary>
		private const string DEFAULT_NAR_STRING =
			"IdNumber" + NAR_DELIMITER + "CNA/CNAIDTY/{TPKCNAIDTY}" + NAR_DELIMITER +
			"Surname" + NAR_DELIMITER + "{SURNAME}" + NAR_DELIMITER +
			"GivenNames" + NAR_DELIMITER + "{SORTGNAME1} {SORTGNAME2}" + NAR_DELIMITER +
			"Type" + NAR_DELIMITER + "{NTYPE}";
		/// <summary>
		/// Separates contact keys in the visible field value; it has the same text as
		/// NAR_DELIMITER.
		/// </summary>
		private const string ENTITY_DELIMITER = "||";

		/// <summary>
		/// The connection.
		/// </summary>
		private readonly Connection _connection;

		/// <summary>
		/// HP TRIM query helper
		/// </summary>
		private readonly QueryHelper _queryHelper;

		/// <summary>
		/// Field browse parameters
		/// </summary>
		private readonly UserConfigurableParameter[] _fieldParameters;

		/// <summary>
		/// Available browse modes
		/// </summary>
		private readonly string[] BROWSE_MODES = new[]
		{
			BROWSE_MODE_CHOOSE_NAR_LINK,
			BROWSE_MODE_CHOOSE_NAR_LINK_OTHER,
			BROWSE_MODE_ANIMAL_CONTROL,
			BROWSE_MODE_APPLICATIONS,
			BROWSE_MODE_LICENSING,
			BROWSE_MODE_PROPERTIES,
			BROWSE_MODE_STREETS,
			BROWSE_MODE_PARCELS,
			BROWSE_MODE_ASSESSMENTS,
			BROWSE_MODE_WATER_BILLING,
			BROWSE_MODE_DEBTORS,
			BROWSE_MODE_BOOKINGS,
			BROWSE_MODE_INFIRNGEMENTS,
			BROWSE_MODE_INSPECTIONS,
			BROWSE_MODE_GET_ENTITY_VALUE,
			BROWSE_MODE_LINKS,
		};

		/// <summary>
		/// Select module/entity/primary key result from Pathway
		/// </summary>
		private string _selectedEntityResultString;

		/// <summary>
		/// Initializes a new instance of the <see cref="KfiBrowse"/> class.
		/// </summary>
		internal KfiBrowse(Connection connection)
		{
			// One options array serves both checkbox-style lookup parameters.
			var checkValues = new[] { CHECKBOX_CHECKED, CHECKBOX_UNCHECKED };

			_connection = connection;
			_queryHelper = new QueryHelper(_connection);

			// Parameters are appended in this order, which is the order FieldBrowseParameters
			// exposes them in.
			var helper = new Helper();

			// Add the parameters to the fieldParameters array, browse mode parameter
			var param = helper.CreateLookupParameter(BROWSE_MODE_PARAM_ID, "Browse For", ParameterType.LookupWithFilter,
				BROWSE_MODE_CHOOSE_NAR_LINK, "What this KFI field will browse", ref BROWSE_MODES, false);
			helper.AddParameter(ref _fieldParameters, ref param);

			param = helper.CreateParameter(ROLE_TYPE_CODE_PARAM_ID, "Role Type Code", ParameterType.Text, "CNA",
				"Enter the role type code to use when creating a temporary NAR link, default is 'CNA'", false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// The default "555" is passed as text even though the parameter is typed as a number.
			param = helper.CreateParameter(ROLE_TYPE_NUMBER_PARAM_ID, "Role Type Number", ParameterType.Number, "555",
				"Enter the role type number to use when creating a temporary NAR link, default is '555'", false);
			helper.AddParameter(ref _fieldParameters, ref param);

			param = helper.CreateParameter(TEMPORARY_LINK_KEY_PARAM_ID, "Temporary Link Key", ParameterType.Text, "12345",
				"The temporary link key to use when browsing for a name (this value should not conflict with an existing link)",
				false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// The value may contain field placeholders; BrowseField expands them before use and
			// GetEntityValuesUsingLookup expects three "/"-separated parts once expanded.
			param = helper.CreateParameter(ENTITY_MODULE_KEY_PARAM_ID, "Entity Key", ParameterType.Text, "",
				"Enter the entity TPK to use when looking up the value. For example, a property TPK should look like LPA/LPAPROP/123",
				false);
			helper.AddParameter(ref _fieldParameters, ref param);

			param = helper.CreateParameter(ENTITY_COLUMN_PARAM_ID, "Entity Column Name", ParameterType.Lookup, "",
				"Enter the name of the column to retrieve for the previously selected entity (For example, FMTOWNER can be used to obtain the owner of a property entity)",
				false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// Name and Address Query String Parameter
			param = helper.CreateParameter(NAR_QUERY_PARAM_ID, "Name and Address Query String", ParameterType.Lookup, "",
				"Enter a string containing Name and Address attribute placeholders.", false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// Select Record Type Parameter
			param = helper.CreateParameter(LINK_RECORD_TYPE_PARAM_ID, "NAR Link Record Type", ParameterType.Text, "",
				"Enter the record type to create when linking records to HP TRIM.", false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// NAR Link Config File Parameter
			param = helper.CreateParameter(LINK_CONFIG_FILE_PARAM_ID, "NAR Link Config File", ParameterType.ExistingFile, "",
				"Enter the path to the NAR linking configuration file.", false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// PromptForNarContactType Parameter
			param = helper.CreateLookupParameter(NAR_CONTACT_PROMPT_PARAM_ID, "Prompt For NAR Contact Type",
				ParameterType.LookupWithFilter,
				CHECKBOX_CHECKED, "Prompt user for a Contact Type when adding NAR records.", ref checkValues, false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// Entity Types Parameter
			param = helper.CreateParameter(ENTITY_TYPES, "Entity Types", ParameterType.Lookup, "",
				"Select the entity types to allow when browsing for links, otherwise leave blank to display the options in Pathway",
				false);
			helper.AddParameter(ref _fieldParameters, ref param);

			// AllowCreateCustomerServiceRequest Parameter
			param = helper.CreateLookupParameter(ALLOW_CREATE_CUSTOMER_SERVICE_REQUEST, "Allow Create Customer Service Request",
				ParameterType.LookupWithFilter,
				CHECKBOX_CHECKED, "Check this to allow the operator to also create customer service requests on the Links Management form", ref checkValues, false);
			helper.AddParameter(ref _fieldParameters, ref param);
		}

		#region KFI BROWSE

		/// <summary>
		/// Called when the PIA Browse button is pressed
		/// </summary>
		public int BrowseField(ref UserConfigurableParameter[] field_parameters, ref string[] values_out, ref string[] hidden_values_out)
		{
			// Return codes: 1 writes values back, 0 leaves the field untouched, -1 reports an
			// error.
			var retval = 0;

			try
			{
				// A new session is opened for every button press and disposed when the using block
				// ends, including when an exception escapes.
				using (var pathway = PathwayConnector.CreateSession(_connection.ConnectionOptions, _connection.PluginLogger))
				{
					var browseMode = field_parameters.GetParameterValue(BROWSE_MODE_PARAM_ID);
					var roleTypeCode = field_parameters.GetParameterValue(ROLE_TYPE_CODE_PARAM_ID);
					var roleTypeNumber = field_parameters.GetParameterValue(ROLE_TYPE_NUMBER_PARAM_ID);
					var tempLinkKey = field_parameters.GetParameterValue(TEMPORARY_LINK_KEY_PARAM_ID);
					var entityKey = field_parameters.GetParameterValue(ENTITY_MODULE_KEY_PARAM_ID);
					var entityColumn = field_parameters.GetParameterValue(ENTITY_COLUMN_PARAM_ID);
					var narQueryString = field_parameters.GetParameterValue(NAR_QUERY_PARAM_ID);
					var linkRecordType = field_parameters.GetParameterValue(LINK_RECORD_TYPE_PARAM_ID);
					var pathwayConfigFilePath = field_parameters.GetParameterValue(LINK_CONFIG_FILE_PARAM_ID);
					// Any value other than the exact checked string, including a missing
					// parameter, gives false.
					var promptForNarContactType = field_parameters.GetParameterValue(NAR_CONTACT_PROMPT_PARAM_ID) == CHECKBOX_CHECKED;
					// Null when the parameter is missing; otherwise a semicolon-separated list,
					// matching the format EditCustomParameter writes for ENTITY_TYPES.
					var entityTypes = field_parameters.GetParameterValue(ENTITY_TYPES)?.Split(';').ToList();
					var allowCreateCustomerServiceRequest = field_parameters.GetParameterValue(ALLOW_CREATE_CUSTOMER_SERVICE_REQUEST) == CHECKBOX_CHECKED;

					if (!string.IsNullOrWhiteSpace(entityKey))
					{
						// Expand entityKey placeholders
						entityKey = _connection.PluginSettings.ReplaceFieldPlaceholders(entityKey);
					}

					// Only the first visible and first hidden value are read; null arrays give
					// null, which the contact parser turns into empty strings through NonNull.
					string results = values_out?.FirstOrDefault();
					string hiddenData = hidden_values_out?.FirstOrDefault();

					switch (browseMode)
					{
						case BROWSE_MODE_CHOOSE_NAR_LINK:
						case BROWSE_MODE_CHOOSE_NAR_LINK_OTHER:
							// Both contact modes share this branch; FieldReturnsHiddenData only
							// returns 1 for BROWSE_MODE_CHOOSE_NAR_LINK, not for the "other"
							// variant.
							using (var nameAddressForm = new ContactManagement_Form(_connection, pathway))
							{
								if (string.IsNullOrEmpty(narQueryString))
									narQueryString = DEFAULT_NAR_STRING;

								_connection.PluginLogger.LogInfoNormal($"Contact details format = '{narQueryString}'");

								// The field's current keys and details pre-populate the form, so
								// contacts already chosen stay selected.
								var selectedContacts = ParseContactSelections(results.NonNull(), hiddenData.NonNull());
								var contactDetailKeys = ParseKeyValuePairs(narQueryString, NAR_DELIMITER);

								// The form edits selectedContacts in place through the ref
								// argument, and the result is serialized only when the operator
								// confirms.
								var result = nameAddressForm.ShowLinksManagementForm(roleTypeCode, roleTypeNumber, tempLinkKey,
									promptForNarContactType, contactDetailKeys, allowCreateCustomerServiceRequest, ref selectedContacts);
								if (result == DialogResult.OK)
								{
									_connection.PluginLogger.LogInfoNormal($"Serializing contacts into field values");

									// Serialize key value pairs into delimited string 
									SerializeContactSelections(selectedContacts, out results, out hiddenData);

									retval = 1;
								}
								else
								{
									_connection.PluginLogger.LogInfoNormal($"User cancelled form");
									retval = 0;
								}

							}
							break;

						case BROWSE_MODE_ANIMAL_CONTROL:
							// Each entity mode passes the instance field as the out argument, so
							// the chosen item string stays cached for a later "Get Entity Value"
							// browse on this instance; results becomes "Module/Entity/key" only
							// when an item is chosen.
							retval = BrowseForEntity(pathway, EntityLookups.AnimalControl, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_APPLICATIONS:
							retval = BrowseForEntity(pathway, EntityLookups.Applications, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_LICENSING:
							retval = BrowseForEntity(pathway, EntityLookups.Licensing, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_PROPERTIES:
							retval = BrowseForEntity(pathway, EntityLookups.Properties, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_STREETS:
							retval = BrowseForEntity(pathway, EntityLookups.StreetsAndSuburbs, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_PARCELS:
							retval = BrowseForEntity(pathway, EntityLookups.Parcels, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_ASSESSMENTS:
							retval = BrowseForEntity(pathway, EntityLookups.Assessments, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_WATER_BILLING:
							retval = BrowseForEntity(pathway, EntityLookups.WaterBilling, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_DEBTORS:
							retval = BrowseForEntity(pathway, EntityLookups.Debtors, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_BOOKINGS:
							retval = BrowseForEntity(pathway, EntityLookups.Bookings, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_INFIRNGEMENTS:
							retval = BrowseForEntity(pathway, EntityLookups.Infringements, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_INSPECTIONS:
							retval = BrowseForEntity(pathway, EntityLookups.Inspections, out _selectedEntityResultString, ref results);
							break;

						case BROWSE_MODE_GET_ENTITY_VALUE:
							// An explicit entity key takes precedence; without one the value is
							// read from the item cached by the last entity browse, which throws if
							// none was made.
							if (!string.IsNullOrWhiteSpace(entityKey))
							{
								retval = GetEntityValuesUsingLookup(pathway, entityKey, entityColumn, out results);
							}
							else
							{
								retval = GetEntityValuesFromResultString(pathway, _selectedEntityResultString, entityColumn, out results);
							}
							break;

						case BROWSE_MODE_LINKS:
							retval = BrowseForLinks(pathway, entityTypes, linkRecordType, pathwayConfigFilePath,
								allowCreateCustomerServiceRequest, ref results, ref hiddenData);
							break;
					}

					// Output arrays are replaced only on success, so a cancel or error leaves the
					// field's existing values as they were.
					if (retval == 1)
					{
						// Write the results back to the field values that were edited
						values_out = new[] { results.NonNull() };
						hidden_values_out = new[] { hiddenData.NonNull() };
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions from any mode, including errors reported by the session, end up here
				// as a logged error and a message to the user.
				_connection.PluginLogger.LogException(ex);
				_connection.PluginLogger.LogUserErrorMessage(ex.Message);

				// -1 returns an error
				retval = -1;
			}

			// 1 = ok, 0 = cancel
			return retval;
		}

		/// <summary>
		/// Shows the links management form laid out from the configuration file; on OK,
		/// result_string is left as the form set it and the selected keys are joined with commas
		/// into result_keys.
		/// </summary>
		private int BrowseForLinks(PathwayConnector pathway, List<string> entity_types, string link_record_type, string config_file_path,
			bool allow_create_customer_service_request, ref string result_string, ref string result_keys)
		{
			var retval = 0;

			// Layout the entity linking form
			if (!string.IsNullOrEmpty(config_file_path) && File.Exists(config_file_path))
			{
				using (var fileStream = new StreamReader(config_file_path))
				{
					using (var form = new LinksManagement_Form(_connection, pathway))
					{
						// The field map is read from the configuration file on every browse, so
						// edits made through EditCustomParameter take effect on the next press.
						var fieldMap = SerializationUtil.DeserializeObject<FieldMap>(fileStream);

						var resultKeys = new List<string>();
						var result = form.ShowLinksManagementForm(entity_types, link_record_type,
												fieldMap, allow_create_customer_service_request,
												ref result_string, ref resultKeys);
						if (result == DialogResult.OK)
						{
							result_keys = string.Join(",", resultKeys);
							retval = 1;
						}

					} // using (var form...
				} // using (var fileStream...

			}
			else
			{
				_connection.PluginLogger.LogErrorSevere($"TRIM/Pathway fields configuration file is missing or invalid.");
			}

			return retval;
		}

		/// <summary>
		/// Opens the application's modal selector for one entity type, takes the first chosen item,
		/// and builds "ModuleId/EntityName/primaryKey" in module_entity_key; returns 1 on a
		/// selection and 0 otherwise.
		/// </summary>
		private int BrowseForEntity(PathwayConnector pathway, EntityLookupDetails lookup_details, out string item_string, ref string module_entity_key)
		{
			const int MAX_RESULTS = 200;

			var retval = 0;

			// The out parameter refers to the caller's field, so this clears the cached item
			// straight away; a browse that ends with nothing chosen or with an exception leaves
			// the cache empty.
			item_string = "";

			// The application is shown only for the selection and hidden again before the result
			// is examined.
			pathway.ShowApplication();

			// Show modal Select property form
			int entityCount = pathway.Application.SelectEntity(lookup_details.ModuleId, lookup_details.EntityName, 1, "");
			// entityCount is passed by ref and may be updated; at most 200 results are requested.
			string resultString = pathway.GetApplicationResult(ref entityCount, MAX_RESULTS);

			pathway.HideApplication();

			// An empty result means an error occurred
			if (string.IsNullOrEmpty(resultString))
			{
				// An empty result string is treated as failure and the application's own error
				// text becomes the exception message.
				throw new Exception(pathway.Application.GetError(ref entityCount));
			}

			if (entityCount > 0)
			{
				var value = "";

				_connection.PluginLogger.LogInfoNormal($"Getting item 1 from result: {resultString}");

				// Only the first item is used even when more were selected; if it cannot be read,
				// module_entity_key keeps its previous value and 0 is returned.
				if (pathway.Application.GetItem(out item_string, resultString, 1) > 0)
				{
					_connection.PluginLogger.LogInfoNormal($"Getting value for column {lookup_details.PrimaryKeyName}");

					pathway.Application.GetItemID(out value, item_string, lookup_details.PrimaryKeyName);

					// Example: module "LPA", entity "LPAPROP" and key "123" give
					// "LPA/LPAPROP/123", the same three-part form GetEntityValuesUsingLookup
					// accepts.
					module_entity_key = $"{lookup_details.ModuleId}/{lookup_details.EntityName}/{value}";

					retval = 1;
				}

			}

			return retval;
		}

		/// <summary>
		/// Looks up one entity by its primary key and reads one or more columns from it; returns 1
		/// even when no entity matches, with column_values left empty.
		/// </summary>
		private int GetEntityValuesUsingLookup(PathwayConnector pathway, string entity_module_key, string column_list, out string column_values)
		{
			var retval = 1;

			column_values = "";

			// Split the entity_details string
			string[] split = entity_module_key.Split('/');
			// Anything other than exactly three parts throws, e.g. "LPA/LPAPROP" or a key that
			// itself contains "/".
			if (split.Length != 3)
			{
				// Entity module key is missing or invalid
				_connection.PluginLogger.LogWarnNormal($"Entity module key is invalid: {entity_module_key}");
				throw new Exception("Invalid entity key, expecting value like LPA/LPAPROP/123");
			}

			var moduleId = split[0];
			var entityName = split[1];
			var primaryKey = split[2];

			// Perform a lookup for the entity by its primary key
			_connection.PluginLogger.LogInfoNormal($"Looking up entity by tpk: {entity_module_key}");

			// Unlike BrowseForEntity, this lookup passes the primary key directly and does not
			// show the application.
			int entityCount = pathway.Application.SelectEntity(moduleId, entityName, 0, primaryKey);
			string resultString = pathway.GetApplicationResult(ref entityCount, 200);

			if (string.IsNullOrEmpty(resultString))
			{
				throw new Exception(pathway.Application.GetError(ref entityCount));
			}

			if (entityCount > 0)
			{
				var resultItem = "";
				_connection.PluginLogger.LogInfoNormal($"Getting item 1 from result: {resultString}");

				pathway.Application.GetItem(out resultItem, resultString, 1);

				// Split the delimited column names
				string[] columns = column_list.Split(new[] { NAR_DELIMITER }, StringSplitOptions.None);
				var results = new List<string>();

				// Loop through the distinct columns
				foreach (var itemColumn in columns)
				{
					// A column containing "/" is a path: each step reads from the value returned
					// by the step before.
					string[] subColumns = itemColumn.Split('/');

					var index = 0;
					var item = resultItem;
					var columnValue = "";

					// Example with "A/B": A is read from the result item and becomes the item for
					// step two, then B is read from it, and only B's value is kept.
					while (index < subColumns.Length)
					{
						_connection.PluginLogger.LogInfoNormal($"Getting value for column {subColumns[index]} from item: {resultItem}");

						pathway.Application.GetItemID(out columnValue, item, subColumns[index]);
						// GetUpperBound(0) is Length - 1, so every value except the last one
						// becomes the next item.
						if (index < (subColumns.GetUpperBound(0)))
						{
							item = columnValue;
						}
						index++;
					}
					results.Add(columnValue);
				}
				column_values = string.Join(NAR_DELIMITER, results);
			}
			return retval;
		}

		/// <summary>
		/// Works like the column loop in GetEntityValuesUsingLookup, but reads from the item string
		/// cached by the last BrowseForEntity rather than performing a new lookup.
		/// </summary>
		private int GetEntityValuesFromResultString(PathwayConnector pathway, string result_string, string column_list, out string column_values)
		{
			var retval = 1;

			column_values = "";

			// The cache is empty until an entity browse on this instance selects an item, and a
			// browse that selects nothing clears it again.
			if (string.IsNullOrEmpty(result_string))
			{
				// We can't get the value of the selected entity if there is none
				throw new Exception("Entity property cache is empty");
			}

			// Split the delimited column names
			string[] columns = column_list.Split(new[] { NAR_DELIMITER }, StringSplitOptions.None);
			List<string> results = new List<string>();

			// Loop through the distinct columns
			foreach (var itemColumn in columns)
			{
				string[] subColumns = itemColumn.Split('/');

				var index = 0;
				var item = result_string;
				var columnValue = "";

				while (index < subColumns.Length)
				{
					// The log shows the cached string, not the intermediate item used for nested
					// path steps.
					_connection.PluginLogger.LogInfoNormal($"Getting value for column {subColumns[index]} from item: {result_string}");

					pathway.Application.GetItemID(out columnValue, item, subColumns[index]);
					if (index < (subColumns.GetUpperBound(0)))
					{
						item = columnValue;
					}
					index++;
				}
				results.Add(columnValue);
			}
			column_values = string.Join(NAR_DELIMITER, results);
			return retval;
		}
		#endregion

		#region HANDLE INTEGRATOR EDIT (Editable KFI Parameters)

		/// <summary>
		/// Called when a user parameter checkbox (ending in "...") is pressed
		/// </summary>
		public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] field_parameters, ref string value_out)
		{
			// Parameter IDs not handled below return 0 and leave value_out unchanged.
			int retval = 0;

			switch (parameter_id)
			{
				// Invoked by the TRIM Name and Address plugin
				case NAR_QUERY_PARAM_ID:

					var result = value_out;
					// An empty stored value opens the editor with the four default pairs selected.
					if (string.IsNullOrEmpty(result))
						result = DEFAULT_NAR_STRING;

					var allCombos = ParseKeyValuePairs(DEFAULT_PLACEHOLDERS, NAR_DELIMITER);
					var selectedCombos = ParseKeyValuePairs(result, NAR_DELIMITER);

					using (var form = new SelectPlaceholders_Form(_connection.PluginSettings, _connection.PluginLogger))
					{
						// The dialog's result is not checked: the selection as left by the form is
						// always written back and 1 is returned.
						form.ShowSelectPlaceholdersForm(allCombos, ref selectedCombos);
						value_out = SerializeKeyValuePairs(selectedCombos, NAR_DELIMITER);
					}
					retval = 1;
					break;

				// Invoked by manual entry browse
				case ENTITY_COLUMN_PARAM_ID:

					// Pre-populate the form from the file if it exists
					var fileName = field_parameters.GetParameterValue(LINK_CONFIG_FILE_PARAM_ID);
					// Without a readable configuration file the failure is logged but 1 is still
					// returned, with value_out unchanged.
					if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
					{
						using (var fileStream = new StreamReader(fileName))
						{
							using (var form = new FieldBrowse_Form(_connection))
							{
								var fieldMap = SerializationUtil.DeserializeObject<FieldMap>(fileStream);
								// The reader is closed here because the same file is rewritten
								// below while this using block is still open.
								fileStream.Close();

								// Serialize selected columns in this field
								var selectedColumns = value_out.Split(new[] { NAR_DELIMITER }, StringSplitOptions.None).ToList();

								_connection.PluginLogger.LogInfoNormal($"Showing field browse form");
								var dialogResult = form.ShowFieldBrowseForm(ref fieldMap, ref selectedColumns);
								if (dialogResult == DialogResult.OK)
								{
									_connection.PluginLogger.LogInfoNormal($"Writing field map to config file");

									// On OK the edited field map is saved back to the same
									// configuration file, which BrowseForLinks also reads.
									File.WriteAllBytes(fileName, SerializationUtil.SerializeObject(fieldMap, true));

									_connection.PluginLogger.LogInfoDetail("Selected field count: {0}", selectedColumns.Count);

									value_out = string.Join(NAR_DELIMITER, selectedColumns);
								}
							} // using(var form...
						} // using (var fileStream...
					}
					else
					{
						_connection.PluginLogger.LogErrorSevere($"TRIM/Pathway configuration file is missing or undefined.");
					}
					retval = 1;
					break;

				case ENTITY_TYPES:
					// Offers every name in EntityLookups.Items; the saved semicolon-separated list
					// is what BrowseField later splits and hands to BrowseForLinks.
					var canonicalNames = EntityLookups.Items.Select(i => i.Name);

					var currentEntityTypeSelectionString = value_out;
					var currentEntityTypeSelection = currentEntityTypeSelectionString?.Split(';');

					using (var form = new ChooseFromList_Form(_connection.PluginSettings, _connection.PluginLogger))
					{
						form.AllowMultipleSelections = true;
						form.Title = "Select Pathway Entity Types";
						form.Items = canonicalNames.ToArray();
						form.SelectedItems = currentEntityTypeSelection;

						// Show browse items form
						if (form.ShowDialog() == DialogResult.OK)
						{
							// Only a confirmed dialog changes the value and returns 1; cancel
							// returns 0.
							value_out = string.Join(";", form.SelectedItems);
							retval = 1;
						}
					}
					break;

			}
			return retval;
		}

		#endregion

		#region ADDITIONAL HELPERS AND EXTENSIONS

		/// <summary>
		/// Returns the array built in the constructor, not a copy.
		/// </summary>
		public UserConfigurableParameter[] FieldBrowseParameters
		{
			get { return _fieldParameters; }
		}

		/// <summary>
		/// Reports whether the browse produces hidden data, which is true for the primary contact
		/// mode and the links mode.
		/// </summary>
		public int FieldReturnsHiddenData(ref UserConfigurableParameter[] field_parameters)
		{
			// The Browse button throws hidden data (IDs) that should be associated with the target field,
			// If HiddenDataCallbackField is left blank, the DEPICTION PIA will write hidden data back into the event field
			return (field_parameters.GetParameterValue(BROWSE_MODE_PARAM_ID) == BROWSE_MODE_CHOOSE_NAR_LINK || field_parameters.GetParameterValue(BROWSE_MODE_PARAM_ID) == BROWSE_MODE_LINKS)
				? 1
				: 0;
		}

		/// <summary>
		/// Always 1: every mode shows its own form or writes its values directly.
		/// </summary>
		public int FieldUsesOwnDialog(ref UserConfigurableParameter[] field_parameters)
		{
			return 1;
		}

		/// <summary>
		/// Parses delimited contact keys and details into ContactLink instances
		/// </summary>
		/// <remarks>
		/// The details of each contact are separated by "|||". These separators are repeatedly replaced
		/// by a null character until none remain, and the details are then split on that character.
		/// </remarks>
		private IEnumerable<ContactLink> ParseContactSelections(string contact_keys, string contacts_details)
		{
			// Replace the separators between each contact's details
			var replacedDetails = contacts_details;
			// Example: "k1||v1|||k2||v2" becomes "k1||v1\0k2||v2". With an empty last value,
			// "k1|||||k2||v2" becomes "k1||\0k2||v2", because only the "|||" preceded by "||" and
			// followed by a non-pipe matches.
			do
			{
				contacts_details = replacedDetails;
				// Each pass matches against the string from the previous pass, so an inserted null
				// character, which is not a pipe, can satisfy the lookbehind of a neighbouring run
				// only in the next pass; the loop stops once a pass changes nothing.
				replacedDetails = Regex.Replace(contacts_details, @"(?<=[\|]{2,3}|[^\|]|^)\|\|\|(?=[^\|]|$)", "\0");
			} while (replacedDetails != contacts_details);

			// Blank entries are dropped, so an empty field produces no keys at all.
			var keys = contact_keys.Split(new[] { NAR_DELIMITER }, StringSplitOptions.None).Where(location => !string.IsNullOrWhiteSpace(location));
			var details = contacts_details.Split('\0').Where(location => !string.IsNullOrWhiteSpace(location));

			// A lone key with no details is kept only when it contains exactly three "/"
			// characters; otherwise both lists are cleared and no contacts are preselected.
			if (keys.Count() == 1 && details.Count() == 0)
			{
				if (keys.First().Count(c => Equals(c, '/')) != 3)
				{
					_connection.PluginLogger.LogWarnNormal("Contact key is formatted incorrectly and has no associated description, the field value is probably being misused to display a hint. Ignoring the value even though this will swallow the user error when there really is an issue!");

					keys = new string[] { };
					details = new string[] { };
				}
			}

			// On a count mismatch the user is warned and the loop below pairs only up to the
			// shorter list, so extra keys or details are discarded.
			if (keys.Count() != details.Count())
			{
				_connection.PluginLogger.LogWarnNormal("Selected contact key and details entries are out of sync. Truncating invalid entry");

				MessageBox.Show("Selected contact key and details entries are out of sync. Truncating invalid entry", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// Parse the key and details
			List<ContactLink> selected_contacts = new List<ContactLink>();
			// Keys and details are paired by position: the n-th key gets the n-th details string.
			for (var contact_index = 0; contact_index < Math.Min(keys.Count(), details.Count()); contact_index++)
			{
				var contactLink = new ContactLink(keys.ElementAt(contact_index));
				contactLink.Fields.AddRange(ParseKeyValuePairs(details.ElementAt(contact_index), NAR_DELIMITER));

				selected_contacts.Add(contactLink);
			}
			return selected_contacts;
		}

		/// <summary>
		/// Serializes objects based on selected contacts
		/// </summary>
		/// <param name="selected_contacts">The selected contacts.</param>
		/// <param name="contact_keys">The selected contact keys.</param>
		/// <param name="contacts_details">The selected contacts details.</param>
		private void SerializeContactSelections(IEnumerable<ContactLink> selected_contacts, out string contact_keys, out string contacts_details)
		{
			// Keys are joined with "||" and each contact's details with "|||", the same layout
			// ParseContactSelections reads back.
			contact_keys = string.Join(ENTITY_DELIMITER, selected_contacts.Select(contact => contact.EntityKey));
			// The "[Person]" or "[Company]" suffix is removed from each label before serializing.
			contacts_details = string.Join("|||", selected_contacts.Select(contact => SerializeKeyValuePairs(TrimNameTypeFilterFromKeys(contact.Fields.ToList()), NAR_DELIMITER)));
		}

		/// <summary>
		/// Splits on the delimiter and takes the parts two at a time as key and value; "a||1||b"
		/// gives ("a","1") and ("b", null), and an empty string gives one pair with key "" and
		/// value null.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, string>> ParseKeyValuePairs(string key_value_pairs, string delimiter)
		{
			var sections = key_value_pairs.Split(new string[] { delimiter }, StringSplitOptions.None).ToList();

			// Parse the placeholders into selected combos
			var pairs = new List<KeyValuePair<string, string>>();
			// Stepping by two means an odd part count leaves the final key without a value, filled
			// with null by ElementAtOrDefault.
			for (var i = 0; i < sections.Count; i += 2)
			{
				pairs.Add(new KeyValuePair<string, string>(sections[i], sections.ElementAtOrDefault(i + 1)));
			}
			return pairs;
		}

		/// <summary>
		/// Removes a trailing "[Company]" or "[Person]", in any case and with surrounding spaces,
		/// e.g. "Fax [Person]" becomes "Fax"; values are left as they are.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, string>> TrimNameTypeFilterFromKeys(IEnumerable<KeyValuePair<string, string>> key_value_pairs)
		{
			return key_value_pairs.Select(kvp => new KeyValuePair<string, string>(
				Regex.Replace(kvp.Key, @" *\[(Company|Person)\] *$", "", RegexOptions.IgnoreCase), kvp.Value));
		}

		/// <summary>
		/// Inverse of ParseKeyValuePairs: each pair becomes "key||value" and pairs are joined with
		/// the same delimiter; a null value becomes an empty string in the concatenation.
		/// </summary>
		private static string SerializeKeyValuePairs(IEnumerable<KeyValuePair<string, string>> key_value_pairs, string delimiter)
		{
			return string.Join(delimiter, key_value_pairs.Select(kvp => kvp.Key + delimiter + kvp.Value));
		}
		#endregion

	}
}
