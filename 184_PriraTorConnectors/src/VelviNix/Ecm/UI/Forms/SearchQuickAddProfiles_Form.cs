/*
 * Shows a modal dialog where the user searches quick add profiles from the client and picks one.
 * ShowForm stores the allowed-names filter, clears the list and opens the dialog through the
 * window manager. A search runs only when the user clicks Search or presses Enter in the text box.
 * Each search fetches the full profile list, narrows it by a case-insensitive name match when text
 * is entered, then by the allowed names, and fills a sorted list box. OK is enabled only while an
 * item is selected, and that item is returned through ShowForm's out parameter.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms
{
    internal class SearchQuickAddProfiles_Form : BaseForm
    {
        /// <summary>
        /// Builds no controls and passes null for the logger and client, so an instance made this
        /// way has neither.
        /// </summary>
        private SearchQuickAddProfiles_Form()
            : base(null, null)
        {
        }

        internal SearchQuickAddProfiles_Form(IContext context, IEcmClient client)
            : base(context.Logger, client)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by ShowForm for each showing; null or empty means FilterSearchResults keeps every
        /// result.
        /// </summary>
        private string[] _quickAddProfilesNamesFilter;

        private IContainer components;
        private TableLayoutPanel Main_TableLayoutPanel;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private ListBox QuickAddProfiles_ListBox;
        private TableLayoutPanel tableLayoutPanel2;
        private TextBox SearchFor_TextBox;
        private Label SearchFor_Label;
        private Button Search_Button;

        internal DialogResult ShowForm(IContext context, string form_title, string[] member_names_filter, out QuickAddProfile user_selection, IntPtr owner_handle, ISetting position_setting = null)
        {
            // Assigned before the try so callers get a non-null empty profile on cancel, on a
            // missing selection or after an exception.
            user_selection = new QuickAddProfile();

            // These are the user selectable values to show
            this._quickAddProfilesNamesFilter = member_names_filter;

            try
            {
                this.Text = form_title;

                // The list starts empty each time, so UpdateOkButton disables OK until a search
                // fills it and an item is selected.
                QuickAddProfiles_ListBox.Items.Clear();

                UpdateOkButton();

                // Show form...
                var result = context.GetService<IWindowManager>().ShowDialog(this, position_setting, owner_handle);

                // If user selected something
                if (result == DialogResult.OK && QuickAddProfiles_ListBox.SelectedItem != null)
                {
                    // The cast holds because the list only holds QuickAddProfile objects added by
                    // ExecuteSearchForQuickAddProfiles.
                    user_selection = (QuickAddProfile)QuickAddProfiles_ListBox.SelectedItem;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while showing the dialog is logged and reported to the caller as
                // Abort.
                _logger.LogWarning(ex, ex.ToString());
                return DialogResult.Abort;
            }
        }

        private void Search_Button_Click(object sender, EventArgs e)
        {
            ExecuteSearchForQuickAddProfiles();
        }

        private void UpdateOkButton()
        {
            OK_Button.Enabled = (QuickAddProfiles_ListBox.SelectedItem != null);
        }

        // Filter search results by the allowed profile names
        private List<QuickAddProfile> FilterSearchResults(List<QuickAddProfile> search_results)
        {
            var results = search_results;

            // The filter is an exact, case-sensitive name match: allowed names {"Alpha","Beta"}
            // and results Alpha, Gamma leave only Alpha.
            if (search_results.Count > 0 &&
                (_quickAddProfilesNamesFilter != null && _quickAddProfilesNamesFilter.Length > 0))
            {
                _logger.LogInformation("Filtering Quick Add Profiles search results");

                results = search_results.Where(i => _quickAddProfilesNamesFilter.Contains(i.Name)).ToList();
            }

            return results;
        }

        private void ExecuteSearchForQuickAddProfiles()
        {
            UseWaitCursor = true;
            Cursor = Cursors.WaitCursor;

            try
            {
                QuickAddProfiles_ListBox.Items.Clear();
                // Sorting is on, so items appear in sorted order rather than the order the client
                // returned them.
                QuickAddProfiles_ListBox.Sorted = true;

                // The list shows each profile's Name while the items stay profile objects that
                // ShowForm casts back.
                QuickAddProfiles_ListBox.DisplayMember = nameof(QuickAddProfile.Name);

                var search_name = SearchFor_TextBox.Text;

                List<QuickAddProfile> search_results = null;

                // Without the name to search for, do a full search to get the full list.
                if (string.IsNullOrWhiteSpace(search_name))
                {
                    _logger.LogDebug("Retrieving full Quick Add Profiles list");

                    var search_result = _client.GetQuickAddProfiles();

                    if (search_result.Success)
                    {
                        // ReSharper disable once PossibleMultipleEnumeration
                        search_results = search_result.Value.ToList();
                    }
                    else
                    {
                        MessageBox.Show(this, search_result.ErrorMessage, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    _logger.LogDebug("Searching for Quick Add Profiles by name");

                    // The same full list is fetched here and narrowed locally: "fin" keeps
                    // "Finance" and "Refinery", and null profiles or names map to -1 and are
                    // dropped.
                    var search_result = _client.GetQuickAddProfiles();

                    if (search_result.Success)
                    {
                        // ReSharper disable once PossibleMultipleEnumeration
                        search_results = search_result.Value
                            .Where(x => (x?.Name?.IndexOf(search_name, StringComparison.InvariantCultureIgnoreCase) ?? -1) != -1)
                            .ToList();
                    }
                    else
                    {
                        MessageBox.Show(this, search_result.ErrorMessage, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The allowed-names filter applies after the text match, so a profile must pass
                // both to be listed.
                search_results = FilterSearchResults(search_results);

                foreach (var search_result in search_results)
                {
                    QuickAddProfiles_ListBox.Items.Add(search_result);
                }

                if (QuickAddProfiles_ListBox.Items.Count > 0)
                {
                    _logger.LogDebug("Selecting first search result");

                    // Selecting and focusing the first result lets the user accept it at once with
                    // Enter; with no results focus returns to the text box to refine the search.
                    QuickAddProfiles_ListBox.SelectedItem = QuickAddProfiles_ListBox.Items[0];
                    QuickAddProfiles_ListBox.Focus();
                }
                else
                {
                    SearchFor_TextBox.Focus();
                }

                // Called after the list is rebuilt because the selection changes here.
                UpdateOkButton();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }

            // The cursor is restored after the try/catch so it resets even when a search failure
            // was caught and logged.
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        private void SearchFor_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress reports the Enter key as a carriage return.
            if (e.KeyChar == '\r') // enter key
            {
                _logger.LogDebug("User pressed Enter key");

                ExecuteSearchForQuickAddProfiles();
            }
        }

        private void QuickAddProfiles_ListBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter accepts only when something is selected, matching the rule that keeps OK
            // disabled without a selection.
            if (e.KeyChar == '\r' && QuickAddProfiles_ListBox.SelectedItem != null) // enter key
            {
                // Set the dialog result to OK.
                DialogResult = DialogResult.OK;

                // Close the form.
                Close();
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Set the dialog result to OK.
            DialogResult = DialogResult.OK;

            // Close the form.
            Close();
        }

        /// <summary>
        /// The designer also sets this button as the form's CancelButton, so Escape closes the
        /// dialog the same way.
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // Set the dialog result to Cancel.
            DialogResult = DialogResult.Cancel;

            // Close the form.
            Close();
        }

        private void QuickAddProfiles_ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        /// <summary>
        /// Disposes the components container only when disposing and it exists, then lets the base
        /// form release its own resources.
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
        /// Lays out three rows: the label, text box and Search button on top, the list box filling
        /// the middle, and OK and Cancel anchored bottom right.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SearchQuickAddProfiles_Form));
            this.Main_TableLayoutPanel = new TableLayoutPanel();
            this.Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            this.OK_Button = new Button();
            this.Cancel_Button = new Button();
            this.QuickAddProfiles_ListBox = new ListBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.SearchFor_TextBox = new TextBox();
            this.SearchFor_Label = new Label();
            this.Search_Button = new Button();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.QuickAddProfiles_ListBox, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.Main_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Main_TableLayoutPanel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Main_TableLayoutPanel.Location = new Point(3, 3);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 63.48684F));
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Main_TableLayoutPanel.Size = new Size(325, 283);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Buttons_FlowLayoutPanel.Location = new Point(170, 244);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new Size(152, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 2;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OK_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OK_Button.Location = new Point(3, 3);
            this.OK_Button.MinimumSize = new Size(70, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(70, 30);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Cancel_Button.Location = new Point(79, 3);
            this.Cancel_Button.MinimumSize = new Size(70, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(70, 30);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            this.Cancel_Button.Click += new EventHandler(this.Cancel_Button_Click);
            // 
            // QuickAddProfiles_ListBox
            // 
            this.QuickAddProfiles_ListBox.Dock = DockStyle.Fill;
            this.QuickAddProfiles_ListBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.QuickAddProfiles_ListBox.FormattingEnabled = true;
            this.QuickAddProfiles_ListBox.ItemHeight = 15;
            this.QuickAddProfiles_ListBox.Location = new Point(3, 45);
            this.QuickAddProfiles_ListBox.MinimumSize = new Size(320, 200);
            this.QuickAddProfiles_ListBox.Name = "QuickAddProfiles_ListBox";
            this.QuickAddProfiles_ListBox.ScrollAlwaysVisible = true;
            this.QuickAddProfiles_ListBox.Size = new Size(320, 200);
            this.QuickAddProfiles_ListBox.TabIndex = 1;
            this.QuickAddProfiles_ListBox.SelectedIndexChanged += new EventHandler(this.QuickAddProfiles_ListBox_SelectedIndexChanged);
            this.QuickAddProfiles_ListBox.KeyPress += new KeyPressEventHandler(this.QuickAddProfiles_ListBox_KeyPress);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.SearchFor_TextBox, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.SearchFor_Label, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.Search_Button, 2, 0);
            this.tableLayoutPanel2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel2.Location = new Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.Size = new Size(319, 36);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // SearchFor_TextBox
            // 
            this.SearchFor_TextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.SearchFor_TextBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.SearchFor_TextBox.Location = new Point(74, 6);
            this.SearchFor_TextBox.Name = "SearchFor_TextBox";
            this.SearchFor_TextBox.Size = new Size(166, 23);
            this.SearchFor_TextBox.TabIndex = 1;
            this.SearchFor_TextBox.KeyPress += new KeyPressEventHandler(this.SearchFor_TextBox_KeyPress);
            // 
            // SearchFor_Label
            // 
            this.SearchFor_Label.Anchor = AnchorStyles.Left;
            this.SearchFor_Label.AutoSize = true;
            this.SearchFor_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.SearchFor_Label.Location = new Point(3, 10);
            this.SearchFor_Label.Name = "SearchFor_Label";
            this.SearchFor_Label.Size = new Size(65, 15);
            this.SearchFor_Label.TabIndex = 0;
            this.SearchFor_Label.Text = "Search For:";
            // 
            // Search_Button
            // 
            this.Search_Button.Anchor = AnchorStyles.None;
            this.Search_Button.AutoSize = true;
            this.Search_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Search_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Search_Button.Location = new Point(246, 3);
            this.Search_Button.MinimumSize = new Size(70, 30);
            this.Search_Button.Name = "Search_Button";
            this.Search_Button.Size = new Size(70, 30);
            this.Search_Button.TabIndex = 2;
            this.Search_Button.Text = "Search";
            this.Search_Button.UseVisualStyleBackColor = true;
            this.Search_Button.Click += new EventHandler(this.Search_Button_Click);
            // 
            // SearchQuickAddProfiles_Form
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(331, 289);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SearchQuickAddProfiles_Form";
            this.Padding = new Padding(3);
            this.Text = "Search User/Group";
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
