/*
 * Serves the text-like editors (plain text, password and browsable) from one class whose editor
 * kind, validation mode and browse button kind are fixed at construction. ApplyValuesToCell swaps
 * in the cell type that matches the editor and, for browsable rows, attaches the browse handler
 * that matches the button kind. Key presses from the editing control are filtered through FormUtil
 * according to the validation mode, and the caret position is read from either a text box or the
 * browse editing control.
 */
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Windows.Native;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class PropertyGridTextBoxProperty 
        : PropertyGridPropertyBase
    {
        /// <summary>
        /// Receives exceptions raised while browsing for a folder.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        public PropertyGridTextBoxProperty(string id, string parent_id
                                            , PropertyEditors editor
                                            , TextBoxValidations validation
                                            , PropertyBrowseButtons browse_button, Microsoft.Extensions.Logging.ILogger logger)
            : base(id, parent_id)
        {
            Editor = editor;
            TextBoxValidator = validation;
            BrowseButtonType = browse_button;            
            _logger = logger;
        }

        public TextBoxValidations TextBoxValidator { get; }

        public PropertyBrowseButtons BrowseButtonType { get; }

        internal override void ApplyValuesToCell(ref DataGridViewCell cell)
        {
            // Editor values other than these three leave the passed cell unchanged.
            if (Editor == PropertyEditors.Browsable)
            {
                var _cell = new DataGridViewBrowseCell();
                cell = _cell;
                // Locked is carried over as AllowBrowsingOnly. Each handler receives the value by
                // ref and sets cancel_browse to abandon the change.
                _cell.AllowBrowsingOnly = Locked;

                // One handler is attached to each new cell. The Custom kind hands browsing to the
                // owning grid's CustomBrowse_Click, so it needs PropertyGrid to be set when the
                // cell is built.
                if (BrowseButtonType == PropertyBrowseButtons.File)
                    _cell.BrowseHandler += BrowseFile;
                else if (BrowseButtonType == PropertyBrowseButtons.Folder)
                    _cell.BrowseHandler += BrowseFolder;
                else if (BrowseButtonType == PropertyBrowseButtons.Custom)
                    _cell.BrowseHandler += PropertyGrid.CustomBrowse_Click;
            }
            else if (Editor == PropertyEditors.Password)
                cell = new DataGridViewPasswordCell();
            else if (Editor == PropertyEditors.TextBox)
            {
                var _cell = new DataGridViewTextBoxCell();
                // Locked text rows become read-only; the password branch does not apply Locked.
                _cell.ReadOnly = Locked;
                cell = _cell;
            }
        }

        /// <summary>
        /// On OK, writes the chosen file's full path into value; any other dialog result cancels
        /// the browse and leaves value as it was.
        /// </summary>
        private static void BrowseFile(object sender, ref string value, ref bool cancel_browse)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Title = "Browse for File";               
                if (ofd.ShowDialog() == DialogResult.OK)
                    value = ofd.FileName;
                else
                    cancel_browse = true;
            }
        }

        /// <summary>
        /// Delegates to OIFileDialog. A false result or any exception cancels the browse, and
        /// exceptions are logged instead of reaching the grid.
        /// </summary>
        private void BrowseFolder(object sender, ref string value, ref bool cancel_browse)
        {
            try
            {
                if (OIFileDialog.BrowseForFolder(null, "Browse for Folder", string.Empty, out string path))
                    value = path;
                else
                    cancel_browse = true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                cancel_browse = true;
            }
        }

        /// <summary>
        /// Text boxes and browse editing controls report their caret position; any other control
        /// falls back to 0.
        /// </summary>
        internal override int GetEditingControlCursorPosition(object editing_control)
        {
            if (editing_control is TextBox ctrl)
                return ctrl.SelectionStart;
            else if (editing_control is DataGridViewBrowseEditingControl cctrl)
                return cctrl.SelectionStart;
            return base.GetEditingControlCursorPosition(editing_control);
        }

        /// <summary>
        /// Keys that another handler has already marked as handled are left alone.
        /// </summary>
        internal override void OnEditorKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.Handled == false)
            {
                if (TextBoxValidator != TextBoxValidations.None)
                    switch (TextBoxValidator)
                    {
                        // Digits and Integer call the same helper and differ only in the flag
                        // passed; Numeric and UnsignedNumeric do the same with the decimal helper.
                        case TextBoxValidations.Digits:
                            FormUtil.AllowDigitsOnly(sender, e, false);
                            break;
                        case TextBoxValidations.Integer:
                            FormUtil.AllowDigitsOnly(sender, e, true);
                            break;
                        case TextBoxValidations.Numeric:
                            // The cast requires the editing control to be a TextBox; any other
                            // sender throws InvalidCastException.
                            FormUtil.AllowDecimalsOnly(sender, e, ((TextBox)sender).Text, false);
                            break;
                        case TextBoxValidations.UnsignedNumeric:
                            FormUtil.AllowDecimalsOnly(sender, e, ((TextBox)sender).Text, true);
                            break;
                        default:
                            break;
                    }
            }
        }
    }
}
