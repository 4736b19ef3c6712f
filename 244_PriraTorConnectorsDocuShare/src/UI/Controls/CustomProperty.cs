/*
 * Edits one typed property value as text, using True/False radio buttons for Boolean, a date
 * picker for Date, and a combo box for every other type (a pick-only list for Menu). Changing
 * PropertyType, DefaultValues, Mandatory or MaxLength reruns UpdateControls, which hides all
 * editors and then shows and configures the one for the current type. SetValue loads a string into
 * that editor, IsValid checks the entered text against the type's pattern and the mandatory rule,
 * and GetValue reads it back as a string. Configure the properties before calling SetValue, since
 * each rebuild clears the combo box items and with them any Menu selection.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using PriraTor.Connectors.DocuShare.Library;

namespace PriraTor.Connectors.DocuShare.UI.Controls
{
    public partial class CustomProperty : UserControl
    {
        /// <summary>
        /// Per-keystroke filters used by Input_ComboBox_KeyPress. Each one matches a single typed
        /// character, so characters can arrive in any order, and IsValid checks the whole text
        /// against the matching pattern below.
        /// </summary>
        const string CURRENCY_KEYS_REGEX = @"[\d\.\+\-]";
        const string EMAIL_KEYS_REGEX = @"[\w\.\-\+\@]";
        const string FLOAT_KEYS_REGEX = @"[\d\.\+\-]";
        const string INTEGER_KEYS_REGEX = @"[\d\+\-]";

        /// <summary>
        /// Currency needs exactly two decimals, so "12.50" and "-3.00" pass, while "12", "12.5" and
        /// "12.500" fail.
        /// </summary>
        const string CURRENCY_VALIDATION_REGEX = @"^[\+\-]?\d+\.\d\d$";
        /// <summary>
        /// The sign and the fraction are optional, but a dot needs digits on both sides: "3" and
        /// "-3.25" pass, while "3." and ".5" fail.
        /// </summary>
        const string FLOAT_VALIDATION_REGEX = @"^[\+\-]?\d+(\.\d+)?$";
        const string INTEGER_VALIDATION_REGEX = @"^[\+\-]?\d+$";
        const string EMAIL_VALIDATION_REGEX = @"^[\w\.\-\+]+@[\w\.\-\+]+$";
        /// <summary>
        /// At least one character must follow the dot, so "12." alone fails.
        /// </summary>
        const string MENU_VALIDATION_REGEX = @"^\d+\..+$"; // "0.Option Name"

        PropertyTypes _propertyType = PropertyTypes.String;
        /// <summary>
        /// Zero or a negative value removes the combo box length limit (see ShowComboBox).
        /// </summary>
        int _maxLength = 255;

        bool _mandatory;
        /// <summary>
        /// These are the items offered in the combo box. For Menu they are the only values that can
        /// be chosen.
        /// </summary>
        string[]? _defaultValues;

        public CustomProperty()
        {
            // InitializeComponent creates all four editors visible. UpdateControls then applies
            // the default String type, so only the editable combo box stays shown.
            InitializeComponent();
            UpdateControls();
        }

        /// <summary>
        /// Appears in the designer's property grid under Appearance. The setter rebuilds the
        /// editors only when the type actually changes.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Appearance")]
        public PropertyTypes PropertyType
        {
            get => _propertyType;
            set
            {
                if (_propertyType != value)
                {
                    _propertyType = value;
                    UpdateControls();
                }
            }
        }

        public string[]? DefaultValues
        {
            get => _defaultValues;
            set
            {
                // Compares array references, so assigning a new array with the same contents still
                // rebuilds the list, while changing elements of the current array in place does
                // not.
                if (_defaultValues != value)
                {
                    _defaultValues = value;
                    UpdateControls();
                }
            }
        }

        public bool Mandatory
        {
            get => _mandatory;
            set
            {
                if (_mandatory != value)
                {
                    _mandatory = value;
                    UpdateControls();
                }
            }
        }

        public int MaxLength
        {
            get => _maxLength;
            set
            {
                if (_maxLength != value)
                {
                    _maxLength = value;
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// Hides every editor first so that only one editor kind stays visible afterwards. Layout
        /// is suspended so all the visibility changes are laid out once. A PropertyTypes value with
        /// no case leaves every editor hidden.
        /// </summary>
        void UpdateControls()
        {
            SuspendLayout();

            Input_ComboBox.Visible = false;
            Input_DateTimePicker.Visible = false;
            True_RadioButton.Visible = false;
            False_RadioButton.Visible = false;

            switch (PropertyType)
            {
                case PropertyTypes.Boolean:
                    ShowRadioButtons();
                    break;
                case PropertyTypes.Currency:
                    ShowComboBox(false);
                    break;
                case PropertyTypes.Date:
                    ShowDateTime();
                    break;
                case PropertyTypes.Email:
                    ShowComboBox(false);
                    break;
                case PropertyTypes.Float:
                    ShowComboBox(false);
                    break;
                case PropertyTypes.Integer:
                    ShowComboBox(false);
                    break;
                case PropertyTypes.Menu:
                    ShowComboBox(true);
                    break;
                case PropertyTypes.String:
                    ShowComboBox(false);
                    break;
                case PropertyTypes.Text:
                    ShowComboBox(false);
                    break;
                case PropertyTypes.Url:
                    ShowComboBox(false);
                    break;
            }
            ResumeLayout(true);
            Invalidate();
        }

        /// <summary>
        /// Clears the items and refills them from DefaultValues on each call. read_only selects
        /// DropDownList, where only an existing item can be picked, instead of DropDown, which also
        /// accepts typed text.
        /// </summary>
        void ShowComboBox(bool read_only)
        {
            Input_ComboBox.Items.Clear();
            Input_ComboBox.DropDownStyle = ((read_only) ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown);
            // A MaxLength of 0 or less maps to Int32.MaxValue, meaning no limit. The default of
            // 255 caps typed text at 255 characters.
            Input_ComboBox.MaxLength = (MaxLength > 0) ? MaxLength : Int32.MaxValue;
            Input_ComboBox.Visible = true;
            if ((DefaultValues != null) && (DefaultValues.Length > 0))
            {
                Input_ComboBox.Items.AddRange(DefaultValues);
            }
        }

        void ShowRadioButtons()
        {
            True_RadioButton.Visible = true;
            False_RadioButton.Visible = true;
        }

        void ShowDateTime()
        {
            // A mandatory date has no check box and always counts as set. An optional date shows a
            // check box that starts unchecked, meaning no date until the user or SetDateValue
            // checks it.
            Input_DateTimePicker.Checked = Mandatory;
            Input_DateTimePicker.ShowCheckBox = !Mandatory;
            Input_DateTimePicker.Format = DateTimePickerFormat.Short;
            Input_DateTimePicker.Visible = true;
        }

        /// <summary>
        /// Dispatches on PropertyType, so it must be called after the type is set. A type with no
        /// matching case is ignored.
        /// </summary>
        public void SetValue(string value)
        {
            switch (PropertyType)
            {
                case PropertyTypes.Boolean:
                    SetBooleanValue(value);
                    break;
                case PropertyTypes.Currency:
                case PropertyTypes.Float:
                case PropertyTypes.Integer:
                    SetNumericValue(value);
                    break;
                case PropertyTypes.Date:
                    SetDateValue(value);
                    break;
                case PropertyTypes.Menu:
                    SetTextValue(value);
                    break;
                case PropertyTypes.Email:
                case PropertyTypes.String:
                case PropertyTypes.Text:
                case PropertyTypes.Url:
                    SetTextValue(value);
                    break;
            }
        }

        /// <summary>
        /// For an editable combo box the text is taken as is. For a pick-only list, the first item
        /// equal to value (ignoring case) is selected, and a value with no match leaves the current
        /// selection unchanged.
        /// </summary>
        private void SetTextValue(string value)
        {
            if (Input_ComboBox.DropDownStyle == ComboBoxStyle.DropDown)
            {
                Input_ComboBox.Text = value;
                return;
            }
            foreach (var text in Input_ComboBox.Items)
            {
                if (String.Compare(text as string, value, true) == 0)
                {
                    var index = Input_ComboBox.Items.IndexOf(text);
                    Input_ComboBox.SelectedIndex = index;
                    return;
                }
            }
        }

        /// <summary>
        /// DateTime.TryParse uses the current culture, and text it cannot parse leaves the picker
        /// untouched. A parsed date also sets Checked, so GetValue reports it even for an optional
        /// field.
        /// </summary>
        void SetDateValue(string value)
        {
            var date = DateTime.Now;
            if (DateTime.TryParse(value, out date))
            {
                Input_DateTimePicker.Value = date;
                Input_DateTimePicker.Checked = true;
            }
        }

        void SetBooleanValue(string value)
        {
            // Only the start of the text is matched, ignoring case: "Yes", "T" and "1", but also
            // "10" or "truly", give True. Anything else, including an empty string, gives False.
            True_RadioButton.Checked = Regex.IsMatch(value, @"^(t|true|y|yes|1)", RegexOptions.IgnoreCase);
            False_RadioButton.Checked = !True_RadioButton.Checked;
        }

        /// <summary>
        /// Each branch writes the parsed value back as text. Text that fails to parse leaves the
        /// box's previous text in place.
        /// </summary>
        void SetNumericValue(string value)
        {
            switch (PropertyType)
            {
                case PropertyTypes.Currency:
                    var currency = 0.00M;
                    if (Decimal.TryParse(value, out currency))
                    {
                        // Decimal.Round uses banker's rounding by default: 2.345 becomes 2.34 and
                        // 2.355 becomes 2.36. Formatting pads to two decimals, so "12" becomes
                        // "12.00".
                        currency = Decimal.Round(currency, 2);
                        // Invariant culture keeps the dot as decimal separator, which
                        // CURRENCY_VALIDATION_REGEX requires.
                        Input_ComboBox.Text = currency.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    break;
                case PropertyTypes.Float:
                    var @float = 0.0f;
                    if (Single.TryParse(value, out @float))
                    {
                        Input_ComboBox.Text = @float.ToString();
                    }
                    break;
                case PropertyTypes.Integer:
                    var integer = 0;
                    // Rejects fractions and values outside the 32-bit range, such as "3000000000",
                    // which leave the text unchanged.
                    if (Int32.TryParse(value, out integer))
                    {
                        Input_ComboBox.Text = integer.ToString();
                    }
                    break;
            }
        }

        /// <summary>
        /// error_message is written only on failure and keeps its incoming value on success. Blank
        /// text passes unless Mandatory is set. Boolean and Date have no case and are always valid,
        /// and String, Text and Url get only the blank check.
        /// </summary>
        public bool IsValid(ref string? error_message)
        {
            var retval = true;
            switch (PropertyType)
            {
                case PropertyTypes.Currency:
                    if (String.IsNullOrEmpty(Input_ComboBox.Text))
                    {
                        if (Mandatory)
                        {
                            error_message = "This mandatory field can't be blank";
                            retval = false;
                        }
                    }
                    else if (!Regex.IsMatch(Input_ComboBox.Text, CURRENCY_VALIDATION_REGEX))
                    {
                        error_message = "Invalid currency format";
                        retval = false;
                    }
                    break;
                case PropertyTypes.Email:
                    if (String.IsNullOrEmpty(Input_ComboBox.Text))
                    {
                        if (Mandatory)
                        {
                            error_message = "This mandatory field can't be blank";
                            retval = false;
                        }
                    }
                    else if (!Regex.IsMatch(Input_ComboBox.Text, EMAIL_VALIDATION_REGEX))
                    {
                        error_message = "Invalid email address format";
                        retval = false;
                    }
                    break;
                case PropertyTypes.Float:
                    if (String.IsNullOrEmpty(Input_ComboBox.Text))
                    {
                        if (Mandatory)
                        {
                            error_message = "This mandatory field can't be blank";
                            retval = false;
                        }
                    }
                    else if (!Regex.IsMatch(Input_ComboBox.Text, FLOAT_VALIDATION_REGEX))
                    {
                        error_message = "Invalid float format";
                        retval = false;
                    }
                    break;
                case PropertyTypes.Integer:
                    if (String.IsNullOrEmpty(Input_ComboBox.Text))
                    {
                        if (Mandatory)
                        {
                            error_message = "This mandatory field can't be blank";
                            retval = false;
                        }
                    }
                    else if (!Regex.IsMatch(Input_ComboBox.Text, INTEGER_VALIDATION_REGEX))
                    {
                        error_message = "Invalid integer format";
                        retval = false;
                    }
                    break;
                case PropertyTypes.Menu:
                    if (String.IsNullOrEmpty(Input_ComboBox.Text))
                    {
                        if (Mandatory)
                        {
                            error_message = "This mandatory field can't be blank";
                            retval = false;
                        }
                    }
                    else if (!Regex.IsMatch(Input_ComboBox.Text, MENU_VALIDATION_REGEX))
                    {
                        error_message = "Invalid menu value. Required in format 0.Option1, 1.Option2, 2.Option3 etc";
                        retval = false;
                    }
                    break;
                case PropertyTypes.String:
                case PropertyTypes.Text:
                case PropertyTypes.Url:
                    if ((String.IsNullOrEmpty(Input_ComboBox.Text)) && Mandatory)
                    {
                        error_message = "This mandatory field can't be blank";
                        retval = false;
                    }
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Boolean yields "True" or "False". Text-based types return the combo box text as typed,
        /// without validation.
        /// </summary>
        public string GetValue()
        {
            switch (PropertyType)
            {
                case PropertyTypes.Boolean:
                    return ((True_RadioButton.Checked) ? "True" : "False");
                case PropertyTypes.Date:
                    // An optional date whose check box is cleared yields an empty string.
                    // Otherwise the date is formatted with the current culture's short date
                    // pattern.
                    return ((Mandatory) || Input_DateTimePicker.Checked) ? Input_DateTimePicker.Value.ToShortDateString() : "";
                case PropertyTypes.Currency:
                    return Input_ComboBox.Text;
                case PropertyTypes.Email:
                    return Input_ComboBox.Text;
                case PropertyTypes.Float:
                    return Input_ComboBox.Text;
                case PropertyTypes.Integer:
                    return Input_ComboBox.Text;
                case PropertyTypes.Menu:
                    return Input_ComboBox.Text;
                case PropertyTypes.String:
                    return Input_ComboBox.Text;
                case PropertyTypes.Text:
                    return Input_ComboBox.Text;
                case PropertyTypes.Url:
                    return Input_ComboBox.Text;
            }
            return "";
        }

        /// <summary>
        /// Blocks a typed character by marking the event handled when it fails the current type's
        /// key filter. Control characters such as Backspace always pass, and types without a filter
        /// accept every key.
        /// </summary>
        private void Input_ComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            var valid = true;
            switch (PropertyType)
            {
                case PropertyTypes.Currency:
                    valid = Regex.IsMatch(e.KeyChar.ToString(), CURRENCY_KEYS_REGEX);
                    break;
                case PropertyTypes.Email:
                    valid = Regex.IsMatch(e.KeyChar.ToString(), EMAIL_KEYS_REGEX);
                    break;
                case PropertyTypes.Float:
                    valid = Regex.IsMatch(e.KeyChar.ToString(), FLOAT_KEYS_REGEX);
                    break;
                case PropertyTypes.Integer:
                    valid = Regex.IsMatch(e.KeyChar.ToString(), INTEGER_KEYS_REGEX);
                    break;
            }

            if (!valid && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }
    }
}
