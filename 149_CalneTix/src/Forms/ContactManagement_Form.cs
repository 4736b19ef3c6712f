using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Forms;
using CalneTix.Pathway;
using CalneTix.Plugin;

namespace CalneTix.Forms
{
    internal partial class ContactManagement_Form : BaseForm
    {
        /// <summary>
        /// Pathway connector.
        /// </summary>
        private PathwayConnector _pathway;
        /// <summary>
        /// Plugin connector.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Role type ID.
        /// </summary>
        private string _roleTypeId;
        /// <summary>
        /// Role type number.
        /// </summary>
        private string _roleTypeNumber;
        /// <summary>
        /// Temporary contact key.
        /// </summary>
        private string _temporaryLinkKey;
        /// <summary>
        /// Formatting of the Contact Details fields.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> _detailsFormatKeyValuePairs;
        /// <summary>
        /// Whether to prompt user for contact type.
        /// </summary>
        private bool _promptForContactType;

        /// <summary>
        /// Name of the column for storing contact type.
        /// </summary>
        private const string CONTACT_TYPE_COLUMN = "ContactType_Column";

        /// <summary>
        /// NAR field delimiter.
        /// </summary>
        private const string NAR_FIELD_DELIMITER = "||";
        /// <summary>
        /// NAR record delimiter.
        /// </summary>
        private const string NAR_RECORD_DELIMITER = "|||";

        /// <summary>
        /// String for indicating that a field is for a company.
        /// </summary>
        private const string COMPANY_TYPE = "Company";
        /// <summary>
        /// String for indicating that a field is for a person.
        /// </summary>
        private const string PERSON_TYPE = "Person";

        /// <summary>
        /// Tag for matching fields for companies.
        /// </summary>
        private const string COMPANY_TYPE_TAG = "[" + COMPANY_TYPE + "]";
        /// <summary>
        /// Tag for matching fields for persons.
        /// </summary>
        private const string PERSON_TYPE_TAG = "[" + PERSON_TYPE + "]";

        /// <summary>
        /// Type column name for NAR.
        /// </summary>
        private const string TYPE_FIELD_NAME = "Type";

        /// <summary>
        /// Type column value for company type.
        /// </summary>
        private const string COMPANY_TYPE_FIELD_NAME = PERSON_TYPE_TAG;

        /// <summary>
        /// Contact type field name.
        /// </summary>
        private const string CONTACT_TYPE = "ContactType";

        /// <summary>
        /// Contact management constructor.
        /// </summary>
        /// <param name="connection">Connection plugin.</param>
        /// <param name="pathway">Pathway connector.</param>
        internal ContactManagement_Form(Connection connection, PathwayConnector pathway)
            :base(connection.PluginSettings, connection.PluginLogger)
        {
            _connection = connection;
            _pathway = pathway;

            InitializeComponent();
        }

        /// <summary>
        /// Handles all the events surrounding contact management (adding, deleting, editing)
        /// </summary>
        /// <param name="role_type_id">Role type ID.</param>
        /// <param name="role_type_num">Role type number.</param>
        /// <param name="temporary_link_key">Temporary link key.</param>
        /// <param name="prompt_for_contact_type">Prompt for contact type.</param>
        /// <param name="details_format_key_value_pairs">Details format key value pairs.</param>
        /// <param name="allow_create_customer_service_request">Whether to allow the creation of Customer Service Requests.</param>
        /// <param name="selected_contacts">List of contact links to return.</param>
        /// <returns>Result of form dialog.</returns>
        internal DialogResult ShowLinksManagementForm(string role_type_id, string role_type_num, string temporary_link_key, bool prompt_for_contact_type, IEnumerable<KeyValuePair<string, string>> details_format_key_value_pairs, bool allow_create_customer_service_request, ref IEnumerable<ContactLink> selected_contacts)
        {
            // These must be set before SetupGrid, which reads the details formats and the prompt
            // flag to build the columns.
            _roleTypeId = role_type_id;
            _roleTypeNumber = role_type_num;
            _temporaryLinkKey = temporary_link_key;
            _detailsFormatKeyValuePairs = details_format_key_value_pairs;
            _promptForContactType = prompt_for_contact_type;

            SetupGrid(selected_contacts);

            // The caller's contacts are replaced only on OK. On Cancel or close, the ref argument
            // keeps the value it came in with.
            var form_result = ShowDialog();
            if(form_result == DialogResult.OK)
            {
                selected_contacts = GetSelectedContacts();
            }

            return form_result;
        }

