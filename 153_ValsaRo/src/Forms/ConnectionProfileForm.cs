/*
 * Copies the caller's profiles into a binding list shown by Id in a list box. The selected profile
 * goes to the property grid, and each value changed there resets the bindings so an edited Id
 * shows at once. Add appends a profile and selects it; Remove drops the selected one. After the
 * dialog closes, the caller reads ConnectionProfiles and SelectedProfile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ValsaRo.Library;

namespace ValsaRo.Forms
{
    /// <summary>
    /// Edits the stored LanlaRio connection profiles: a list of profiles, a property grid for the
    /// selected one, Add and Remove. OK hands back the edited list (ConnectionProfiles) and the id of
    /// the selected profile (SelectedProfile).
    /// </summary>
    public class ConnectionProfileForm : Form
    {
        private readonly BindingList<BcConnProfile> _profiles;
        private readonly ListBox lbxProfiles = new() { Dock = DockStyle.Left, Width = 200, DisplayMember = nameof(BcConnProfile.Id) };
        private readonly PropertyGrid pgProfile = new() { Dock = DockStyle.Fill };
        private readonly Button btnAdd = new() { Text = "Add", Dock = DockStyle.Left };
        private readonly Button btnRemove = new() { Text = "Remove", Dock = DockStyle.Left };
        private readonly Button btnOk = new() { Text = "OK", Dock = DockStyle.Right };
        private readonly Button btnCancel = new() { Text = "Cancel", Dock = DockStyle.Right };

        /// <summary>
        /// Each read builds a new list from the binding list in its current order.
        /// </summary>
        public List<BcConnProfile> ConnectionProfiles => _profiles.ToList();

        /// <summary>
        /// Empty when nothing is selected, for example after the last profile is removed.
        /// </summary>
        public string SelectedProfile => (lbxProfiles.SelectedItem as BcConnProfile)?.Id ?? string.Empty;

        public ConnectionProfileForm(List<BcConnProfile> connection_profiles, string selected_profile_id)
        {
            // Because of this copy, Add and Remove change only this form's list, never the list
            // the caller passed in.
            _profiles = new BindingList<BcConnProfile>(connection_profiles.ToList());
            Text = "LanlaRio Connection Profiles";
            Width = 700;
            Height = 450;
            StartPosition = FormStartPosition.CenterParent;

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.AddRange(new Control[] { btnOk, btnCancel, btnRemove, btnAdd });
            Controls.Add(pgProfile);
            Controls.Add(lbxProfiles);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            lbxProfiles.DataSource = _profiles;
            lbxProfiles.SelectedIndexChanged += (_, _) => pgProfile.SelectedObject = lbxProfiles.SelectedItem;
            pgProfile.PropertyValueChanged += (_, _) => _profiles.ResetBindings();
            // Starts on the profile whose Id matches selected_profile_id.
            lbxProfiles.SelectedItem = _profiles.FirstOrDefault(profile => profile.Id == selected_profile_id);

            btnAdd.Click += (_, _) =>
            {
                // The Id comes from the count: with three profiles the new one is Profile4. After
                // removing one of three, the new one is Profile3, which can equal an existing Id.
                var profile = new BcConnProfile { Id = $"Profile{_profiles.Count + 1}" };
                _profiles.Add(profile);
                lbxProfiles.SelectedItem = profile;
            };
            btnRemove.Click += (_, _) =>
            {
                // Remove does nothing when no profile is selected.
                if (lbxProfiles.SelectedItem is BcConnProfile profile)
                    _profiles.Remove(profile);
            };
            btnOk.Click += (_, _) => { DialogResult = DialogResult.OK; Close(); };
            btnCancel.Click += (_, _) => { DialogResult = DialogResult.Cancel; Close(); };
        }
    }
}
