/*
 * Defines the bindable state of one integration setting and the argument objects sent with browse,
 * changing and changed notifications. The view model mirrors a setting's fields. Its Checked
 * property keeps Value in step by writing CheckedValue or UncheckedValue, so a checkbox edit
 * reaches listeners as a Value change. In the argument classes, CurrentValue, NewValue and Cancel
 * have setters so handlers can change the outcome; the other fields are fixed at construction.
 */
using PriraTor.Core.Common;
using PriraTor.UI.Wpf.Framework;
using PriraTor.UI.Wpf.Framework.Controls;

namespace PriraTor.Desktop.Integrations.UI.Wpf
{
    internal class IntegrationSettingViewModel : ObservableObject
    {
        private string _category = string.Empty;

        private bool _isChecked = false;

        private string _checkedValue = string.Empty;

        private string _defaultValue = string.Empty;

        private string _displayName = string.Empty;

        private bool _enabled;

        private bool _locked;

        private string _id = string.Empty;

        /// <summary>
        /// This field has no initializer, so LookupValues reads null until it is assigned.
        /// </summary>
        IEnumerable<string> _lookupValues;

        private PropertyEditors _settingEditor;

        private PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations _textBoxValidation;

        private string _tooltip = string.Empty;

        private string _uncheckedValue = string.Empty;

        private string _value = string.Empty;

        private bool _visible;

        public string Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }

        public bool Checked
        {
            get => _isChecked;

            set
            {
                // Nothing happens when the value is unchanged, so re-setting the same state never
                // rewrites Value.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    NotifyPropertyChanged(nameof(Checked));

                    // Checked is announced before Value changes. For example, with CheckedValue
                    // "Y" and UncheckedValue "N", checking sets Value to "Y". CheckedValue and
                    // UncheckedValue must be set before Checked, or Value takes the old strings.
                    Value = value ? _checkedValue : _uncheckedValue;
                }
            }
        }

        /// <summary>
        /// Changing CheckedValue or UncheckedValue later does not reassign Value, even when Checked
        /// is already true.
        /// </summary>
        public string CheckedValue
        {
            get => _checkedValue;
            set => SetProperty(ref _checkedValue, value);
        }

        public string DefaultValue
        {
            get => _defaultValue;
            set => SetProperty(ref _defaultValue, value);
        }

        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        public bool Enabled
        {
            get => _enabled;
            set => SetValueProperty(ref _enabled, value);
        }

        public bool Locked
        {
            get => _locked;
            set => SetValueProperty(ref _locked, value);
        }

        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public IEnumerable<string> LookupValues
        {
            get => _lookupValues;
            set => SetProperty(ref _lookupValues, value);
        }

        public PropertyEditors SettingEditor
        {
            get => _settingEditor;
            set => SetValueProperty(ref _settingEditor, value);
        }

        public PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations TextBoxValidation
        {
            get => _textBoxValidation;
            set => SetValueProperty(ref _textBoxValidation, value);
        }

        public string Tooltip
        {
            get => _tooltip;
            set => SetProperty(ref _tooltip, value);
        }

        public string UncheckedValue
        {
            get => _uncheckedValue;
            set => SetProperty(ref _uncheckedValue, value);
        }

        /// <summary>
        /// Setting Value directly does not update Checked; only the Checked setter links the two.
        /// </summary>
        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public bool Visible
        {
            get => _visible;
            set => SetValueProperty(ref _visible, value);
        }

        /// <summary>
        /// Assigned without change notification, so the command must be in place before the view is
        /// bound.
        /// </summary>
        public IDelegateCommand? BrowseCommand { get; set; }
    }

    /// <summary>
    /// A browse handler either writes the chosen value into CurrentValue or sets Cancel to leave
    /// the setting as it was.
    /// </summary>
    internal class SettingBrowsingEventArgs
    {
        public SettingBrowsingEventArgs(string setting_id, string current_value)
        {
            SettingId = setting_id;
            CurrentValue = current_value;
        }

        public string SettingId { get; }

        public string CurrentValue { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// All fields are read-only because the change has already been applied when this is raised.
    /// </summary>
    internal class SettingChangedEventArgs
    {
        public SettingChangedEventArgs(string setting_id, string previous_value, string new_value)
        {
            SettingId = setting_id;
            PreviousValue = previous_value;
            NewValue = new_value;
        }

        public string SettingId { get; }

        public string PreviousValue { get; }

        public string NewValue { get; }
    }

    /// <summary>
    /// A handler may replace NewValue to store a different value, or set Cancel to keep
    /// PreviousValue.
    /// </summary>
    internal class SettingChangingEventArgs
    {
        public SettingChangingEventArgs(string setting_id, string previous_value, string new_value)
        {
            SettingId = setting_id;
            PreviousValue = previous_value;
            NewValue = new_value;
        }

        public string SettingId { get; }

        public string PreviousValue { get; }

        public string NewValue { get; set; }

        public bool Cancel { get; set; }
    }
}
