/*
 * Lets the user pick which barcode types to search for, starting from a stored flag value and an
 * accepted list, and hands back the edited value only when OK is pressed. Four special accepted
 * values become radio buttons, and every other accepted type becomes a sorted checkbox under a
 * "specify" radio. While the dialog is open, _barcodeTypes is the working value: checkbox handlers
 * add and clear bits in it, and the OK handler rebuilds it from whichever control is selected. The
 * _isLoading flag is raised while code sets controls, so their change handlers return early and
 * leave _barcodeTypes alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    /// <summary>
    /// Derives from FenveTia, which supplies ShowOIDialog, _dialogResult and _logger used below.
    /// </summary>
    internal class BarcodeType_Dialog : FenveTia
    {
        /// <summary>
        /// Working copy of the caller's value; the caller only receives it after OK.
        /// </summary>
        private BarcodeTypeFlags _barcodeTypes;
        /// <summary>
        /// Types the caller allows; decides which radios are shown and which checkboxes are
        /// created.
        /// </summary>
        private List<BarcodeTypeFlags> _acceptedBarcodeTypes;
        /// <summary>
        /// One checkbox per regular accepted type, each tagged with its flag.
        /// </summary>
        private List<CheckBox> _barcodeCheckboxes;
        /// <summary>
        /// While true, radio and checkbox change handlers return without acting.
        /// </summary>
        private bool _isLoading;

        private IContainer components;
        private TableLayoutPanel Form_TableLayoutPanel;
        private RadioButton SpecifyTypes_RadioButton;
        private RadioButton Unknown_RadioButton;
        private RadioButton NoneSeparatorPages_RadioButton;
        private RadioButton None_RadioButton;
        private RadioButton NoneFixedPageCount_RadioButton;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private GroupBox BarcodeTypes_GroupBox;
        private TableLayoutPanel BarcodeTypes_TableLayoutPanel;
        private ToolTip Common_ToolTip;

        public BarcodeType_Dialog(Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        public DialogResult ShowBarcodeTypeDialog(IWin32Window owner, IEnumerable<BarcodeTypeFlags> accepted_barcode_types, ref BarcodeTypeFlags barcode_types)
        {
            _barcodeTypes = barcode_types;
            // A null accepted list is treated as empty, so no radio or checkbox is offered.
            _acceptedBarcodeTypes = (accepted_barcode_types ?? Enumerable.Empty<BarcodeTypeFlags>()).ToList();
            _barcodeCheckboxes = new List<CheckBox>(_acceptedBarcodeTypes.Count);

            // The ref argument is written back only on OK; on any other result the caller's value
            // stays as it was.
            var result = ShowOIDialog(owner, AddBarcodeTypes, null);
            if (result == DialogResult.OK)
            {
                barcode_types = _barcodeTypes;
            }
            return _dialogResult;
        }

        /// <summary>
        /// Hides all four special radios, then re-shows only the accepted ones, so a radio can be
        /// selected only if its value is in the accepted list.
        /// </summary>
        private bool AddBarcodeTypes()
        {
            _isLoading = true;

            Unknown_RadioButton.Visible = false;
            None_RadioButton.Visible = false;
            NoneFixedPageCount_RadioButton.Visible = false;
            NoneSeparatorPages_RadioButton.Visible = false;
            SpecifyTypes_RadioButton.Checked = true;

            // Create the list of output check boxes
            foreach (var barcode_type in _acceptedBarcodeTypes)
            {
                switch (barcode_type)
                {
                    case BarcodeTypeFlags.Unknown:
                        Unknown_RadioButton.Visible = true;
                        // Selecting a matching radio also unchecks its sibling radios, including
                        // the specify radio checked above.
                        Unknown_RadioButton.Checked = (_barcodeTypes == barcode_type);
                        break;
                    case BarcodeTypeFlags.None:
                        None_RadioButton.Visible = true;
                        None_RadioButton.Checked = (_barcodeTypes == barcode_type);
                        break;
                    case BarcodeTypeFlags.TwentyNone:
                        NoneFixedPageCount_RadioButton.Visible = true;
                        NoneFixedPageCount_RadioButton.Checked = (_barcodeTypes == barcode_type);
                        break;
                    case BarcodeTypeFlags.TwentyNoneSeparatorPage:
                        NoneSeparatorPages_RadioButton.Visible = true;
                        NoneSeparatorPages_RadioButton.Checked = (_barcodeTypes == barcode_type);
                        break;
                    default:
                        _barcodeCheckboxes.Add(CreateBarcodeCheckBox(barcode_type));
                        break;
                }
            }

            // Sort the barcode checkboxes
            _barcodeCheckboxes.Sort((CheckBox x, CheckBox y) => string.Compare(x.Text, y.Text));

            // Add the barcode checkboxes
            BarcodeTypes_TableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            // With GrowStyle set to AddRows, each checkbox gets its own row in the one-column
            // table; the new rows are then switched to AutoSize.
            BarcodeTypes_TableLayoutPanel.Controls.AddRange(_barcodeCheckboxes.ToArray());
            AutoSizeRows(BarcodeTypes_TableLayoutPanel);

            // Specify mode is hidden when no accepted type produced a checkbox. With checkboxes, a
            // stored regular barcode mask keeps specify mode.
            SpecifyTypes_RadioButton.Visible = _barcodeCheckboxes.Count > 0;
            // If checkboxes exist but the stored value is not a regular barcode mask and matched
            // no radio, specify mode is dropped so the fallback below can run.
            if (_barcodeCheckboxes.Count > 0 && !_barcodeTypes.IsRegularBarcodeType())
            {
                SpecifyTypes_RadioButton.Checked = false;
            }

            // Fallback when nothing is selected: Unknown if it is offered, otherwise the specify
            // radio.
            if (!Unknown_RadioButton.Checked &&
                !SpecifyTypes_RadioButton.Checked &&
                !None_RadioButton.Checked &&
                !NoneFixedPageCount_RadioButton.Checked &&
                !NoneSeparatorPages_RadioButton.Checked)
            {
                if (Unknown_RadioButton.Visible)
                {
                    Unknown_RadioButton.Checked = true;
                    _barcodeTypes = BarcodeTypeFlags.Unknown;
                }
                else
                {
                    SpecifyTypes_RadioButton.Checked = true;
                }
            }

            _isLoading = false;

            // Refresh the statuses of the checkboxes
            RefreshCheckBoxStatuses();

            // From here on a special value is replaced by Unknown, so later checkbox edits combine
            // flags onto it rather than onto a mode value.
            if (_barcodeTypes.IsNonBarcodeType())
            {
                _barcodeTypes = BarcodeTypeFlags.Unknown;
            }

            return true;
        }

        /// <summary>
        /// Refresh the barcode types checkboxes
        /// </summary>
        private void LoadBarcodeCheckBoxValues()
        {
            // Guards against each checkbox change editing _barcodeTypes while the boxes are being
            // reset.
            _isLoading = true;

            foreach (var checkBox in _barcodeCheckboxes)
            {
                if (SpecifyTypes_RadioButton.Checked)
                {
                    var barcodeType = (BarcodeTypeFlags)checkBox.Tag;
                    // A box is ticked only when all of its flag bits are present in the working
                    // mask.
                    checkBox.Checked = (_barcodeTypes & barcodeType) == barcodeType;
                }
                else
                {
                    // Outside specify mode the disabled boxes show all ticked under Unknown and
                    // all cleared under the none modes.
                    checkBox.Checked = Unknown_RadioButton.Checked;
                }
            }

            _isLoading = false;
        }

        /// <summary>
        /// Refresh the barcode type checkboxes availability
        /// </summary>
        private void RefreshCheckBoxStatuses()
        {
            // Refresh the barcode types statuses
            BarcodeTypes_GroupBox.Enabled = SpecifyTypes_RadioButton.Checked;
        }

        /// <summary>
        /// Check whether not none or unknown are selected
        /// </summary>
        private bool SpecificBarcodeSelected()
        {
            // An empty checkbox list returns false, so the OK handler's specify mode then rejects
            // the choice.
            foreach (var checkBox in _barcodeCheckboxes)
            {
                if (checkBox.Checked)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Autosize row style in a table layout
        /// </summary>
        private void AutoSizeRows(TableLayoutPanel table_layout)
        {
            // Also converts the designer's single percent row, so every row sizes to its checkbox.
            foreach (RowStyle r in table_layout.RowStyles)
            {
                if (r.SizeType != SizeType.AutoSize)
                {
                    r.SizeType = SizeType.AutoSize;
                }
            }
        }

        /// <summary>
        /// Create a barcode checkbox
        /// </summary>
        private CheckBox CreateBarcodeCheckBox(BarcodeTypeFlags barcode_type)
        {
            // Tag keeps the flag so handlers can cast it back without parsing the text.
            var result = new CheckBox
            {
                AutoSize = true,
                Margin = new Padding(3, 0, 3, 0),
                Text = BarcodeRecognition.BarcodeNameFromType(barcode_type, _logger),
                Tag = barcode_type
            };

            Common_ToolTip.SetToolTip(result, "Search for '" + result.Text + "' barcode types");

            switch (barcode_type)
            {
                case BarcodeTypeFlags.Unknown:
                case BarcodeTypeFlags.None:
                case BarcodeTypeFlags.TwentyNone:
                case BarcodeTypeFlags.TwentyNoneSeparatorPage:
                    result.Checked = _barcodeTypes == barcode_type;
                    break;
                default:
                    // Example: a regular stored mask holding flags A and B ticks the boxes for A
                    // and B only. A stored value of zero ticks every box except ImageSeparatorPage
                    // and OmrPatchCode.
                    result.Checked = (_barcodeTypes.IsRegularBarcodeType() && (_barcodeTypes & barcode_type) == barcode_type) ||
                                     ((int)_barcodeTypes == 0 && barcode_type != BarcodeTypeFlags.ImageSeparatorPage && barcode_type != BarcodeTypeFlags.OmrPatchCode);
                    break;
            }

            result.CheckedChanged += BarcodeType_CheckBox_CheckedChanged;

            return result;
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // The warning leaves the dialog open, so the user can correct the selection.
            if (SpecifyTypes_RadioButton.Checked && !SpecificBarcodeSelected())
            {
                LoggingNotification.LogWarningAndShowUser("Please select a barcode type to search for", "No Barcode Type Selected");
                return;
            }

            if (SpecifyTypes_RadioButton.Checked)
            {
                // The mask is rebuilt from the ticked boxes instead of trusting incremental edits,
                // starting from Unknown and OR-ing each ticked tag.
                _barcodeTypes = BarcodeTypeFlags.Unknown;

                // Combine barcodeTypes
                foreach (var checkBox in _barcodeCheckboxes)
                {
                    if (checkBox.Checked)
                    {
                        _barcodeTypes |= (BarcodeTypeFlags)checkBox.Tag;
                    }
                }
            }
            else if (None_RadioButton.Checked)
            {
                _barcodeTypes = BarcodeTypeFlags.None;
            }
            else if (NoneFixedPageCount_RadioButton.Checked)
            {
                _barcodeTypes = BarcodeTypeFlags.TwentyNone;
            }
            else if (NoneSeparatorPages_RadioButton.Checked)
            {
                _barcodeTypes = BarcodeTypeFlags.TwentyNoneSeparatorPage;
            }
            else
            {
                // Covers the Unknown radio and the case where no radio is selected.
                _barcodeTypes = BarcodeTypeFlags.Unknown;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // Cancel_Button is also the form's CancelButton, so Escape arrives here as well.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void BarcodeType_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var radioButton = sender as RadioButton;
            // Switching radios raises the event on both the old and new button; only the newly
            // checked one is acted on, and never during loading.
            if (radioButton == null || !radioButton.Checked || _isLoading)
                return;

            RefreshCheckBoxStatuses();
            LoadBarcodeCheckBoxValues();
        }

        /// <summary>
        /// Handle the checkbox being checked
        /// </summary>
        private void BarcodeType_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;

            // Checkbox edits only affect the mask in specify mode; in other modes OK ignores the
            // checkboxes.
            if (!SpecifyTypes_RadioButton.Checked)
                return;

            var cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }

            // Clears a leftover special value so the new flag is not OR-ed into it.
            if (_barcodeTypes.IsNonBarcodeType())
            {
                _barcodeTypes = BarcodeTypeFlags.Unknown;
            }

            var barcodeType = (BarcodeTypeFlags)cb.Tag;
            if (cb.Checked)
            {
                _barcodeTypes |= barcodeType;

                var oldId = _barcodeTypes;
                if (barcodeType == BarcodeTypeFlags.OmrSeparatorPage)
                {
                    // OmrSeparatorPage, ImageSeparatorPage and OmrPatchCode exclude each other;
                    // checking one removes the other two bits from the mask.
                    _barcodeTypes &= ~(BarcodeTypeFlags.ImageSeparatorPage | BarcodeTypeFlags.OmrPatchCode);
                }
                else if (barcodeType == BarcodeTypeFlags.ImageSeparatorPage)
                {
                    _barcodeTypes &= ~(BarcodeTypeFlags.OmrSeparatorPage | BarcodeTypeFlags.OmrPatchCode);
                }
                else if (barcodeType == BarcodeTypeFlags.OmrPatchCode)
                {
                    _barcodeTypes &= ~(BarcodeTypeFlags.OmrSeparatorPage | BarcodeTypeFlags.ImageSeparatorPage);
                }

                // The boxes are unticked only when bits were actually cleared; _isLoading stops
                // their handlers from editing the mask again.
                if (oldId != _barcodeTypes)
                {
                    _isLoading = true;
                    // Uncheck other separator page types that may have been automatically changed
                    if (barcodeType != BarcodeTypeFlags.OmrSeparatorPage)
                        UncheckBarcodeType(BarcodeTypeFlags.OmrSeparatorPage);
                    if (barcodeType != BarcodeTypeFlags.ImageSeparatorPage)
                        UncheckBarcodeType(BarcodeTypeFlags.ImageSeparatorPage);
                    if (barcodeType != BarcodeTypeFlags.OmrPatchCode)
                        UncheckBarcodeType(BarcodeTypeFlags.OmrPatchCode);
                    _isLoading = false;
                }
            }
            else
            {
                _barcodeTypes &= ~barcodeType;
            }
        }

        private void UncheckBarcodeType(BarcodeTypeFlags barcode_type)
        {
            // Matches on the exact tag; a type with no checkbox is skipped.
            var checkBox = _barcodeCheckboxes.FirstOrDefault(c => (BarcodeTypeFlags)c.Tag == barcode_type);
            if (checkBox != null && checkBox.Checked)
            {
                checkBox.Checked = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip, so disposing it releases the tooltip too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows hold None, fixed page count, separator pages, Unknown and specify in order, then
        /// the checkbox group and the buttons. The percent row gives spare height to the group,
        /// which is capped at 300 pixels tall; its inner table scrolls when there are many types.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(BarcodeType_Dialog));
            this.Form_TableLayoutPanel = new TableLayoutPanel();
            this.SpecifyTypes_RadioButton = new RadioButton();
            this.Unknown_RadioButton = new RadioButton();
            this.NoneSeparatorPages_RadioButton = new RadioButton();
            this.None_RadioButton = new RadioButton();
            this.NoneFixedPageCount_RadioButton = new RadioButton();
            this.Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            this.Cancel_Button = new Button();
            this.OK_Button = new Button();
            this.BarcodeTypes_GroupBox = new GroupBox();
            this.BarcodeTypes_TableLayoutPanel = new TableLayoutPanel();
            this.Common_ToolTip = new ToolTip(this.components);
            this.Form_TableLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.BarcodeTypes_GroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // Form_TableLayoutPanel
            //
            this.Form_TableLayoutPanel.AutoSize = true;
            this.Form_TableLayoutPanel.ColumnCount = 1;
            this.Form_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.Form_TableLayoutPanel.Controls.Add(this.SpecifyTypes_RadioButton, 0, 4);
            this.Form_TableLayoutPanel.Controls.Add(this.Unknown_RadioButton, 0, 3);
            this.Form_TableLayoutPanel.Controls.Add(this.NoneSeparatorPages_RadioButton, 0, 2);
            this.Form_TableLayoutPanel.Controls.Add(this.None_RadioButton, 0, 0);
            this.Form_TableLayoutPanel.Controls.Add(this.NoneFixedPageCount_RadioButton, 0, 1);
            this.Form_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 6);
            this.Form_TableLayoutPanel.Controls.Add(this.BarcodeTypes_GroupBox, 0, 5);
            this.Form_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Form_TableLayoutPanel.Location = new Point(0, 0);
            this.Form_TableLayoutPanel.Name = "Form_TableLayoutPanel";
            this.Form_TableLayoutPanel.RowCount = 7;
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Form_TableLayoutPanel.Size = new Size(248, 227);
            this.Form_TableLayoutPanel.TabIndex = 0;
            //
            // SpecifyTypes_RadioButton
            //
            this.SpecifyTypes_RadioButton.AutoSize = true;
            this.SpecifyTypes_RadioButton.Location = new Point(3, 79);
            this.SpecifyTypes_RadioButton.Margin = new Padding(3, 1, 3, 1);
            this.SpecifyTypes_RadioButton.Name = "SpecifyTypes_RadioButton";
            this.SpecifyTypes_RadioButton.Size = new Size(223, 17);
            this.SpecifyTypes_RadioButton.TabIndex = 4;
            this.SpecifyTypes_RadioButton.TabStop = true;
            this.SpecifyTypes_RadioButton.Text = "Specify barcode types to search for below";
            this.Common_ToolTip.SetToolTip(this.SpecifyTypes_RadioButton, "Limit the types of barcodes that are searched for");
            this.SpecifyTypes_RadioButton.UseVisualStyleBackColor = true;
            this.SpecifyTypes_RadioButton.CheckedChanged += new EventHandler(this.BarcodeType_RadioButton_CheckedChanged);
            //
            // Unknown_RadioButton
            //
            this.Unknown_RadioButton.AutoSize = true;
            this.Unknown_RadioButton.Location = new Point(3, 60);
            this.Unknown_RadioButton.Margin = new Padding(3, 1, 3, 1);
            this.Unknown_RadioButton.Name = "Unknown_RadioButton";
            this.Unknown_RadioButton.Size = new Size(210, 17);
            this.Unknown_RadioButton.TabIndex = 3;
            this.Unknown_RadioButton.TabStop = true;
            this.Unknown_RadioButton.Text = "Unknown (search for all barcode types)";
            this.Common_ToolTip.SetToolTip(this.Unknown_RadioButton, "Search for any available barcode type");
            this.Unknown_RadioButton.UseVisualStyleBackColor = true;
            this.Unknown_RadioButton.CheckedChanged += new EventHandler(this.BarcodeType_RadioButton_CheckedChanged);
            //
            // NoneSeparatorPages_RadioButton
            //
            this.NoneSeparatorPages_RadioButton.AutoSize = true;
            this.NoneSeparatorPages_RadioButton.Location = new Point(3, 41);
            this.NoneSeparatorPages_RadioButton.Margin = new Padding(3, 1, 3, 1);
            this.NoneSeparatorPages_RadioButton.Name = "NoneSeparatorPages_RadioButton";
            this.NoneSeparatorPages_RadioButton.Size = new Size(145, 17);
            this.NoneSeparatorPages_RadioButton.TabIndex = 2;
            this.NoneSeparatorPages_RadioButton.TabStop = true;
            this.NoneSeparatorPages_RadioButton.Text = "(none) - Separator pages";
            this.Common_ToolTip.SetToolTip(this.NoneSeparatorPages_RadioButton, "Do not search for barcodes documents use separator pages");
            this.NoneSeparatorPages_RadioButton.UseVisualStyleBackColor = true;
            this.NoneSeparatorPages_RadioButton.CheckedChanged += new EventHandler(this.BarcodeType_RadioButton_CheckedChanged);
            //
            // None_RadioButton
            //
            this.None_RadioButton.AutoSize = true;
            this.None_RadioButton.Location = new Point(3, 3);
            this.None_RadioButton.Margin = new Padding(3, 3, 3, 1);
            this.None_RadioButton.Name = "None_RadioButton";
            this.None_RadioButton.Size = new Size(55, 17);
            this.None_RadioButton.TabIndex = 0;
            this.None_RadioButton.TabStop = true;
            this.None_RadioButton.Text = "(none)";
            this.Common_ToolTip.SetToolTip(this.None_RadioButton, "Do not search for barcodes");
            this.None_RadioButton.UseVisualStyleBackColor = true;
            this.None_RadioButton.CheckedChanged += new EventHandler(this.BarcodeType_RadioButton_CheckedChanged);
            //
            // NoneFixedPageCount_RadioButton
            //
            this.NoneFixedPageCount_RadioButton.AutoSize = true;
            this.NoneFixedPageCount_RadioButton.Location = new Point(3, 22);
            this.NoneFixedPageCount_RadioButton.Margin = new Padding(3, 1, 3, 1);
            this.NoneFixedPageCount_RadioButton.Name = "NoneFixedPageCount_RadioButton";
            this.NoneFixedPageCount_RadioButton.Size = new Size(146, 17);
            this.NoneFixedPageCount_RadioButton.TabIndex = 1;
            this.NoneFixedPageCount_RadioButton.TabStop = true;
            this.NoneFixedPageCount_RadioButton.Text = "(none) - Fixed page count";
            this.Common_ToolTip.SetToolTip(this.NoneFixedPageCount_RadioButton, "Do not search for barcodes documents use a fixed page count");
            this.NoneFixedPageCount_RadioButton.UseVisualStyleBackColor = true;
            this.NoneFixedPageCount_RadioButton.CheckedChanged += new EventHandler(this.BarcodeType_RadioButton_CheckedChanged);
            //
            // Buttons_FlowLayoutPanel
            //
            this.Buttons_FlowLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new Point(43, 188);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new Size(202, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 5;
            //
            // Cancel_Button
            //
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(104, 3);
            this.Cancel_Button.MinimumSize = new Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(95, 30);
            this.Cancel_Button.TabIndex = 3;
            this.Cancel_Button.Text = "&Cancel";
            this.Common_ToolTip.SetToolTip(this.Cancel_Button, "Reject the changes and close this dialog");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            this.Cancel_Button.Click += new EventHandler(this.Cancel_Button_Click);
            //
            // OK_Button
            //
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new Point(3, 3);
            this.OK_Button.MinimumSize = new Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(95, 30);
            this.OK_Button.TabIndex = 2;
            this.OK_Button.Text = "&OK";
            this.Common_ToolTip.SetToolTip(this.OK_Button, "Accept the changes and close this dialog");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            //
            // BarcodeTypes_GroupBox
            //
            this.BarcodeTypes_GroupBox.AutoSize = true;
            this.BarcodeTypes_GroupBox.Controls.Add(this.BarcodeTypes_TableLayoutPanel);
            this.BarcodeTypes_GroupBox.Dock = DockStyle.Fill;
            this.BarcodeTypes_GroupBox.Location = new Point(3, 97);
            this.BarcodeTypes_GroupBox.Margin = new Padding(3, 0, 3, 3);
            this.BarcodeTypes_GroupBox.MaximumSize = new Size(0, 300);
            this.BarcodeTypes_GroupBox.Name = "BarcodeTypes_GroupBox";
            this.BarcodeTypes_GroupBox.Size = new Size(242, 85);
            this.BarcodeTypes_GroupBox.TabIndex = 6;
            this.BarcodeTypes_GroupBox.TabStop = false;
            //
            // BarcodeTypes_TableLayoutPanel
            //
            this.BarcodeTypes_TableLayoutPanel.AutoScroll = true;
            this.BarcodeTypes_TableLayoutPanel.AutoSize = true;
            this.BarcodeTypes_TableLayoutPanel.ColumnCount = 1;
            this.BarcodeTypes_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.BarcodeTypes_TableLayoutPanel.Dock = DockStyle.Fill;
            this.BarcodeTypes_TableLayoutPanel.Location = new Point(3, 16);
            this.BarcodeTypes_TableLayoutPanel.Name = "BarcodeTypes_TableLayoutPanel";
            this.BarcodeTypes_TableLayoutPanel.RowCount = 1;
            this.BarcodeTypes_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.BarcodeTypes_TableLayoutPanel.Size = new Size(236, 66);
            this.BarcodeTypes_TableLayoutPanel.TabIndex = 0;
            //
            // BarcodeType_Dialog
            //
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(248, 227);
            this.Controls.Add(this.Form_TableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "BarcodeType_Dialog";
            this.Text = "Select Barcode Search Type";
            this.Form_TableLayoutPanel.ResumeLayout(false);
            this.Form_TableLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.BarcodeTypes_GroupBox.ResumeLayout(false);
            this.BarcodeTypes_GroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
