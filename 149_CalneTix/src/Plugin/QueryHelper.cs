/*
 * Browses the name register through a Pathway session so a user can pick a name, then pulls the
 * chosen name's details out of the result. BrowseForName checks the role type and temporary key,
 * shows the application and creates a temporary link. It reads the name key and name type from the
 * link result, then passes the returned name info to GetFieldValuesFromNameInfo. In its finally
 * block it deletes the link whenever a name key was obtained. ParseNameInfoToXml turns the list
 * text into an XML tree, which SelectNodeByNameOrPath and GetFieldValueByNameOrPath search by
 * element name or by a three-part list path.
 */
using PriraTor.PluginUtils.Common;

using CalneTix.Pathway;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace CalneTix.Plugin {
    internal class QueryHelper {
        /// <summary>
        /// Field names that GetFieldValuesFromNameInfo handles specially instead of looking them up
        /// directly in the name info XML.
        /// </summary>
        private static class NarFieldNames {
            public const string NAR_TYPE = "NTYPE";
            public const string COMPANY_NAME = "COMPNAME";
            public const string SURNAME = "SURNAME";
        }

        /// <summary>
        /// Only its PluginLogger is used here, for progress, error and user messages.
        /// </summary>
        private readonly Connection _connection;

        internal QueryHelper(Connection connection) {
            _connection = connection;
        }

        /// <summary>
        /// Maps each requested field name to a value taken from the parsed name info. NTYPE is
        /// filled from entity_type rather than from the XML. For a company, SURNAME is filled from
        /// COMPNAME. Any other name is looked up as given, and a field that is not found is stored
        /// as null. Example: for a Company with names {"SURNAME","NTYPE","SURNAME"}, the result is
        /// {SURNAME: the COMPNAME text, NTYPE: "Company"}; the second SURNAME is skipped.
        /// </summary>
        private Dictionary<string, string> GetFieldValuesFromNameInfo(NameEntityTypes entity_type, IEnumerable<string> field_names, string name_info) {
            XDocument info_xml = ParseNameInfoToXml(message => _connection.PluginLogger.LogInfoNormal(message), name_info);
            _connection.PluginLogger.LogInfoDetail("Name Info XML = " + info_xml.ToString());
            // The CurrentCulture comparer is case-sensitive, so "surname" and "SURNAME" are
            // separate keys, and only the exact constant spellings reach the special cases below.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.CurrentCulture);
            foreach (var field_name in field_names) {
                // Repeated names are skipped here, because Dictionary.Add would throw on a
                // duplicate key.
                if (!values.ContainsKey(field_name)) {
                    switch (field_name) {
                        case NarFieldNames.NAR_TYPE:
                            // For an entity type other than Person or Company, no NTYPE entry is
                            // added at all, so callers must not expect the key to be present.
                            switch (entity_type) {
                                case NameEntityTypes.Person:
                                    values.Add(field_name, "Person");
                                    break;
                                case NameEntityTypes.Company:
                                    values.Add(field_name, "Company");
                                    break;
                            }
                            break;
                        case NarFieldNames.SURNAME:
                            switch (entity_type) {
                                case NameEntityTypes.Person:
                                    values.Add(field_name, GetFieldValueByNameOrPath(info_xml, field_name));
                                    break;
                                case NameEntityTypes.Company:
                                    // The company name is stored under the SURNAME key, so callers
                                    // read one field for both kinds of name.
                                    values.Add(field_name, GetFieldValueByNameOrPath(info_xml, NarFieldNames.COMPANY_NAME));
                                    break;
                            }
                            break;
                        default:
                            // GetFieldValueByNameOrPath returns null for an absent field, so the
                            // key is still added, with a null value.
                            values.Add(field_name, GetFieldValueByNameOrPath(info_xml, field_name));
                            break;
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Resolves a field reference to an element. A plain name matches the first element with
        /// that name anywhere in the document. A path "list/id/child", for example "ADDR/2/CITY",
        /// matches list elements whose id attribute equals the middle part, then takes the first
        /// descendant with the last name. A null or empty reference returns null.
        /// </summary>
        private static XElement SelectNodeByNameOrPath(XDocument info_xml, string field_name_or_path) {
            if (string.IsNullOrEmpty(field_name_or_path)) {
                return null;
            } else if (!field_name_or_path.Contains('/')) {
                // Selects the first child node by name
                return info_xml.Descendants(field_name_or_path).FirstOrDefault();
            } else {
                // Selects a child node by path (list node / list id / child node name)
                var field_name_parts = field_name_or_path.Split(new char[] { '/' });
                // The split array is indexed at 0 to 2, so a path with fewer than three parts
                // throws ArgumentOutOfRangeException, and any parts after the third are ignored.
                string list_node_name = field_name_parts.ElementAt(0);
                string primary_node_id = field_name_parts.ElementAt(1);
                string secondary_node_name = field_name_parts.ElementAt(2);

                return info_xml.Descendants(list_node_name)
                    .Where(node => node.Attributes("id").Any(attribute => attribute.Value == primary_node_id))
                    .Descendants(secondary_node_name)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the id attribute when the element has one, otherwise its text. XElement.Value
        /// concatenates the text of all descendants. Returns null when no element matches. Every
        /// run of CR/LF characters becomes a single space, so "Line1\r\n\r\nLine2" yields "Line1
        /// Line2".
        /// </summary>
        private static string GetFieldValueByNameOrPath(XDocument info_xml, string field_name_or_path) {
            var node = SelectNodeByNameOrPath(info_xml, field_name_or_path);
            if (node != null) {
                string value = null;
                // ParseNameInfoToXml adds id only for items with a ListIndex, so list entries
                // yield their index code rather than their display text.
                if (node.Attributes("id").Count() > 0) {
                    // Attribute value (e.g. <NTYPE_24_0 id="C">Company</NTYPE_24_0> => C)
                    value = node.Attributes("id").FirstOrDefault()?.Value;
                } else {
                    // Text node value (no child nodes and no attributes)
                    value = node.Value;
                }

                return Regex.Replace(value.NonNull(), @"[\n\r]+", " ");
            } else {
                // Field doesn't exist in Name Info 
                return null;
            }
        }

        /// <summary>
        /// Builds an XDocument under a "root" element from the list text. Each item becomes an
        /// element named after its Key. A non-empty ListIndex becomes an id attribute, and a
        /// SubList is nested recursively. Otherwise a non-empty Value becomes the element's text.
        /// XElement throws if a Key is not a valid XML name.
        /// </summary>
        internal static XDocument ParseNameInfoToXml(Action<string> log_func, string pathway_string) {
            void AppendItemsTo(IEnumerable<Pathway.UnifaceItem> items, XElement target) {
                foreach (var item in items) {
                    var node = new XElement(item.Key);

                    if (!string.IsNullOrEmpty(item.ListIndex)) {
                        node.Add(new XAttribute("id", item.ListIndex));
                    }

                    // A sublist takes precedence, so the Value of an item that also has a sublist
                    // is not written to the XML.
                    if (item.SubList != null) {
                        AppendItemsTo(item.SubList, node);
                    } else if (!string.IsNullOrEmpty(item.Value)) {
                        node.SetValue(item.Value);
                    }

                    target.Add(node);
                }
            }

            var root = new XElement("root");
            var xml = new XDocument(root);
            var name_items = Pathway.UnifaceListReader.ReadText(pathway_string);

            AppendItemsTo(name_items, root);

            return xml;
        }


        /// <summary>
        /// Returns 1 when a name was picked and its fields were read. It returns -1 for a rejected
        /// role type, a missing temporary key, a CreateLink error or a failed link deletion. It
        /// returns 0 otherwise: no handle, a failed GetItem, no CNAIDTY item, or a caught
        /// exception. The out values are set to null/Person first, so they hold those defaults on
        /// every failure path.
        /// </summary>
        internal int BrowseForName(
            Pathway.PathwayConnector pathway,
            string role_type_id,
            string role_type_num,
            string temporary_link_key,
            IEnumerable<string> field_names,
            out string module_entity_key,
            out NameEntityTypes entity_type,
            out Dictionary<string,string> field_values) {

            int result = 0;
            module_entity_key = null;
            entity_type = NameEntityTypes.Person;
            field_values = null;

            // The comparison ignores case, so "cif" is rejected as well.
            if (string.Equals(role_type_id, "CIF", StringComparison.CurrentCultureIgnoreCase)) {
                // Ignore the system-assigned CIF role type as creating an Application link will
                // trigger update events to external systems (e.g. ECM-Finance SAP Vendor Invoice)
                _connection.PluginLogger.LogWarnNormal("System-assigned CIF role type should not be used for temporary name roles as it will trigger updates to external systems");
                _connection.PluginLogger.LogUserErrorMessage($"Role type {role_type_id}{role_type_num} should not be used for temporary name roles as it will trigger updates to external systems. Use a user-defined role type instead such as CNA555 - the role type number should be between 99 and 1000");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(temporary_link_key)) {
                _connection.PluginLogger.LogWarnNormal("Temporary link key is required to browse for name");
                _connection.PluginLogger.LogUserErrorMessage("Temporary link key is required to browse for name");
                return -1;
            }

            _connection.PluginLogger.LogInfoNormal($"Browsing Name and Address Register: RoleType={role_type_id} RoleTypeNum={role_type_num} ApplicationTpk={temporary_link_key}");

            pathway.ShowApplication();
            // Starts empty so that no name key is passed to CreateLink. It is filled only by the
            // TPKCNAIDTY lookup, and the finally block uses its emptiness to decide whether there
            // is a link to delete.
            string name_tpk = "";

            // A handle of zero or less skips the whole result block, leaving result at 0.
            int handle = pathway.Application.CreateLink(Pathway.EntityLookups.NamesAndAddresses.ModuleId, role_type_id, role_type_num, temporary_link_key, name_tpk, 1);

            try {
                if (handle > 0) {
                    // The handle is passed by ref, so the value later given to GetError is
                    // whatever GetApplicationResult leaves in it.
                    var link_info = pathway.GetApplicationResult(ref handle, 500);
                    _connection.PluginLogger.LogInfoNormal("CreateLink result = " + link_info);

                    if (string.IsNullOrEmpty(link_info)) {
                        string err = pathway.Application.GetError(ref handle);
                        _connection.PluginLogger.LogErrorSevere($"CreateLink Error: {err}");
                        _connection.PluginLogger.LogUserErrorMessage($"CreateLink Error: {err}");
                        return -1;
                    }

                    string value_out;

                    // The first item of the link result is the name info list that is later parsed
                    // for the field values, and it also carries the CNAIDTY item.
                    int get_item_status = pathway.Application.GetItem(out value_out, link_info, 1);
                    _connection.PluginLogger.LogInfoNormal($"GetItem Status= {get_item_status} ValueOut={value_out}");

                    if (get_item_status > 0) {
                        string name_id_type = "";
                        get_item_status = pathway.Application.GetItemID(out name_id_type, value_out, "CNAIDTY");
                        _connection.PluginLogger.LogInfoNormal($"GetItemID Status= {get_item_status} ValueOut={name_id_type}");

                        // Both the status and the item must be present. The name key, name type
                        // and module key are all read from this CNAIDTY content. The module key
                        // has the form ModuleId/EntityName/name_tpk, so a name key of 123 gives
                        // ".../.../123".
                        if (get_item_status > 0 && !string.IsNullOrEmpty(name_id_type)) {
                            // Get the record key for the name
                            get_item_status = pathway.Application.GetItemID(out name_tpk, name_id_type, "TPKCNAIDTY");

                            // Setup the module entity key for the name
                            module_entity_key =
                                Pathway.EntityLookups.NamesAndAddresses.ModuleId + "/" +
                                Pathway.EntityLookups.NamesAndAddresses.EntityName + "/" +
                                name_tpk;

                            // Get the name type (C=Company, P=Person)
                            string name_type = null;
                            get_item_status = pathway.Application.GetItemID(out name_type, name_id_type, "NAMETYPE");

                            // Set the entity name type enumeration
                            switch (name_type?.ToUpperInvariant()) {
                                // The type is upper-cased first, so "c" also selects Company;
                                // null, "P" or any other value falls through to Person.
                                case "C":
                                    entity_type = NameEntityTypes.Company;
                                    break;
                                case "P":
                                default:
                                    entity_type = NameEntityTypes.Person;
                                    break;
                            }

                            _connection.PluginLogger.LogInfoNormal($"Getting field values from info: NameKey={name_tpk} NameType={entity_type}");

                            // Extract the relevant field values from the name info returned
                            field_values = GetFieldValuesFromNameInfo(entity_type, field_names, value_out);

                            // This success can still become -1 in the finally block if deleting
                            // the temporary link fails.
                            result = 1;
                        }
                    }
                } 
            } catch (Exception ex) {
                // Exceptions are logged and not rethrown, so result keeps whatever value it had,
                // normally 0.
                _connection.PluginLogger.LogException(ex);
            } finally {
                // Remove the temporary link
                _connection.PluginLogger.LogInfoNormal($"Name Key: {name_tpk}");

                // The link is deleted only when a name key was obtained; if CreateLink produced a
                // link but no key was read, no delete is attempted.
                if (!string.IsNullOrEmpty(name_tpk)) {
                    // Delete the Application link
                    _connection.PluginLogger.LogInfoNormal($"Deleting link: RoleType={role_type_id} RoleTypeNum={role_type_num} ApplicationTpk={temporary_link_key} LocalTpk={name_tpk}");

                    // The delete uses the same module, role type, role number and temporary key as
                    // the create, plus the name key that was read.
                    handle = pathway.Application.DeleteLink(Pathway.EntityLookups.NamesAndAddresses.ModuleId, role_type_id, role_type_num, temporary_link_key, name_tpk);

                    if (handle > 0) {
                        var delete_info = pathway.GetApplicationResult(ref handle, 500);
                        _connection.PluginLogger.LogInfoNormal("DeleteLink result = " + delete_info);

                        // An empty delete result turns the return value into -1 even after a
                        // successful browse, while field_values and module_entity_key stay filled.
                        if (string.IsNullOrEmpty(delete_info)) {
                            string err = pathway.Application.GetError(ref handle);
                            _connection.PluginLogger.LogErrorSevere($"DeleteLink Error: {err}");
                            _connection.PluginLogger.LogUserErrorMessage($"DeleteLink Error: {err}");

                            // Return a -ve number to indicate link deletion failure
                            result = -1;
                        }
                    }
                }
            }

            // This line is reached only after the try/finally completes without an early return.
            pathway.HideApplication();
            return result;
        }
    }
}
