namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <summary>
    /// A manager class to abstract away combo box usage and content management.
    /// Use:
    /// <code>
    /// // **Define the class level member:**
    /// private ComboBoxManager _profiles_combo_mgr;
    ///
    /// // **Setup the combo box manager:**
    /// _profiles_combo_mgr = new ComboBoxManager(Keywords_ComboBox);
    /// // With specified none item:
    /// _profiles_combo_mgr = new ComboBoxManager(Keywords_ComboBox, none_item: "(none)");
    /// // Using the default none item:
    /// _profiles_combo_mgr = new ComboBoxManager(Keywords_ComboBox);
    /// // With no none item:
    /// _profiles_combo_mgr = new ComboBoxManager(Keywords_ComboBox, none_item: null);
    ///
    /// // **Set the items:**
    /// _profiles_combo_mgr.SetItems(_profiles.Select(p => p.Name).ToList());
    ///
    /// // **Get the selected/current value:** (e.g. "99" or ComboBoxManager.NoneValue)
    /// var value = _profiles_combo_mgr.Value;
    ///
    /// // **Set the selected/current value**
    /// _profiles_combo_mgr.Value = "99";
    ///
    /// // **If the combo box has been edited inline by the user, get the current text in the combo box**: (e.g. "(none)" or "99A")
    /// var text = _profiles_combo_mgr.Text;
    ///
    /// // If the current value was changed (and not merely the text in the editable box):
    /// var has_changed = _profiles_combo_mgr.HasChanged;
    /// </code>
    /// </summary>
    internal class ComboBoxManager(ComboBox combo, string none_item = "(none)")
    {
        public string NoneItem { get; set; } = none_item;

        public string NoneValue { get; set; } = string.Empty;

        public string Value
        {
            get
            {
                // The none entry is reported as NoneValue, so callers never see its display text
                // as a value.
                if (NoneItem != null && combo.Text == NoneItem)
                {
                    return NoneValue;
                }
                return combo.Text;
            }

            set
            {
                // With no none entry the text is set to null, which clears the box.
                if (value == NoneValue)
                {
                    // If the inbound value is the None value, show NoneItem
                    combo.Text = NoneItem;
                }
                else
                {
                    // Values not yet listed are added so the value can be shown even if it came
                    // from inline editing.
                    if (!combo.Items.Contains(value))
                    {
                        // if the current value is not in the combo list, add it (may have been added inline by the user)
                        combo.Items.Add(value);
                    }
                    combo.Text = value;
                }
                // Setting Value makes it the new baseline, so HasChanged is false straight
                // afterwards.
                _originalValue = Value;
            }
        }

        public string Text
        {
            get => combo.Text;
            // Setting Text goes through Value, so it also resets the change baseline.
            set => Value = value;
        }

        public bool HasChanged
        {
            get => Value != _originalValue;
            set
            {
                // Only false has an effect: it accepts the current value as the baseline; true is
                // ignored.
                if (!value)
                {
                    _originalValue = Value;
                }
            }
        }

        public void SetItems(List<string> items)
        {
            // The current text and baseline are captured first because clearing the items can
            // clear the text.
            var current_value = combo.Text;
            var original_value = _originalValue;
            combo.Enabled = false;
            combo.Items.Clear();
            if (NoneItem != null)
            {
                combo.Items.Add(NoneItem);
            }
                
            combo.Items.AddRange(items.ToArray());
            if (current_value != null)
            {
                Value = current_value;
                // Restores the baseline that re-setting Value overwrote, so reloading the list
                // does not hide or fake a pending change.
                _originalValue = original_value;
            }
            else if (NoneItem != null)
            {
                combo.Text = NoneItem;
            }
            combo.Enabled = true;
        }

        public void SetItems(string[] items) => this.SetItems(items.ToList());

        private string _originalValue = string.Empty;
    }
}