        /// <summary>
        /// Initialise the grid with existing contact links and column setup.
        /// </summary>
        /// <param name="selected_contacts">Currently selected contacts.</param>
        private void SetupGrid(IEnumerable<ContactLink> selected_contacts)
        {
            _pluginLogger.LogInfoNormal("Setting up grid");

            // Fill mode shares the grid width among the columns added below, so the number of
            // detail formats sets each column's width.
            Links_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            foreach(var kvp in _detailsFormatKeyValuePairs)
            {
                // The format key is both the column name and the header text.
                // IsFieldValidForNameType later reads the header text to skip [Company] or
                // [Person] columns when filling a row.
                Links_DataGridView.Columns.Add(kvp.Key, kvp.Key);
            }

            if (_promptForContactType)
            {
                // This column is added after all detail columns so that it lines up with the
                // ContactType field, which CreateContactLink appends after the detail fields.
                Links_DataGridView.Columns.Add(CONTACT_TYPE_COLUMN, CONTACT_TYPE);
            }

            // A null list opens the dialog with an empty grid.
            if (selected_contacts != null)
            {
                foreach (var contact_link in selected_contacts)
                {
                    var name_type = GetNameTypeFromContactFields(contact_link);

                    AddContactLinkToGrid(contact_link, name_type);
                }
            }
        }

        /// <summary>
        /// Opens the Name management pane to add a new name.
        /// </summary>
        private void AddName_Button_Click(object sender, EventArgs e)
        {
            AddName();
        }

