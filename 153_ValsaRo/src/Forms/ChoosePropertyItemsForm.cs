/*
 * Shows the given property names beside an editable multiline text that starts as initial_text;
 * double-clicking a name appends it between the begin and end marks. With marks "{" and "}" and
 * the text "Dear ", a double-click on Name gives "Dear {Name}". OK copies the text into
 * ReturnString and closes with DialogResult.OK; Cancel or Escape closes with Cancel and leaves
 * ReturnString as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ValsaRo.Forms
{
    /// <summary>
    /// Lets the user build a format text from property names: double-clicking a name appends it,
    /// wrapped in the begin and end marks (e.g. "{Name}"); OK returns the text in ReturnString.
    /// </summary>
    public class ChoosePropertyItemsForm : Form
    {
        private readonly string _beginProperty;
        private readonly string _endProperty;
        private readonly ListBox lbxItems = new() { Dock = DockStyle.Left, Width = 220 };
        private readonly TextBox tbxFieldValue = new() { Dock = DockStyle.Fill, Multiline = true };
        private readonly Button btnSave = new() { Text = "OK", Dock = DockStyle.Right };
        private readonly Button btnCancel = new() { Text = "Cancel", Dock = DockStyle.Right };

        public string ReturnString { get; set; } = string.Empty;

        public string FormName
        {
            get => Text;
            set => Text = value;
        }

        public ChoosePropertyItemsForm(string begin_property, string end_property, List<string> items, string initial_text)
        {
            _beginProperty = begin_property;
            _endProperty = end_property;

            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(btnSave);
            buttons.Controls.Add(btnCancel);
            // The fill text box is added first, so WinForms docks it last and it takes only the
            // space the list and the button panel leave.
            Controls.Add(tbxFieldValue);
            Controls.Add(lbxItems);
            Controls.Add(buttons);
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            Width = 600;
            Height = 400;

            lbxItems.DataSource = items;
            tbxFieldValue.Text = initial_text;
            lbxItems.DoubleClick += lbxItems_DoubleClick;
            btnSave.Click += btnSave_Click;
            btnCancel.Click += (_, _) => { DialogResult = DialogResult.Cancel; Close(); };
        }

        private void lbxItems_DoubleClick(object? sender, EventArgs e)
        {
            // A double-click with nothing selected does nothing.
            if (lbxItems.SelectedItem != null)
                tbxFieldValue.Text += _beginProperty + lbxItems.SelectedItem + _endProperty;
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            // ReturnString changes only here, so after Cancel it keeps its earlier value.
            ReturnString = tbxFieldValue.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
