// Written for the build (not shipped): the editor for a grid column's validation calculation or query, opened from
// the grid columns and grid processing forms. It edits the text, turns validation on or off, and lists the
// placeholders (the grid's columns, then the KFI's fields) that the text may use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    /// <summary>
    /// Callers build the form with its placeholders, or pass new ones through the longer ShowDialog
    /// overload, show it modally, and then read EnableValidation and ValidationText.
    /// </summary>
    internal class GridValidationEdit_Form : Form
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Not readonly because the longer ShowDialog overload swaps in a new set before showing.
        /// Keys are the placeholder tokens and values their display names, listed in insertion
        /// order.
        /// </summary>
        private OrderedDictionary _placeholderNames;
        private readonly CheckBox Enable_CheckBox;
        private readonly TextBox Validation_TextBox;
        private readonly ListBox Placeholders_ListBox;
        private readonly Label Placeholders_Label;
        private readonly Button OK_Button;
        private readonly Button Cancel_Button;

        /// <summary>
        /// Starts with no placeholders and as a calculation; placeholders can still be supplied
        /// later through the longer ShowDialog overload.
        /// </summary>
        public GridValidationEdit_Form(AppContext app_context, ILogger logger)
            : this(app_context, new OrderedDictionary(), true, logger)
        {
        }

        public GridValidationEdit_Form(AppContext app_context, OrderedDictionary placeholder_names, bool is_calculation, ILogger logger)
        {
            _logger = logger;
            // A null argument becomes an empty dictionary, so FillPlaceholders can enumerate
            // without a null check.
            _placeholderNames = placeholder_names ?? new OrderedDictionary();
            IsCalculation = is_calculation;

            Enable_CheckBox = new CheckBox { Text = "Enable validation", Location = new Point(12, 12), AutoSize = true };
            Validation_TextBox = new TextBox { Location = new Point(12, 38), Size = new Size(360, 150), Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom };
            Placeholders_Label = new Label { Text = "Placeholders (double-click to insert)", Location = new Point(384, 15), AutoSize = true };
            Placeholders_ListBox = new ListBox { Location = new Point(384, 38), Size = new Size(228, 150), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom };
            OK_Button = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(456, 200), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Cancel_Button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(537, 200), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

            // InsertSelectedPlaceholder checks the text box's Enabled flag, so unticking the box
            // also blocks double-click inserts.
            Enable_CheckBox.CheckedChanged += (_, _) => Validation_TextBox.Enabled = Placeholders_ListBox.Enabled = Enable_CheckBox.Checked;
            Placeholders_ListBox.DoubleClick += (_, _) => InsertSelectedPlaceholder();

            // Both buttons carry a DialogResult, so clicking either one, or pressing Enter or Esc,
            // closes the modal dialog with that result.
            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;
            ClientSize = new Size(624, 235);
            MinimumSize = new Size(480, 240);
            Controls.AddRange(new Control[] { Enable_CheckBox, Validation_TextBox, Placeholders_Label, Placeholders_ListBox, OK_Button, Cancel_Button });
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>True for a calculation (an expression over the placeholders), false for a query.</summary>
        public bool IsCalculation { get; private set; }

        /// <summary>
        /// This and ValidationText read the controls directly, so they hold the edited values even
        /// after Cancel; callers should check the returned DialogResult first.
        /// </summary>
        public bool EnableValidation => Enable_CheckBox.Checked;

        public string ValidationText => Validation_TextBox.Text;

        /// <summary>
        /// The placeholders a grid validation may use: the grid's columns as prefix and number from 1 ("GI1" for the
        /// first input column), then the KFI's fields as "F" and number.
        /// </summary>
        public static OrderedDictionary GetPlaceholderNames(IList<string> column_names, KfiConfiguration? kfi, string prefix)
        {
            // Keys compare case-insensitively and are assigned through the indexer, so a repeated
            // key overwrites the earlier value instead of throwing. For example, prefix "GI" with
            // columns Date and Amount gives GI1=Date and GI2=Amount, followed by F1, F2 and so on.
            var names = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
            // A null column list counts as zero columns, and the loop body runs only when the list
            // is non-null.
            for (int i = 0; i < (column_names?.Count ?? 0); i++)
                names[prefix + (i + 1)] = column_names![i];
            // A null KFI, or one with null Fields, adds no "F" entries.
            if (kfi?.Fields != null)
            {
                for (int i = 0; i < kfi.Fields.Count; i++)
                    names["F" + (i + 1)] = kfi.Fields[i].Name;
            }
            return names;
        }

        /// <summary>Shows the editor with the placeholders given at construction.</summary>
        public DialogResult ShowGridValidationEditDialog(string title, bool enable_validation, string validation_text, IWin32Window owner)
        {
            Text = title;
            Enable_CheckBox.Checked = enable_validation;
            // Set here rather than left to CheckedChanged, because that event doesn't fire when
            // Checked already has the value being assigned.
            Validation_TextBox.Enabled = Placeholders_ListBox.Enabled = enable_validation;
            // Null text shows as an empty box.
            Validation_TextBox.Text = validation_text ?? string.Empty;
            // Refilled on every show, clearing earlier items, so a reused form lists the current
            // dictionary.
            FillPlaceholders();
            return ShowDialog(owner);
        }

        /// <summary>Shows the editor with the given placeholders and kind of validation.</summary>
        public DialogResult ShowDialog(AppContext app_context, IWin32Window owner, bool enable_validation, string validation_text,
                                       OrderedDictionary placeholder_names, string title, bool is_calculation)
        {
            // Replaces the placeholders and kind of validation before delegating, so this form can
            // be reused with different grids.
            _placeholderNames = placeholder_names ?? new OrderedDictionary();
            IsCalculation = is_calculation;
            return ShowGridValidationEditDialog(title, enable_validation, validation_text, owner);
        }

        private void FillPlaceholders()
        {
            Placeholders_ListBox.Items.Clear();
            // Keys are never null in an OrderedDictionary, so only a null value needs the
            // empty-string fallback.
            foreach (DictionaryEntry entry in _placeholderNames)
                Placeholders_ListBox.Items.Add(new PlaceholderItem(entry.Key.ToString()!, entry.Value?.ToString() ?? string.Empty));
        }

        private void InsertSelectedPlaceholder()
        {
            // Does nothing when no item is selected or validation is switched off.
            if (Placeholders_ListBox.SelectedItem is not PlaceholderItem item || !Validation_TextBox.Enabled)
                return;
            // SelectedText replaces the current selection or inserts at the caret; key GI2 inserts
            // "{GI2}".
            Validation_TextBox.SelectedText = "{" + item.Key + "}";
            Validation_TextBox.Focus();
        }

        private sealed record PlaceholderItem(string Key, string Name)
        {
            /// <summary>
            /// Doubled braces yield literal braces, so key GI1 named Date is listed as "{GI1}
            /// Date".
            /// </summary>
            public override string ToString() => $"{{{Key}}}  {Name}";
        }
    }
}
