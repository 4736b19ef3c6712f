using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.PluginUtils.Forms;
using CalneTix.Plugin;

namespace CalneTix.Forms
{
    public partial class ContactType_Dialog : BaseForm
    {
        /// <summary>
        /// Default contact type name.
        /// </summary>
        private const string CONTACT_TYPE_DEFAULT = "Author";

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="connection">Connection plugin.</param>
        public ContactType_Dialog(Connection connection)
            :base(connection.PluginSettings, connection.PluginLogger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Displays the dialog and returns the selected contact type.
        /// </summary>
        /// <param name="contact_type">Contact type.</param>
        /// <returns>Result of form dialog.</returns>
        public DialogResult ShowContactTypeDialog(out string contact_type)
        {
            // The default is assigned first so the out value is set even on Cancel. GetContactType
            // reports Cancel as false, and the caller then discards the value.
            contact_type = CONTACT_TYPE_DEFAULT;

            SetupForm();

            var result = ShowDialog();

            if(result == DialogResult.OK)
            {
                // ValueMember is Name, so this returns the type's name, not its Id.
                contact_type = ContactType_ComboBox.SelectedValue.ToString();
            }

            return result;
        }

        /// <summary>
        /// Initialise the contact type list.
        /// </summary>
        private void SetupForm()
        {
            var items = new List<ContactType>();
            items.Add(new ContactType() { Name = CONTACT_TYPE_DEFAULT, Id = "AuthorLoc" });
            items.Add(new ContactType() { Name = "Addressee", Id = "AddresseeLoc" });
            items.Add(new ContactType() { Name = "Client", Id = "ClientLoc" });
            items.Add(new ContactType() { Name = "Other", Id = "OtherLoc" });

            ContactType_ComboBox.DataSource = items;
            ContactType_ComboBox.DisplayMember = "Name";
            // ValueMember must be set before SelectedValue, which is matched against the Name
            // property.
            ContactType_ComboBox.ValueMember = "Name";
            // Preselecting the default, together with the drop-down list style, means OK always
            // returns one of the listed names.
            ContactType_ComboBox.SelectedValue = CONTACT_TYPE_DEFAULT;
        }

        /// <summary>
        /// Sets the focus to the OK button.
        /// </summary>
        private void ContactType_Dialog_Shown(object sender, EventArgs e)
        {
            // With focus on OK, pressing Enter accepts the preselected type.
            OK_Button.Select();
        }
    }

    internal class ContactType
    {
        public string Name { get; set; }

        public string Id { get; set; }
    }
}
