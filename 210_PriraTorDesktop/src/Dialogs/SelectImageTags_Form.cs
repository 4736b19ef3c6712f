/*
 * Modal dialog that reads the tags of a sample image into a grid with a checkbox per row and
 * returns the names of the checked rows. ShowDialog fills the grid through LoadTags on first use,
 * and the browse button reloads it for another file. LoadTags lists tags found in the image with
 * their formatted values, then tags reported missing with empty values. The two grid handlers
 * commit each checkbox click at once and enable OK only while at least one row is checked. The
 * code reads cells by position, so the grid columns must stay in the order checkbox, name, value,
 * ID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.Images.Windows.Exif;
using PriraTor.Windows.WinForms.Controls;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;
using ControlUtil = PriraTor.Windows.WinForms.Controls.ControlUtil;


namespace PriraTor.Desktop.Dialogs
{
    internal class SelectImageTags_Form : FenveTia
    {
        #region Fields

        /// <summary>
        /// Container for components that need disposal, here the tooltip; released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label Instructions_Label;
        private System.Windows.Forms.FlowLayoutPanel Browse_FlowLayoutPanel;
        private System.Windows.Forms.TextBox SampleImagePath_TextBox;
        private System.Windows.Forms.Button BrowseSampleImage_Button;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.DataGridView Tags_DataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        /// <summary>
        /// Checkbox column at index 0 whose TrueValue is "1" and FalseValue "0"; both the selection
        /// reader and the OK-button handler compare cell values against TrueValue.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn CheckBox_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Names_Columns;
        private System.Windows.Forms.DataGridViewTextBoxColumn Values_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn TagIDs_Column;

        #endregion  Fields


        #region Constructors

        public SelectImageTags_Form(Core.Common.AppContext app_context, Microsoft.Extensions.Logging.ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// A null image_path becomes an empty text box. tag_text holds the checked tag names on OK
        /// and an empty array on any other result, so callers never get null.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, out string[] tag_text, string image_path)
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + @" - Select Image Tags";

            SampleImagePath_TextBox.Text = (image_path == null ? string.Empty : image_path.Trim());

            // Tags load only when the grid is empty, so showing the same instance again keeps the
            // earlier rows and check states even if image_path differs, though the text box shows
            // the new path.
            if (Tags_DataGridView.RowCount == 0)
            {
                LoadTags();
            }

            var dialog_result = ShowOIDialog(owner, null, null);

            if (dialog_result == DialogResult.OK)
            {
                // Names come from the formatted value of column 1, not the tag IDs in column 3.
                tag_text = GetSelectedImagetags();
                return dialog_result;
            }

            tag_text = Array.Empty<string>();

            return dialog_result;
        }

        #endregion Public Methods

        #region Non-public Methods

        /// <summary>
        /// Walks every row and collects the name cell of each row whose checkbox value equals the
        /// column's TrueValue; returns an empty array if none is checked.
        /// </summary>
        private string[] GetSelectedImagetags()
        {
            var selected_tags = new List<string>();

            for (var i = 0; i < Tags_DataGridView.RowCount; i++)
            {
                var cell = (DataGridViewCheckBoxCell)Tags_DataGridView.Rows[i].Cells[0];

                if (cell != null
                        && cell.Value == cell.TrueValue)
                {
                    _logger.LogTrace(
                                    $"Adding: {Tags_DataGridView.Rows[i].Cells[1].FormattedValue}");

                    selected_tags.Add(
                                    Tags_DataGridView.Rows[i].Cells[1].FormattedValue.ToString());
                }
            }

            return selected_tags.ToArray();
        }

        /// <summary>
        /// Rebuilds the grid from the path in the text box. Any exception is logged and swallowed,
        /// so the grid may be left empty or partly filled; the finally block still resumes drawing
        /// and restores the cursor.
        /// </summary>
        private void LoadTags()
        {
            try
            {
                Cursor =
                    Cursors.WaitCursor;

                // Old rows are removed first, so a failed load does not leave tags from a previous
                // image in the grid.
                Tags_DataGridView.Rows.Clear();
                ControlUtil.SuspendDrawing(Tags_DataGridView);

                var image_path = SampleImagePath_TextBox.Text;

                // Two tag sources read the same path and the reporter gathers their results into
                // found and missing lists.
                var reporter = new ImageTagReporter(
                                        new TagSourceCollection(
                                                                new ITagSource[]
                                                                {
                                                                    new ImageTagsImageSource(image_path, 1, new ImagXpressFactory(ExternalLicensingProxy.Instance)),
                                                                    new GpsImageTagsImageSource(image_path, 1)
                                                                }));

                reporter.Query();

                // turn off autoSizeMode to prevent the datagridview from adjusting the column width as we add tags
                Tags_DataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                Tags_DataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                Tags_DataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                Tags_DataGridView.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                var nameLookup = new ImageTagNameRetriever(new ImageTagInfoRetriever());
                var valueFormatter = new ImageTagValueFormatter();

                // add found tags
                foreach (var tag in reporter.FoundTags)
                {
                    // Row values follow column order: unchecked box, display name, formatted
                    // value, and the tag ID cast to int as decimal text, e.g. an ID whose integer
                    // value is 42 shows as "42".
                    Tags_DataGridView.Rows.Add(
                                                false,
                                                nameLookup.LookupName(tag.TagId),
                                                valueFormatter.FormatValue(tag.TagId, tag.TagType, tag.RawData),
                                                string.Format("{0}", (int)tag.TagId));
                }

                // add missing tags
                foreach (var tagInfo in reporter.MissingTags)
                {
                    // Missing tags still get a row with an empty value, so they can be selected
                    // even though the sample image lacks them.
                    Tags_DataGridView.Rows.Add(
                                                false,
                                                nameLookup.LookupName(tagInfo.Id),
                                                string.Empty,
                                                string.Format("{0}", (int)tagInfo.Id));
                }

                // turn auto sizing back on
                Tags_DataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                // Restoring sizing after all rows are added lets each column measure once; the
                // value column fills the remaining width.
                Tags_DataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                Tags_DataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                Tags_DataGridView.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"{e}");
            }
            finally
            {
                ControlUtil.ResumeDrawing(Tags_DataGridView);
                Cursor =
                    Cursors.Default;
            }
        }

        #endregion Non-public Methods


        #region Event Handlers

        /// <summary>
        /// Opens a file picker for one existing TIFF or JPEG; on OK the chosen path replaces the
        /// text box and the grid is reloaded, and on cancel the grid is left as it was.
        /// </summary>
        private void BrowseSampleImage_Button_Click(object sender, EventArgs e)
        {
            using (var Browse_FileDialog = new OpenFileDialog())
            {
                Browse_FileDialog.Title = @"Browse and select a sample image with tags";
                Browse_FileDialog.DefaultExt = ".jpg";
                Browse_FileDialog.Filter = "JPEG & TIFF Images|*.tif;*.jpg|TIFF Images|*.tif|JPEG Images|*.jpg";
                Browse_FileDialog.FilterIndex = 0;
                Browse_FileDialog.RestoreDirectory = true;
                Browse_FileDialog.Multiselect = false;
                Browse_FileDialog.CheckFileExists = true;
                // Set the initial directory of the file dialog
                Browse_FileDialog.InitialDirectory =
                    SampleImagePath_TextBox.Text;
                if (Browse_FileDialog.ShowDialog() == DialogResult.OK)
                {
                    SampleImagePath_TextBox.Text = Browse_FileDialog.FileName;
                    LoadTags();
                }
            }
        }

        /// <summary>
        /// Event triggered when dirty state of one or more cells for the datagridview is set
        /// to check if the cell is checkboxcell to commit the edit such that the next
        /// event is the CellValueChanged event
        /// This fires whenever user checks or unchecks the checkbox
        /// </summary>
        private void Tags_DataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing a checkbox edit right away makes CellValueChanged fire on the click
            // itself instead of when focus leaves the cell, so the OK state updates immediately.
            if (Tags_DataGridView.CurrentCell is DataGridViewCheckBoxCell)
            {
                Tags_DataGridView.CommitEdit(
                                        DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Event triggered when a cell value has changed
        /// Determines whether the OK button should be enabled
        /// by check if at least one checkbox is selected
        /// </summary>
        private void Tags_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            var enable_ok = false;
            // Acts only when the current cell is a checkbox; the scan stops at the first checked
            // row, so OK is enabled exactly while any row is checked.
            if (Tags_DataGridView.CurrentCell is DataGridViewCheckBoxCell)
            {
                for (var i = 0; i < Tags_DataGridView.RowCount; i++)
                {
                    var cell = (DataGridViewCheckBoxCell)Tags_DataGridView.Rows[i].Cells[0];
                    if (cell.Value == cell.TrueValue)
                    {
                        enable_ok = true;
                        break;
                    }

                }
                Tags_DataGridView.CommitEdit(
                                    DataGridViewDataErrorContexts.Commit);
                // OK starts disabled in InitializeComponent and changes only here.
                OK_Button.Enabled = enable_ok;
            }
        }
        #endregion Event Handlers

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer components before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer setup: the buttons' DialogResult values close the modal dialog with OK or
        /// Cancel, and the grid columns are added in the order the code reads by index.
        /// </summary>
        private
              void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.Instructions_Label = new System.Windows.Forms.Label();
            this.Browse_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SampleImagePath_TextBox = new System.Windows.Forms.TextBox();
            this.BrowseSampleImage_Button = new System.Windows.Forms.Button();
            this.Tags_DataGridView = new System.Windows.Forms.DataGridView();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CheckBox_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Names_Columns = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Values_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TagIDs_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Browse_FlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Tags_DataGridView)).BeginInit();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Instructions_Label
            // 
            this.Instructions_Label.AutoSize = true;
            this.Instructions_Label.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Instructions_Label.Location = new System.Drawing.Point(3, 0);
            this.Instructions_Label.MaximumSize = new System.Drawing.Size(385, 0);
            this.Instructions_Label.Name = "Instructions_Label";
            this.Instructions_Label.Size = new System.Drawing.Size(385, 30);
            this.Instructions_Label.TabIndex = 0;
            this.Instructions_Label.Text = "Browsing for a sample image will show the contained tags (bold) and their corresp" +
    "onding values.";
            // 
            // Browse_FlowLayoutPanel
            // 
            this.Browse_FlowLayoutPanel.AutoSize = true;
            this.Browse_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Browse_FlowLayoutPanel.Controls.Add(this.SampleImagePath_TextBox);
            this.Browse_FlowLayoutPanel.Controls.Add(this.BrowseSampleImage_Button);
            this.Browse_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Browse_FlowLayoutPanel.Location = new System.Drawing.Point(3, 33);
            this.Browse_FlowLayoutPanel.Name = "Browse_FlowLayoutPanel";
            this.Browse_FlowLayoutPanel.Size = new System.Drawing.Size(386, 27);
            this.Browse_FlowLayoutPanel.TabIndex = 1;
            this.Browse_FlowLayoutPanel.WrapContents = false;
            // 
            // SampleImagePath_TextBox
            // 
            this.SampleImagePath_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.SampleImagePath_TextBox.Location = new System.Drawing.Point(3, 3);
            this.SampleImagePath_TextBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.SampleImagePath_TextBox.Name = "SampleImagePath_TextBox";
            this.SampleImagePath_TextBox.Size = new System.Drawing.Size(310, 21);
            this.SampleImagePath_TextBox.TabIndex = 0;
            this.Main_ToolTip.SetToolTip(this.SampleImagePath_TextBox, "Path to a sample image");
            // 
            // BrowseSampleImage_Button
            // 
            this.BrowseSampleImage_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.BrowseSampleImage_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BrowseSampleImage_Button.Location = new System.Drawing.Point(313, 3);
            this.BrowseSampleImage_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.BrowseSampleImage_Button.Name = "BrowseSampleImage_Button";
            this.BrowseSampleImage_Button.Size = new System.Drawing.Size(29, 21);
            this.BrowseSampleImage_Button.TabIndex = 1;
            this.BrowseSampleImage_Button.Text = "...";
            this.Main_ToolTip.SetToolTip(this.BrowseSampleImage_Button, "Browse for a sample image");
            this.BrowseSampleImage_Button.UseVisualStyleBackColor = true;
            this.BrowseSampleImage_Button.Click += new System.EventHandler(this.BrowseSampleImage_Button_Click);
            // 
            // Tags_DataGridView
            // 
            this.Tags_DataGridView.AllowUserToAddRows = false;
            this.Tags_DataGridView.AllowUserToDeleteRows = false;
            this.Tags_DataGridView.AllowUserToResizeRows = false;
            this.Tags_DataGridView.BackgroundColor = System.Drawing.Color.White;
            this.Tags_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Tags_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CheckBox_Column,
            this.Names_Columns,
            this.Values_Column,
            this.TagIDs_Column});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.Tags_DataGridView.DefaultCellStyle = dataGridViewCellStyle1;
            this.Tags_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tags_DataGridView.Location = new System.Drawing.Point(3, 66);
            this.Tags_DataGridView.Name = "Tags_DataGridView";
            this.Tags_DataGridView.RowHeadersVisible = false;
            this.Tags_DataGridView.RowTemplate.Height = 24;
            this.Tags_DataGridView.Size = new System.Drawing.Size(386, 251);
            this.Tags_DataGridView.TabIndex = 4;
            this.Tags_DataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Tags_DataGridView_CellValueChanged);
            this.Tags_DataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.Tags_DataGridView_CurrentCellDirtyStateChanged);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 323);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(386, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 3;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Cancel_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Cancel_Button.Location = new System.Drawing.Point(288, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 0;
            this.Cancel_Button.Text = "&Cancel";
            this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Discard changes and close this form");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_Button.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.OK_Button.Enabled = false;
            this.OK_Button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OK_Button.Location = new System.Drawing.Point(187, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 1;
            this.OK_Button.Text = "&OK";
            this.Main_ToolTip.SetToolTip(this.OK_Button, "Accept changes and close this form");
            this.OK_Button.UseVisualStyleBackColor = true;
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Controls.Add(this.Instructions_Label, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Browse_FlowLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.Tags_DataGridView, 0, 2);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 4;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(392, 362);
            this.Main_TableLayoutPanel.TabIndex = 5;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.FillWeight = 50F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn2.FillWeight = 30F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Value";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.FillWeight = 20F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Tag ID";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // CheckBox_Column
            // 
            this.CheckBox_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.CheckBox_Column.FalseValue = "0";
            this.CheckBox_Column.HeaderText = "";
            this.CheckBox_Column.Name = "CheckBox_Column";
            this.CheckBox_Column.TrueValue = "1";
            this.CheckBox_Column.Width = 5;
            // 
            // Names_Columns
            // 
            this.Names_Columns.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Names_Columns.FillWeight = 30F;
            this.Names_Columns.HeaderText = "Name";
            this.Names_Columns.Name = "Names_Columns";
            this.Names_Columns.ReadOnly = true;
            this.Names_Columns.Width = 66;
            // 
            // Values_Column
            // 
            this.Values_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Values_Column.FillWeight = 40F;
            this.Values_Column.HeaderText = "Value";
            this.Values_Column.Name = "Values_Column";
            this.Values_Column.ReadOnly = true;
            // 
            // TagIDs_Column
            // 
            this.TagIDs_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.TagIDs_Column.FillWeight = 30F;
            this.TagIDs_Column.HeaderText = "Tag ID";
            this.TagIDs_Column.Name = "TagIDs_Column";
            this.TagIDs_Column.ReadOnly = true;
            this.TagIDs_Column.Width = 68;
            // 
            // SelectImageTags_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(392, 362);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.MinimumSize = new System.Drawing.Size(408, 399);
            this.Name = "SelectImageTags_Form";
            this.Text = "Select Image Tags";
            this.Browse_FlowLayoutPanel.ResumeLayout(false);
            this.Browse_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Tags_DataGridView)).EndInit();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion			Windows Form Designer generated code
    }
}
