// Written for the build: the first commit calls this dialog (BarcodePrinting_Form's import) but
// does not ship it. The plainest form its caller needs: one choice per import action, Import and
// Cancel. The chosen action is handed back on both, so the caller can keep it as the last one.
using System;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Barcodes.UI.WinForms
{
    /// <summary>
    /// Each choice is shown as a radio button. The button's Tag holds its BarcodeImportActions
    /// value, so reading the checked button back yields the action directly.
    /// </summary>
    internal class BarcodeImportAction_Dialog : FenveTia
    {
        public enum ImportFormResult
        {
            Cancel,
            Import,
        }

        /// <summary>
        /// The order of this table sets the order of the radio buttons from top to bottom. Index i
        /// is also used to place each button.
        /// </summary>
        private static readonly (BarcodeImportActions Action, string Text)[] Choices =
        {
            (BarcodeImportActions.PrintBarcodes, "Print barcodes"),
            (BarcodeImportActions.SaveBarcodes, "Save barcodes"),
            (BarcodeImportActions.SaveBarcodeImages, "Save barcode images"),
            (BarcodeImportActions.PrintCoversheets, "Print coversheets"),
        };

        private readonly RadioButton[] _choiceButtons;

        public BarcodeImportAction_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            Text = "Import Barcodes";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The buttons are stacked 26 pixels apart, starting 12 pixels from the top. With index
            // 3 the fourth button sits at 12 + 3 * 26 = 90.
            _choiceButtons = Choices.Select((c, i) => new RadioButton { Text = c.Text, Tag = c.Action, Left = 12, Top = 12 + i * 26, AutoSize = true }).ToArray();
            // With four choices, Import and Cancel sit at 20 + 4 * 26 = 124, and the client height
            // becomes 124 + 35 = 159.
            int buttons_top = 20 + Choices.Length * 26;
            ClientSize = new System.Drawing.Size(260, buttons_top + 35);
            var import_button = new Button { Text = "Import", DialogResult = DialogResult.OK, Left = 92, Top = buttons_top };
            var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 173, Top = buttons_top };
            Controls.AddRange(_choiceButtons);
            Controls.AddRange(new Control[] { import_button, cancel_button });
            AcceptButton = import_button;
            CancelButton = cancel_button;
        }

        public BarcodeImportActions ShowBarcodeImportActionDialog(IWin32Window owner, BarcodeImportActions current_action, BarcodePrintTemplateConfiguration? template, ref ImportFormResult result)
        {
            if (template != null)
            {
                Text = "Import Barcodes - " + template.Name;
            }

            foreach (var button in _choiceButtons)
            {
                // Only the button matching current_action is checked. If no choice matches, all
                // buttons start unchecked.
                button.Checked = (BarcodeImportActions)button.Tag! == current_action;
            }

            result = ShowDialog(owner) == DialogResult.OK ? ImportFormResult.Import : ImportFormResult.Cancel;

            var chosen = _choiceButtons.FirstOrDefault(b => b.Checked);
            // Unknown is returned when no button is checked. That happens if current_action
            // matched no choice and the user picked nothing.
            return chosen == null ? BarcodeImportActions.Unknown : (BarcodeImportActions)chosen.Tag!;
        }
    }
}
