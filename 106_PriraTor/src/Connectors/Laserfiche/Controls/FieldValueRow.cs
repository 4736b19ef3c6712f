/*
 * Edits one value of a template field. The field type decides whether a combo box, a masked text
 * box or a plain text box is used, and only that input is visible. The constructor sets masks and
 * validating types, shows a calendar button for Date and DateTime, and creates a date picker whose
 * chosen date is written into the masked box. After construction, text changes raise ValueChanged
 * and the remove button raises RemoveRequested; FieldPanel handles both. ShowDefaultValue, IsEmpty
 * and GetValue all branch on the chosen input.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Connectors.Laserfiche.Forms;
using PriraTor.Connectors.Laserfiche.Library;

namespace PriraTor.Connectors.Laserfiche.Controls
{
    internal partial class FieldValueRow : UserControl
    {
        #region Constants

        private const string MODULE_NAME = "FieldValueRow_Control";        

        #endregion

        #region Fields

        private DatePicker_Form _datePickerForm;
        private TemplateFieldInfo _fieldInfo;        
        /// <summary>
        /// Set only by the constructor's switch; a type that matches no case keeps the enum
        /// default, ComboBox.
        /// </summary>
        private InputControlTypes _inputControl;
        /// <summary>
        /// Set only at the end of the constructor, so TextChanged raised while the inputs are being
        /// configured does not become ValueChanged.
        /// </summary>
        private bool _initialised;

        #endregion

        #region Delegates & Events

        public event RemoveRequestedEventHandler RemoveRequested;
        public event RemoveRequestedEventHandler ValueChanged;

        #endregion

        #region Constructors

        public FieldValueRow(TemplateFieldInfo field_info)
        {
            // Initialise the component.
            InitializeComponent();
           
            _fieldInfo = field_info;

            Calendar_Button.Visible = false; // by default, hide the calendar button
            RemoveField_Button.Visible = false; // by default, hide the remove button

            // In these masks, 0 needs a digit, 9 allows an optional digit, ? allows an optional
            // letter, and / and : are the culture's date and time separators. A space prompt char
            // shows unfilled positions as blanks. Data and Unknown fields get a disabled masked
            // box.
            switch (FieldInfo.Type)
            { 
                case TemplateFieldTypes.Data:
                    _inputControl = InputControlTypes.MaskedTextBox;                    
                    FieldValue_MaskedTextbox.Enabled = false;
                    break;
                case TemplateFieldTypes.Date:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.ValidatingType = typeof(DateTime);
                    FieldValue_MaskedTextbox.Mask = "00/00/0000";
                    FieldValue_MaskedTextbox.PromptChar = ' ';
                    Calendar_Button.Visible = true; // display calendar button
                    break;
                case TemplateFieldTypes.DateTime:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.ValidatingType = typeof(DateTime);
                    FieldValue_MaskedTextbox.Mask = "00/00/0000 00:00:00 ??";
                    FieldValue_MaskedTextbox.PromptChar = ' ';
                    Calendar_Button.Visible = true; // display calendar button
                    break;
                case TemplateFieldTypes.List:
                    _inputControl = InputControlTypes.ComboBox;
                    FieldValue_ComboBox.Items.AddRange(FieldInfo.ValidValues);
                    break;
                case TemplateFieldTypes.Long:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.ValidatingType = typeof(UInt32);
                    // One required digit and nine optional digits allow 1 to 10 digits, and the
                    // entry is parsed as UInt32; Short below allows 1 to 5 digits and parses as
                    // UInt16.
                    FieldValue_MaskedTextbox.Mask = "0999999999";
                    FieldValue_MaskedTextbox.PromptChar = ' ';
                    break;
                case TemplateFieldTypes.Number:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.ValidatingType = typeof(decimal);
                    // An empty mask means Number input is not limited by a mask pattern.
                    FieldValue_MaskedTextbox.Mask = "";
                    FieldValue_MaskedTextbox.PromptChar = ' ';
                    break;
                case TemplateFieldTypes.Short:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.ValidatingType = typeof(UInt16);
                    FieldValue_MaskedTextbox.Mask = "09999";
                    FieldValue_MaskedTextbox.PromptChar = ' ';
                    break;
                case TemplateFieldTypes.String:
                    _inputControl = InputControlTypes.TextBox;
                    // String fields with a size of 50 or more become a multiline box at twice the
                    // height with a vertical scroll bar; smaller sizes stay single-line.
                    if (FieldInfo.Size >= 50)
                    {
                        FieldValue_TextBox.Multiline = true;
                        FieldValue_TextBox.ScrollBars = ScrollBars.Vertical;
                        FieldValue_TextBox.Height = FieldValue_TextBox.Height * 2;                        
                    }
                    break;
                case TemplateFieldTypes.Time:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.ValidatingType = typeof(DateTime);
                    FieldValue_MaskedTextbox.Mask = "00:00:00 ??";
                    FieldValue_MaskedTextbox.PromptChar = ' ';
                    break;
                case TemplateFieldTypes.Unknown:
                    _inputControl = InputControlTypes.MaskedTextBox;
                    FieldValue_MaskedTextbox.Enabled = false;
                    break;
            }

            FieldValue_ComboBox.Visible = _inputControl == InputControlTypes.ComboBox;
            FieldValue_MaskedTextbox.Visible = _inputControl == InputControlTypes.MaskedTextBox;
            FieldValue_TextBox.Visible = _inputControl == InputControlTypes.TextBox;

            // Each row owns its own picker, and its visibility changes are how a chosen date gets
            // back to this row.
            _datePickerForm = new DatePicker_Form();
            _datePickerForm.VisibleChanged += DatePickerForm_VisibleChanged;

            // Get rid of noise during initial load
            _initialised = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on both show and hide and copies any non-null SelectedDate into the masked box.
        /// Only en-US puts the month first; en-AU and every other culture put the day first, and
        /// both use a 12-hour clock with AM/PM, so 2:05:09 in the afternoon becomes 02:05:09 PM.
        /// </summary>
        private void DatePickerForm_VisibleChanged(Object sender, EventArgs e)
        {
            var selected_date = _datePickerForm.SelectedDate;
            if (selected_date != null)
            {
                DateTime date = (DateTime)selected_date;
                string value = "";
                switch (System.Globalization.CultureInfo.CurrentCulture.Name)
                { 
                    case "en-US":
                        value = date.ToString("MM/dd/yyyy hh:mm:ss tt");
                        break;
                    case "en-AU":
                        value = date.ToString("dd/MM/yyyy hh:mm:ss tt");
                        break;
                    default:
                        value = date.ToString("dd/MM/yyyy hh:mm:ss tt");
                        break;
                }
                FieldValue_MaskedTextbox.Text = value;
            }
        }

        /// <summary>
        /// FieldPanel calls this only for a panel's first row. A null or empty default leaves the
        /// input as it is; otherwise the text goes into whichever input the constructor chose.
        /// </summary>
        public void ShowDefaultValue()
        {
            if (!string.IsNullOrEmpty(FieldInfo.DefaultValue))
            {
                switch (_inputControl)
                {
                    case InputControlTypes.ComboBox:
                        FieldValue_ComboBox.Text = FieldInfo.DefaultValue;
                        break;
                    case InputControlTypes.MaskedTextBox:
                        FieldValue_MaskedTextbox.Text = FieldInfo.DefaultValue;
                        break;
                    case InputControlTypes.TextBox:
                        FieldValue_TextBox.Text = FieldInfo.DefaultValue;
                        break;
                }
            }
        }

        /// <summary>
        /// A date or time mask keeps its separators in Text even when nothing has been typed, so
        /// those are stripped before the test; Number, Long and Short text is tested as is. Any
        /// input type not listed returns false.
        /// </summary>
        public bool IsEmpty()
        {
            bool result = false;

            switch (_inputControl)
            {
                case InputControlTypes.ComboBox:
                    result = string.IsNullOrEmpty(FieldValue_ComboBox.Text);
                    break;
                case InputControlTypes.MaskedTextBox:
                    string value = FieldValue_MaskedTextbox.Text;
                    if (FieldInfo.Type == TemplateFieldTypes.Date || FieldInfo.Type == TemplateFieldTypes.DateTime || FieldInfo.Type == TemplateFieldTypes.Time)
                    {
                        // Remove forward slashes and colons so that no text remains once trimmed
                        value = value.Replace("/", "");
                        value = value.Replace(":", "");
                        value = value.Trim();
                    }
                    result = string.IsNullOrEmpty(value);
                    break;
                case InputControlTypes.TextBox:
                    result = string.IsNullOrEmpty(FieldValue_TextBox.Text);
                    break;
            }

            return result;
        }

        /// <summary>
        /// A combo box with no selection gives null; masked text includes its separators, and other
        /// input types give null.
        /// </summary>
        public string GetValue()
        {
            string value = null;

            switch (_inputControl)
            {
                case InputControlTypes.ComboBox:                    
                    value = (string)FieldValue_ComboBox.SelectedItem;
                    break;
                case InputControlTypes.TextBox:                    
                    value = FieldValue_TextBox.Text;
                    break;
                case InputControlTypes.MaskedTextBox:                    
                    value = FieldValue_MaskedTextbox.Text;
                    break;
            }

            return value;
        }

        /// <summary>
        /// The picker opens at the field's default, parsed by DateTime.Parse under the current
        /// culture, or at the current time when there is no default. A default that cannot be
        /// parsed makes DateTime.Parse throw FormatException.
        /// </summary>
        private void Calendar_Button_Click(Object sender, System.EventArgs e)
        {
            DateTime initial_date = string.IsNullOrEmpty(FieldInfo.DefaultValue) ? DateTime.Now : DateTime.Parse(FieldInfo.DefaultValue);
            _datePickerForm.Show(Calendar_Button, "", initial_date);
        }

        /// <summary>
        /// FieldPanel handles this by taking the row out of its table and moving later rows up.
        /// </summary>
        private void RemoveField_Button_Click(Object sender, System.EventArgs e)
        {
            RemoveRequested(this, new System.EventArgs());
        }

        /// <summary>
        /// All three inputs share this handler. FieldPanel uses the event to decide whether a
        /// multi-valued field needs another row.
        /// </summary>
        private void FieldValue_TextChanged(object sender, EventArgs e)
        {
            if (_initialised) ValueChanged(this, new System.EventArgs()); 
        }

        #endregion

        #region Properties        

        public TemplateFieldInfo FieldInfo { get { return _fieldInfo; } }

        /// <summary>
        /// FieldPanel sets this to true on the rows it already has and to false on each row it
        /// adds.
        /// </summary>
        public bool DisplayRemoveButton
        {
            get { return RemoveField_Button.Visible; }
            set { RemoveField_Button.Visible = value; }
        }

        #endregion

        /// <summary>
        /// Which input the row shows, fills and reads.
        /// </summary>
        private enum InputControlTypes
        {
            ComboBox,
            MaskedTextBox,
            TextBox
        }        
    }
}
