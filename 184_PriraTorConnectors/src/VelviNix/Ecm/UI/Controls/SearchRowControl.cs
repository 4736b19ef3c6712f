/*
 * One row of a search form: a label, an input control chosen from the field type and the settings,
 * and add, edit and delete buttons. SetupRow must run before anything else. It stores the field
 * info and the settings and creates the input control that the value getters, focus handling and
 * key handling read. Text edits on numeric fields are filtered in place with regular expressions.
 * Button clicks and key presses in the input are re-raised as the row's own events with the row as
 * sender, so a parent can tell which row acted.
 */
using PriraTor.Connectors.VelviNix.Ecm.Exceptions;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.UI.Resources;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls
{
    public partial class SearchRowControl : UserControl
    {
        private ViewFieldInfo _fieldInfo;
        /// <summary>
        /// Holds a DateRangeControl, a MultiTextBoxControl or a TextBox. The SearchValue getters
        /// and AndSearch choose their result by testing which one it is.
        /// </summary>
        private Control _inputControl;
        private FieldSearchSettings _searchSettings;

        public SearchRowControl()
        {
            InitializeComponent();
        }

        public event EventHandler AddRowClick;
        public event EventHandler DeleteRowClick;
        public event EventHandler EditRowClick;
        public event KeyEventHandler FieldValueKeyDown;

        /// <summary>
        /// field_values must not be null, and any missing entries become empty strings. When
        /// and_search is null it falls back to the settings' AndQueryDefault, and it only affects
        /// the multi text box.
        /// </summary>
        public void SetupRow(ViewFieldInfo field_info, FieldSearchSettings search_settings, string[] field_values, bool? and_search)
        {
            _fieldInfo = field_info;
            _searchSettings = search_settings;
            SuspendLayout();

            // A display name that is only whitespace counts as absent, so the label falls back to
            // the field name.
            if (!String.IsNullOrWhiteSpace(_searchSettings.DisplayName))
            {
                FieldName_Label.Text = _searchSettings.DisplayName;
            }
            else
            {
                FieldName_Label.Text = _searchSettings.FieldName;
            }
            // Date fields always get the date range control whatever InputType says, and the first
            // two values fill DateValue1 and DateValue2.
            if (field_info.FieldType == FieldTypes.FieldDate)
            {
                // Use the date range control            
                var date_control = new DateRangeControl()
                {
                    Dock = DockStyle.Fill,
                    Font = Font,
                    DateValue1 = field_values.Length > 0 ? field_values[0] : "",
                    DateValue2 = field_values.Length > 1 ? field_values[1] : ""
                };
                _inputControl = date_control;
            }
            else
            if (search_settings.InputType == FieldInputTypes.MultiTextBox)
            {
                var multi_textbox_control = new MultiTextBoxControl()
                {
                    Dock = DockStyle.Fill,
                    Font = Font,
                    InputValue1 = field_values.Length > 0 ? field_values[0] : "",
                    InputValue2 = field_values.Length > 1 ? field_values[1] : "",
                    InputValue3 = field_values.Length > 2 ? field_values[2] : "",
                    AndSearch = and_search ?? search_settings.AndQueryDefault
                };
                // Numeric filtering is attached to the multi text box and the plain text box, but
                // not to the date range control.
                multi_textbox_control.InputTextBoxTextChanged += Input_TextBox_TextChanged;
                _inputControl = multi_textbox_control;
            }
            else
            {
                var textbox_control = new TextBox()
                {
                    Dock = DockStyle.Fill,
                    Font = Font,
                    Text = field_values.Length > 0 ? field_values[0] : "",
                };
                textbox_control.TextChanged += Input_TextBox_TextChanged;
                _inputControl = textbox_control;
            }
            // Column 1 is the percent-sized column, so the input stretches across the space
            // between the label and the buttons.
            Main_TableLayoutPanel.Controls.Add(_inputControl, 1, 0);
            _inputControl.KeyDown += InputControl_KeyDown;

            // Tab Order
            FieldName_Label.TabIndex = 0;
            _inputControl.TabIndex = 1;
            AddRow_Button.TabIndex = 2;
            DeleteRow_Button.TabIndex = 3;

            ResumeLayout();
        }

        /// <summary>
        /// Chooses a filter from the field type. Long and short fields keep digits only, and
        /// double, float and currency fields keep digits and one decimal point. Other field types
        /// are left unchanged. The sender is cast to TextBox, so the control that raises the event
        /// must be a TextBox.
        /// </summary>
        private void Input_TextBox_TextChanged(object sender, EventArgs e)
        {
            switch (_fieldInfo.FieldType)
            {
                case FieldTypes.FieldLong:
                    AllowDigitsOnly((TextBox)sender, false);
                    break;
                case FieldTypes.FieldShort:
                    AllowDigitsOnly((TextBox)sender, false);
                    break;
                case FieldTypes.FieldDouble:
                    AllowDecimalsOnly((TextBox)sender, false);
                    break;
                case FieldTypes.FieldFloat:
                    AllowDecimalsOnly((TextBox)sender, false);
                    break;
                case FieldTypes.FieldCurrency:
                    AllowDecimalsOnly((TextBox)sender, false);
                    break;
            }
        }

        /// <summary>
        /// Rewrites the text with every match removed. In the branch the callers here use, the
        /// second alternative matches any non-digit, so 1a2b becomes 12.
        /// </summary>
        private static void AllowDigitsOnly(TextBox textbox, bool positive_only)
        {
            string pattern;
            if (positive_only)
            {
                pattern = @"[^\d]";
            }
            else
            {
                pattern = @"^[^\d\-]|[^\d]";
            }
            textbox.Text = Regex.Replace(textbox.Text, pattern, "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Removes every character that is not a digit or a point, and every point that has an
        /// earlier point before it, so 1.2.3x becomes 1.23.
        /// </summary>
        private static void AllowDecimalsOnly(TextBox textbox, bool positive_only)
        {
            string pattern = "";
            if (positive_only)
            {
                pattern = @"[^\d\.]|(?<=\..*)\."; // exclude negatives and multiple decimal points
            }
            else
            {
                pattern = @"^[^\d\-]|[^\d\.]|(?<=\..*)\.";
            }
            textbox.Text = Regex.Replace(textbox.Text, pattern, "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Throws if called before SetupRow, because _inputControl is still null.
        /// </summary>
        public void SetFocus()
        {
            _inputControl.Focus();
        }

        public ViewFieldInfo FieldInfo { get { return _fieldInfo; } }
        public FieldSearchSettings SearchSettings { get { return _searchSettings; } }

        /// <summary>
        /// Text box rows return their single text here. SearchValue2 and SearchValue3 return null
        /// for input kinds that have no second or third value.
        /// </summary>
        public string SearchValue1
        {
            get
            {
                if (_inputControl is DateRangeControl)
                {
                    return ((DateRangeControl)_inputControl).DateValue1;
                }
                else if (_inputControl is MultiTextBoxControl)
                {
                    return ((MultiTextBoxControl)_inputControl).InputValue1;
                }
                else
                {
                    return ((TextBox)_inputControl).Text;
                }
            }
        }

        public string SearchValue2
        {
            get
            {
                if (_inputControl is DateRangeControl)
                {
                    return ((DateRangeControl)_inputControl).DateValue2;
                }
                else if (_inputControl is MultiTextBoxControl)
                {
                    return ((MultiTextBoxControl)_inputControl).InputValue2;
                }
                else
                {
                    return null;
                }
            }
        }

        public string SearchValue3
        {
            get
            {
                if (_inputControl is MultiTextBoxControl)
                {
                    return ((MultiTextBoxControl)_inputControl).InputValue3;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Only the multi text box carries an AND flag, so every other row reports false.
        /// </summary>
        public bool AndSearch
        {
            get
            {
                if (_inputControl is MultiTextBoxControl)
                {
                    return ((MultiTextBoxControl)_inputControl).AndSearch;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the label text, which is the display name or, when that is blank, the field
        /// name.
        /// </summary>
        public string DisplayName { get { return FieldName_Label.Text; } }
        /// <summary>
        /// Switches the label column from auto size to a fixed width, so rows given the same value
        /// line up their inputs.
        /// </summary>
        public int LabelColumnWidth
        {
            set
            {
                Main_TableLayoutPanel.ColumnStyles[0].SizeType = SizeType.Absolute;
                Main_TableLayoutPanel.ColumnStyles[0].Width = value;
            }
        }
        /// <summary>
        /// All three buttons start hidden in the designer, so a parent must show the ones it needs.
        /// </summary>
        public bool AddButtonVisible { get { return AddRow_Button.Visible; } set { AddRow_Button.Visible = value; } }
        public bool DeleteButtonVisible { get { return DeleteRow_Button.Visible; } set { DeleteRow_Button.Visible = value; } }
        public bool EditButtonVisible { get { return EditRow_Button.Visible; } set { EditRow_Button.Visible = value; } }
        /// <summary>
        /// Re-raises the click with the row as sender, and does nothing when no handler is
        /// subscribed.
        /// </summary>
        private void AddRow_Button_Click(object sender, EventArgs e)
        {
            if (AddRowClick != null)
            {
                AddRowClick(this, e);
            }
        }

        private void DeleteRow_Button_Click(object sender, EventArgs e)
        {
            if (DeleteRowClick != null)
            {
                DeleteRowClick(this, e);
            }
        }

        /// <summary>
        /// Forwards key presses from the input control with the row as sender, so one handler can
        /// serve every row.
        /// </summary>
        private void InputControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (FieldValueKeyDown != null)
            {
                FieldValueKeyDown(this, e);
            }
        }

        private void EditRow_Button_Click(object sender, EventArgs e)
        {
            if (EditRowClick != null)
            {
                EditRowClick(this, e);
            }
        }
    }
}