        private void AddName()
        {
            var contact_type = "";

            // If the user cancels the contact type prompt, nothing is added and the name browser
            // is never opened.
            if (_promptForContactType && !GetContactType(out contact_type))
            {
                return;
            }

            var qry_helper = new QueryHelper(_connection);

            // Each field named in a format placeholder is requested once. For example, the formats
            // "{Surname}, {GivenName}" and "{Surname}" ask for Surname and GivenName.
            var field_names = _detailsFormatKeyValuePairs
                .SelectMany(kvp => ExtractLookupFieldNamesFromValueFormat(kvp.Value.NonNull()))
                .Where(field => !string.IsNullOrWhiteSpace(field))
                .Distinct(StringComparer.CurrentCulture);

            // Only result 1 adds a contact. Any other result leaves the grid unchanged.
            switch (qry_helper.BrowseForName(_pathway, _roleTypeId, _roleTypeNumber, _temporaryLinkKey, field_names, out var name_key, out var name_type, out var field_values))
            {
                case 1:

                    // Got a name record
                    _pluginLogger.LogInfoNormal($"NAR Field Values: {string.Join(", ", field_values.Select(kvp => $"{kvp.Key}='{kvp.Value}'"))}");

                    var contact_link = CreateContactLink(name_key, name_type, contact_type, field_values);

                    // Check if contact is linked already
                    IEnumerable<ContactLink> existing_contacts = GetSelectedContacts();
                    foreach (var existing_contact in existing_contacts)
                    {
                        if (string.Equals(existing_contact.EntityKey, contact_link.EntityKey, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Name key matches; but now check if the contact type is a match as well. A single contact can be linked
                            // to a record multiple times with different labels (contact types). If prompting the contact type is disabled,
                            // then we don't need to expect a match for the contact type.
                            existing_contact.Fields.TryGetValue(CONTACT_TYPE, out var existing_contact_type);
                            if (string.Equals(existing_contact_type, contact_type, StringComparison.CurrentCultureIgnoreCase) || !_promptForContactType)
                            {
                                MessageBox.Show(this, contact_link.EntityKey + " is already linked", "Duplicate Contact Link", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    AddContactLinkToGrid(contact_link, name_type);

                    break;
            }
        }

        /// <summary>
        /// Creates a new contact link record.
        /// </summary>
        /// <param name="module_entity_key">Module entity key.</param>
        /// <param name="name_type">Name type.</param>
        /// <param name="contact_type">Contact type.</param>
        /// <param name="field_values">Field and field value pairs.</param>
        /// <returns>Contact link record.</returns>
        private ContactLink CreateContactLink(string module_entity_key, NameEntityTypes name_type, string contact_type, Dictionary<string, string> field_values)
        {
            // Detail fields are added only for formats that are valid for this name type, so a
            // Person link never holds [Company] fields. AddContactLinkToGrid relies on this when
            // it skips columns.
            var contact_link = new ContactLink(module_entity_key);

            // Use the format supplied for Details field
            foreach(var kvp in _detailsFormatKeyValuePairs)
            {
                if(IsFieldValidForNameType(kvp.Key, name_type))
                {
                    contact_link.Fields.Add(kvp.Key, ReplaceFieldNamePlaceholders(kvp.Value, field_values));
                }
            }

            // The prompted type is stored only when it is non-empty and no detail format is itself
            // named ContactType. Adding the key twice would throw.
            if (_promptForContactType && !string.IsNullOrEmpty(contact_type) && !contact_link.Fields.ContainsKey(CONTACT_TYPE))
            {
                contact_link.Fields.Add(CONTACT_TYPE, contact_type);
            }

            return contact_link;
        }

        /// <summary>
        /// Returns the text between each pair of braces. "{}" and an unclosed "{" yield nothing,
        /// and braces cannot nest.
        /// </summary>
        private static IEnumerable<string> ExtractLookupFieldNamesFromValueFormat(string value_format)
        {
            return Regex.Matches(value_format, @"\{(?<field>[^\}]+)\}").Cast<Match>().Select(match => match.Groups["field"].Value);
        }

        private static string ReplaceFieldNamePlaceholders(string value_format, IEnumerable<KeyValuePair<string, string>> field_values)
        {
            // Each {field} is replaced by its value and the text outside the braces is kept. With
            // Surname=A and GivenName=B, "{Surname}, {GivenName}" becomes "A, B".
            return Regex.Replace(value_format, @"\{(?<field>[^\}]+)\}", match =>
            {
                var field_name = match.Groups["field"].Value;
                // The name match is case-sensitive. When no key matches, FirstOrDefault gives a
                // default pair whose Value is null, which becomes an empty string below.
                var field_value = field_values.FirstOrDefault(kvp => string.Equals(kvp.Key, field_name, StringComparison.CurrentCulture)).Value;

                return field_value ?? "";
            });
        }

        /// <summary>
        /// Converts the contents of the grid view into a list of links.
        /// </summary>
        /// <returns>List of links.</returns>
        private IEnumerable<ContactLink> GetSelectedContacts()
        {
            var contacts = new List<ContactLink>();
            foreach(DataGridViewRow row in Links_DataGridView.Rows)
            {
                // Every row carries its ContactLink in Tag, set when it was added. The grid does
                // not allow user-added rows, so no row lacks a tag.
                contacts.Add((ContactLink) row.Tag);
            }

            return contacts;
        }

        /// <summary>
        /// Adds a contact link to the grid.
        /// </summary>
        /// <param name="contact_link">Link to add.</param>
        /// <param name="name_type">Contact's name type.</param>
        private void AddContactLinkToGrid(ContactLink contact_link, NameEntityTypes name_type)
        {
            _pluginLogger.LogInfoNormal($"Adding contact link to grid: NameKey={contact_link.EntityKey} NameType={name_type}");

            var rowIndex = Links_DataGridView.Rows.Add();
            var row = Links_DataGridView.Rows[rowIndex];

            // The tag, not the cell text, is what GetSelectedContacts returns. The cells are for
            // display only.
            row.Tag = contact_link;

            var col_index = 0;

            // Fields are placed in enumeration order against the columns in the order they were
            // added. Type-invalid fields were already left out by CreateContactLink, so the
            // columns skipped here match the fields that are missing.
            foreach (var kvp in contact_link.Fields)
            {
                // Fields may be hidden if they are not valid for the type (i.e. fields with [Company] tag)
                while (col_index < Links_DataGridView.ColumnCount && !IsFieldValidForNameType(Links_DataGridView.Columns[col_index].HeaderText, name_type))
                {
                    col_index++;
                }

                // Fields beyond the last column are not shown but stay in the tagged link.
                if (col_index < Links_DataGridView.ColumnCount)
                {
                    _pluginLogger.LogInfoNormal($"Setting column '{Links_DataGridView.Columns[col_index].HeaderText}' = '{kvp.Value}'");
                    row.Cells[col_index].Value = kvp.Value;
                }

                // Moves past the column just filled so the next field goes to the following valid
                // column.
                col_index++;
            }
        }

        /// <summary>
        /// Get name type from the contact field values.
        /// </summary>
        /// <param name="contact_link">Contact link.</param>
        /// <returns>Name type.</returns>
        private NameEntityTypes GetNameTypeFromContactFields(ContactLink contact_link)
        {
            // The Type value is compared case-insensitively. A missing, null or unrecognised value
            // falls through to Person.
            if (contact_link.Fields.TryGetValue(TYPE_FIELD_NAME, out var name_type))
            {
                switch (name_type?.ToUpperInvariant())
                {
                    case "COMPANY":
                        return NameEntityTypes.Company;
                    case "PERSON":
                        return NameEntityTypes.Person;
                }
            }

            _connection.PluginLogger.LogWarnNormal("Could not get name type from contact fields, defaulting to 'Person'");
            return NameEntityTypes.Person;
        }

        /// <summary>
        /// Rules for which columns to remove for the name type.
        /// </summary>
        /// <param name="field_name">Field name to check.</param>
        /// <param name="name_type">Name type.</param>
        /// <returns>True, if field is recognised as one for the specified type.</returns>
        private bool IsFieldValidForNameType(string field_name, NameEntityTypes name_type)
        {
            // Tags are matched as a case-insensitive suffix. For example, "Name [Company]" applies
            // only to companies and "Name" applies to both types. The company tag is tested first.
            if(field_name.EndsWith(COMPANY_TYPE_TAG, StringComparison.CurrentCultureIgnoreCase))
            {
                return name_type == NameEntityTypes.Company;
            }
            else if (field_name.EndsWith(PERSON_TYPE_TAG, StringComparison.CurrentCultureIgnoreCase))
            {
                return name_type == NameEntityTypes.Person;
            }
            return true;
        }

        /// <summary>
        /// Display contact type selection dialog.
        /// </summary>
        /// <param name="contact_type">Selected contact type.</param>
        /// <returns>True, if a contact type was selected.</returns>
        private bool GetContactType(out string contact_type)
        {
            DialogResult result;

            using (var form = new ContactType_Dialog(_connection))
            {
                result = form.ShowContactTypeDialog(out contact_type);
            }

            return result == DialogResult.OK;
        }

        /// <summary>
        /// Removes selected name from the grid.
        /// </summary>
        private void RemoveName_Button_Click(object sender, EventArgs e)
        {
            if(Links_DataGridView.SelectedRows.Count > 0)
            {
                // MultiSelect is off, so there is at most one selected row to remove.
                Links_DataGridView.Rows.Remove(Links_DataGridView.SelectedRows[0]);
            }
        }
    }
}
