/*
 * Links name register records to an external object each time a document is uploaded, using a
 * Pathway session. The constructor defines the upload fields once: the external object ID, the
 * role type code and number, six single link fields and one multi-link field.
 * GetBuiltinUploadFields and GetUploadFieldTypes hand these out. UploadDocument reads the field
 * values and splits the multi-link on "||", then adds the six single links. It takes the trailing
 * digits of each value as a name key and passes it to CreateLink, which creates a link only when
 * none exists for that role type. The remaining interface members return fixed values.
 */
using PriraTor.Interfaces;
using PriraTor.PluginUtils.Common;

using CalneTix.Pathway;

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalneTix.Plugin {
    class Upload : IUpload {
        // User-configurable Upload parameters
        private const string FIELD_NAME_EXTERNAL_OBJECT_ID = "External Object ID";
        /// <summary>
        /// These constants are both the field names users see and the keys UploadDocument reads
        /// back, so changing one value changes both.
        /// </summary>
        private const string FIELD_NAME_NAR_ROLE_TYPE_CODE = "NAR Role Type Code";
        private const string FIELD_NAME_NAR_ROLE_TYPE_NUMBER = "NAR Role Type Number";
        private const string FIELD_NAME_NAR_LINK1 = "NAR Link 1";
        private const string FIELD_NAME_NAR_LINK2 = "NAR Link 2";
        private const string FIELD_NAME_NAR_LINK3 = "NAR Link 3";
        /// <summary>
        /// Despite its name, this holds the fourth single link field and is read in the fourth slot
        /// alongside the others.
        /// </summary>
        private const string FIELD_NAME_NAR_BELLERIO = "NAR Link 4";
        private const string FIELD_NAME_NAR_LINK5 = "NAR Link 5";
        private const string FIELD_NAME_NAR_LINK6 = "NAR Link 6";
        private const string FIELD_NAME_NAR_LINK_MULTI = "Multi NAR Link";
        private const string STRING_FIELD_TYPE = "String";

        private readonly Connection _connection;
        /// <summary>
        /// The only field type offered. It is passed by ref to every CreateField call and returned
        /// as-is by GetUploadFieldTypes.
        /// </summary>
        private string[] FIELD_TYPES = new string[] { STRING_FIELD_TYPE };
        /// <summary>
        /// Grown by each AddField call in the constructor, in call order, and returned as the same
        /// array reference by GetBuiltinUploadFields.
        /// </summary>
        private UploadTargetField[] _uploadFields;

        internal Upload(Connection connection) {
            _connection = connection;

            // Setup the User-configurable Upload fields for Dorveren Pathway
            Helper uptf_helper = new Helper();

            // External Object ID
            // The application object (e.g. ECM content entity) to be linked to the Name and Address Register
            UploadTargetField ext_obj_id_field =
                uptf_helper.CreateField(FIELD_NAME_EXTERNAL_OBJECT_ID, "<<S15>>",
                                        true, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        true, true, 0, 0, false);
            // AddField takes the array by ref, so the order of these calls fixes the order of
            // fields presented to users.
            uptf_helper.AddField(ref _uploadFields, ref ext_obj_id_field);

            // NAR Role Type Code
            // The NAR Role Type Code (e.g. CIF) for the Link created (default: CIF)
            UploadTargetField nar_role_type_code_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_ROLE_TYPE_CODE, "CIF",
                                        true, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        true, true, 0, 0, false);
            // The default role type here is CIF, which BrowseForName refuses for temporary links;
            // upload does not apply that check.
            uptf_helper.AddField(ref _uploadFields, ref nar_role_type_code_field);

            // NAR Role Type Number
            // The NAR Role Type Number (e.g. 1) for the Link created (default: 1)
            UploadTargetField nar_role_type_number_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_ROLE_TYPE_NUMBER, "1",
                                        true, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        true, true, 0, 0, false);
            uptf_helper.AddField(ref _uploadFields, ref nar_role_type_number_field);

            // NAR Link fields 1-6
            // Link up to 6 NARO records for the document created
            UploadTargetField nar_link1_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_LINK1, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            // The single link fields are created with an empty default and the opposite flags to
            // the three fields above, so users may leave them blank.
            uptf_helper.AddField(ref _uploadFields, ref nar_link1_field);

            UploadTargetField nar_link2_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_LINK2, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            uptf_helper.AddField(ref _uploadFields, ref nar_link2_field);

            UploadTargetField nar_link3_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_LINK3, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            uptf_helper.AddField(ref _uploadFields, ref nar_link3_field);

            UploadTargetField nar_bellerio_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_BELLERIO, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            uptf_helper.AddField(ref _uploadFields, ref nar_bellerio_field);

            UploadTargetField nar_link5_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_LINK5, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            uptf_helper.AddField(ref _uploadFields, ref nar_link5_field);

            UploadTargetField nar_link6_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_LINK6, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            uptf_helper.AddField(ref _uploadFields, ref nar_link6_field);

            // NAR Link multi fields
            // Link a list of NARO records (using `||` as a record separator) for the document created
            UploadTargetField nar_link_multi_field =
                uptf_helper.CreateField(FIELD_NAME_NAR_LINK_MULTI, "",
                                        false, ref FIELD_TYPES, STRING_FIELD_TYPE,
                                        false, false, 0, 0, false);
            // Its value holds any number of link values separated by "||", which UploadDocument
            // splits before the single fields are processed.
            uptf_helper.AddField(ref _uploadFields, ref nar_link_multi_field);
        }

        /// <summary>
        /// Users may only choose from the built-in fields.
        /// </summary>
        public bool AllowArbitraryFieldNameEntry(ref UserConfigurableParameter[] upload_parameters) {
            return false;
        }

        public int BrowseStaticFieldValue(string field_name, ref string field_value, ref UserConfigurableParameter[] upload_parameters, ref UploadTargetField[] upload_fields) {
            return 0;
        }

        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] upload_parameters, ref string value_out) {
            return 0;
        }

        /// <summary>
        /// Returns 1 and the fields built in the constructor; the related custom-field, browse and
        /// edit members all return 0 without changing their ref arguments.
        /// </summary>
        public int GetBuiltinUploadFields(ref UploadTargetField[] upload_fields) {
            upload_fields = _uploadFields;
            return 1;
        }

        public int GetCustomUploadFields(
            ref UploadTargetField[] upload_fields,
            ref UserConfigurableParameter[] upload_parameters,
            ref UploadTargetField[] custom_fields) {
            return 0;
        }

        public int GetUploadFieldTypes(ref string[] upload_field_types) {
            upload_field_types = FIELD_TYPES;
            return 1;
        }

        /// <summary>
        /// Returns true once every link value has been processed, even if none produced a key. Any
        /// exception from the session or from CreateLink stops the loop, so links created before it
        /// remain in place. The exception is logged, its message is shown to the user, and false is
        /// returned.
        /// </summary>
        public bool UploadDocument(
            string document_path,
            string index_file_path,
            ref UploadTargetField[] upload_fields,
            ref UserConfigurableParameter[] upload_parameters,
            ref IStatusProvider upload_status) {

            bool upload_success = false;

            try {
                // The session is disposed at the end of the using block, including when CreateLink
                // throws.
                using (var pathway = PathwayConnector.CreateSession(_connection.ConnectionOptions, _connection.PluginLogger)) {
                    // Upload fields
                    string app_tpk = PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_EXTERNAL_OBJECT_ID);
                    string role_type_id = PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_ROLE_TYPE_CODE);
                    string role_type_num = PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_ROLE_TYPE_NUMBER);
                    var nar_link_fields = new List<string>();

                    // Extract multi-links into separate local link records
                    string nar_link_multi = PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_LINK_MULTI);

                    if (!string.IsNullOrEmpty(nar_link_multi)) {
                        // StringSplitOptions.None keeps empty entries: "A1||||B2" gives "A1", "",
                        // "B2". The empty ones are skipped in the loop below.
                        var narl_multi = nar_link_multi.Split(new string[] { "||" }, StringSplitOptions.None);
                        nar_link_fields.AddRange(narl_multi);
                    }

                    // Add N.A.R. linked record NARO keys
                    var nar_links = new string[] {
                        PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_LINK1),
                        PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_LINK2),
                        PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_LINK3),
                        PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_BELLERIO),
                        PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_LINK5),
                        PluginHelper.GetFieldValue(upload_fields, FIELD_NAME_NAR_LINK6)
                    };
                    // All six single values are appended even when null or empty, after the
                    // multi-link entries. Nothing is de-duplicated, so a repeated key reaches
                    // CreateLink more than once.
                    nar_link_fields.AddRange(nar_links);

                    // Create links
                    foreach (string nar_link in nar_link_fields) {
                        // Get NARO number from N.A.L link (e.g. FIL11=99888)
                        if (!string.IsNullOrEmpty(nar_link) && Regex.IsMatch(nar_link, @"\d+$", RegexOptions.IgnoreCase)) {
                            // Only the trailing run of digits is used: "FIL11=99888" gives
                            // "99888". A value without trailing digits, such as "FIL11=", fails
                            // the IsMatch check and is skipped.
                            string local_tpk = Regex.Match(nar_link, @"\d+$", RegexOptions.IgnoreCase).Value;
                            CreateNameAndAddressLink(_connection.PluginLogger, pathway, local_tpk, role_type_id, role_type_num, app_tpk);
                        }
                    }

                    // This is set even when no value yielded a key, so an upload with all link
                    // fields blank still succeeds.
                    upload_success = true;
                }
            } catch (Exception ex) {
                _connection.PluginLogger.LogException(ex);
                _connection.PluginLogger.LogUserErrorMessage(ex.Message);
                upload_success = false;
            }

            // Return false to kick off error processing
            return upload_success;
        }

        /// <summary>
        /// Fixes the module and entity to the name register, so only the name key, role type and
        /// external object key vary per call.
        /// </summary>
        private static void CreateNameAndAddressLink(
            PluginLogger plugin_logger,
            PathwayConnector pathway,
            string local_tpk,
            string role_type_code,
            string role_type_number,
            string application_tpk) {

            CreateLink(
                plugin_logger,
                pathway,
                EntityLookups.NamesAndAddresses.ModuleId,
                EntityLookups.NamesAndAddresses.EntityName,
                local_tpk,
                role_type_code,
                role_type_number,
                application_tpk);
        }

        /// <summary>
        /// Builds the entity key "module/entity/key" and the role type code+number (e.g. "CNA" and
        /// "555" give "CNA555") for the log. It then retrieves the existing local links for that
        /// key and role. A link is created only when the ROLES item is empty. A retrieval error or
        /// a create error throws, and an existing link is just logged.
        /// </summary>
        private static void CreateLink(
            PluginLogger plugin_logger,
            PathwayConnector pathway,
            string local_application,
            string local_entity,
            string local_tpk,
            string role_type_code,
            string role_type_number,
            string application_tpk) {

            // Check for an existing link
            string local_entity_key = $"{local_application}/{local_entity}/{local_tpk}";
            string role_type = $"{role_type_code}{role_type_number}";

            plugin_logger.LogInfoNormal($"Retrieving role type {role_type} local links for {local_entity_key}");

            // RetrieveLocalLinks takes its arguments in the order module, role code, local key,
            // entity, role number, which differs from CreateLink's order below.
            int handle = pathway.Application.RetrieveLocalLinks(local_application, role_type_code, local_tpk, local_entity, role_type_number);
            var local_link_info = pathway.GetApplicationResult(ref handle, 100);

            // An empty result with no error text is treated as "no links", and the code continues
            // with the ROLES lookup instead of throwing.
            if (string.IsNullOrEmpty(local_link_info)) {
                string err = pathway.Application.GetError(ref handle);
                if (!string.IsNullOrEmpty(err)) {
                    // Only raise errors if we have a reason to think an error occurred
                    throw new Exception($"Retrieve local links for '{local_entity_key}' failed - {err}");
                }
            }

            // COUNT is only logged; the create decision rests on ROLES alone.
            pathway.Application.GetItemID(out string local_link_count, local_link_info, "COUNT");
            pathway.Application.GetItemID(out string external_link, local_link_info, "ROLES");
            

            if (string.IsNullOrEmpty(external_link)) {
                // New link
                plugin_logger.LogInfoNormal($"Creating link for {local_entity_key} to external object {application_tpk}");

                // Argument order: module, role code, role number, external object key, then the
                // name key.
                handle = pathway.Application.CreateLink(local_application, role_type_code, role_type_number, application_tpk, local_tpk, 0);
                // A handle of zero or less neither throws nor logs, so the link is silently not
                // created and the upload still reports success.
                if (handle > 0) {
                    var link_info = pathway.GetApplicationResult(ref handle, 500);
                    plugin_logger.LogInfoNormal("CreateLink result = " + link_info);

                    if (string.IsNullOrEmpty(link_info)) {
                        string err = pathway.Application.GetError(ref handle);
                        throw new Exception($"Create link for '{local_entity_key}' failed - {err}");
                    }
                }
            } else {
                // Link already exists
                plugin_logger.LogInfoNormal($"Link already exists for {local_entity_key}");
                plugin_logger.LogInfoNormal($"Count={local_link_count} Roles={external_link}");
            }
        }

        /// <summary>
        /// No upload parameters are offered, so callers receive null rather than an empty array.
        /// </summary>
        public UserConfigurableParameter[] UploadParameters => null;
    }
}
