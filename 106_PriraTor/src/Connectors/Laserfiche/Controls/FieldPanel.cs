/*
 * Shows one template field as a caption label above a column of FieldValueRow editors, and
 * collects the values entered in them. The constructor styles the caption from the field's
 * required flag and type, then adds the first row with its default value. Each row reports back
 * through ValueChanged and RemoveRequested: a change in the last row of a multi-valued field
 * appends an empty row, and a removal shifts the rows below it up by one. Only the newest row
 * hides its remove button, so the last row cannot be removed through its button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.Laserfiche.Library;

namespace PriraTor.Connectors.Laserfiche.Controls
{
    internal partial class FieldPanel : UserControl
    {
        #region Constants

        private const string MODULE_NAME = "TemplateField_Control";
        private const string REQUIRED_FIELD_SUFFIX = " (required)";
        private const string UNSUPPORTED_FIELD_SUFFIX = " (unsupported)";

        #endregion

        #region Fields

        private TemplateFieldInfo _fieldInfo;

        #endregion

        #region Constructors

        public FieldPanel(TemplateFieldInfo field_info)
        {
            // Initialise the component.
            InitializeComponent();

            _fieldInfo = field_info;
            FieldName_Label.Text = FieldInfo.Name;
            // Required styling is applied first, and the unsupported case below adds to it, so a
            // required Data field reads "Name (required) (unsupported)" in gray rather than red.
            if (FieldInfo.Required)
            {
                FieldName_Label.Text = FieldInfo.Name + REQUIRED_FIELD_SUFFIX;
                FieldName_Label.ForeColor = System.Drawing.Color.Red;
            }

            switch (FieldInfo.Type)
            {
                case TemplateFieldTypes.Data:
                    FieldName_Label.Text += UNSUPPORTED_FIELD_SUFFIX;
                    FieldName_Label.ForeColor = System.Drawing.Color.Gray;
                    break;
                case TemplateFieldTypes.Unknown:
                    FieldName_Label.Text += UNSUPPORTED_FIELD_SUFFIX;
                    FieldName_Label.ForeColor = System.Drawing.Color.Gray;
                    break;
            }

            AddFieldValueRow(true);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads rows in child order, which is the order they were added; the caption label is
        /// skipped by the exact-type check. Empty rows are dropped except for List fields, so a
        /// List row with nothing selected contributes the null from GetValue.
        /// </summary>
        public IEnumerable<string> GetValues()
        {
            var values = new List<string>();

            foreach (Control control in FieldValue_TableLayout.Controls)
            {
                if (control.GetType() == typeof(FieldValueRow))
                {
                    var value_row = (FieldValueRow)control;
                    var child_index = FieldValue_TableLayout.Controls.GetChildIndex(value_row);
                    if (!value_row.IsEmpty() || FieldInfo.Type == TemplateFieldTypes.List)
                    {
                        values.Add(value_row.GetValue());
                    }
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Every row style is switched to AutoSize so rows size to their content instead of the
        /// designer's fixed 30 pixels. Example: with the caption in row 0 and one value row,
        /// RowCount goes from 2 to 3 and the new row goes into row 2.
        /// </summary>
        public void AddFieldValueRow(bool show_default_value)
        {
            foreach (RowStyle row in FieldValue_TableLayout.RowStyles)
            {
                row.SizeType = SizeType.AutoSize;
            }

            foreach (Control control in FieldValue_TableLayout.Controls)
            {
                if (control.GetType() == typeof(FieldValueRow))
                {
                    ((FieldValueRow)control).DisplayRemoveButton = true;
                }
            }

            var value_row = new FieldValueRow(FieldInfo);
            value_row.DisplayRemoveButton = false; // default display remove button for this new value row to false
            FieldValue_TableLayout.RowCount++;
            FieldValue_TableLayout.Controls.Add(value_row, 0, FieldValue_TableLayout.RowCount - 1);
            value_row.Dock = DockStyle.Fill;
            // These handlers are wired before ShowDefaultValue runs, so showing a default can
            // raise ValueChanged, and for a multi-valued field that adds an empty row below.
            value_row.RemoveRequested += FieldValueRowControl_RemoveRequested;
            value_row.ValueChanged += FieldValueRowControl_ValueChanged;
            if (show_default_value)
            {
                value_row.ShowDefaultValue();
            }
        }

        /// <summary>
        /// Only an edit in the last row adds a row. Example: caption in row 0 and values in rows 1
        /// and 2, RowCount 3; typing in row 2 (RowCount - 1) adds row 3.
        /// </summary>
        private void FieldValueRowControl_ValueChanged(Object sender, EventArgs e)
        {
            if (FieldInfo.MultiValued)
            {
                var value_row = (Control)sender;
                var row_position = FieldValue_TableLayout.GetPositionFromControl(value_row).Row;
                if (row_position == FieldValue_TableLayout.RowCount - 1)
                {
                    // Add a new value row since the value in the last row of a multi-value field changed
                    AddFieldValueRow(false);
                }
            }
        }

        /// <summary>
        /// Relies on child order matching row order, so every control after the removed child index
        /// moves up one row. Example: values in rows 1–3 (child indexes 1–3); removing index 2
        /// drops RowCount from 4 to 3 and moves the old row 3 to row 2.
        /// </summary>
        private void FieldValueRowControl_RemoveRequested(Object sender, EventArgs e)
        {
            var cell_position = FieldValue_TableLayout.GetCellPosition((Control)sender);
            var child_index = FieldValue_TableLayout.Controls.GetChildIndex((Control)sender);

            // Remove row and adjust row indexes
            FieldValue_TableLayout.RowCount--;
            FieldValue_TableLayout.Controls.RemoveAt(child_index);
            for (int index = child_index; index < FieldValue_TableLayout.Controls.Count; index++)
            {
                var control = FieldValue_TableLayout.Controls[index];
                cell_position = FieldValue_TableLayout.GetCellPosition(control);
                FieldValue_TableLayout.SetRow(control, cell_position.Row - 1);
            }
        }

        #endregion

        #region Properties

        public TemplateFieldInfo FieldInfo { get { return _fieldInfo; } }

        #endregion
    }
}
