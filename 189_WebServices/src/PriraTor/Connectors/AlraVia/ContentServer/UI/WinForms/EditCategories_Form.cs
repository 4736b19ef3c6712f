/*
 * Modal editor in which the user collects categories as tabs and then reads back their attribute
 * values. Add opens a browse dialog limited to selecting categories and fetches the chosen one
 * through the content server client. It then hands the category to AppendCategoryAsTab, which
 * records it in _categories and builds a tab with one attribute control per non-set attribute.
 * GetCategoryValues later walks the tabs in order and collects each control's value. ShowDialog
 * resets the list and the tabs, so AppendCategoryAsTab depends on it having run, and the Remove
 * button's enabled state follows tabs being added or removed.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.Controls;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    internal partial class EditCategories_Form : System.Windows.Forms.Form
    {
        private readonly IContext _context;
        private readonly IContentServerClient _client;
        /// <summary>
        /// Categories added through the form, kept in step with the tabs by AppendCategoryAsTab and
        /// Remove_Button_Click; created only in ShowDialog.
        /// </summary>
        private List<CategoryInfo> _categories;

        public EditCategories_Form(IContext context, IContentServerClient client)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            InitializeComponent();
        }

        public DialogResult ShowDialog(string form_title)
        {
            // A fresh list and an empty tab control on each showing, so nothing carries over from
            // an earlier use of the same form; UpdateRemoveButton then sets Remove's state for the
            // empty control.
            _categories = new List<CategoryInfo>();
            Text = form_title;
            Category_TabControl.Controls.Clear();
            UpdateRemoveButton();
            return base.ShowDialog();
        }

        private void ShowClientError(string error_message)
        {
            MessageBox.Show(this, error_message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Builds and selects a tab for the category; if any step throws, it logs the error, shows
        /// it and returns false.
        /// </summary>
        private bool CreateCategoryTab(CategoryInfo category_info)
        {
            bool success = false;
            try
            {
                TabPage tab_page = new TabPage();
                // Adding the page raises ControlAdded, which enables Remove before the page is
                // configured.
                Category_TabControl.Controls.Add(tab_page);
                Category_TabControl.SelectedTab = tab_page;
                tab_page.Text = category_info.Name;
                tab_page.AutoScroll = true;
                tab_page.VerticalScroll.Enabled = true;
                tab_page.VerticalScroll.Visible = true;
                tab_page.HorizontalScroll.Enabled = false;
                tab_page.HorizontalScroll.Visible = false;
                tab_page.BackColor = Color.White;
                // The CategoryInfo kept on the tab is what GetCategoryValues and
                // Remove_Button_Click read back.
                tab_page.Tag = category_info;

                // This table must be the tab's first child, because GetCategoryValues reads
                // Controls[0] of each page as the attribute table.
                TableLayoutPanel table_layout = new TableLayoutPanel();
                tab_page.Controls.Add(table_layout);
                table_layout.Dock = DockStyle.Fill;
                table_layout.ColumnCount = 1;
                table_layout.RowCount = 0;

                List<AttributeInfo> attributes = category_info.Attributes;

                if (attributes != null)
                {
                    _context.Logger.LogDebug("Adding attribute controls");

                    table_layout.RowCount = attributes.Count;
                    for (int i = 0; i < attributes.Count; i++)
                    {
                        AttributeInfo attribute_info = attributes[i];

                        // Set attributes get no control, so the table holds fewer controls than
                        // RowCount when a category has sets; for 5 attributes with 1 set, 4
                        // controls are added.
                        if (attribute_info.Type != AttributeTypes.Set)
                        {
                            AttributeControl attribute_control = new AttributeControl(_context, _client);
                            attribute_control.Initialise(attribute_info, HeadingStyle_Enum.DockLeft);
                            // The minimum width matches the table's inner width so each control
                            // fills the single column.
                            attribute_control.MinimumSize = new Size(table_layout.Width - table_layout.Padding.Horizontal, 0);
                            table_layout.Controls.Add(attribute_control);
                        }
                    }
                }
                _context.Logger.LogInformation("Added attribute controls");

                success = true;
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
                ShowClientError(ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Produces one CategoryValue per tab, in tab order, copying name, version and id from the
        /// tab's CategoryInfo and one AttributeValue per control in its table. On any exception it
        /// logs, shows the message and returns false, leaving category_values filled only up to the
        /// failing tab.
        /// </summary>
        public bool GetCategoryValues(ref CategoryValue[] category_values)
        {
            UseWaitCursor = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                int tab_count = Category_TabControl.TabCount;

                category_values = new CategoryValue[tab_count];
                for (int i = 0; i < tab_count; i++)
                {
                    _context.Logger.LogDebug("Extracting Category '{0}' Attribute values", Category_TabControl.TabPages[i]);

                    // Controls[i] and TabPages[i] index the same page here, since the tab
                    // control's children are its pages.
                    CategoryInfo category_info = (CategoryInfo)Category_TabControl.Controls[i].Tag;

                    TableLayoutPanel content_table = (TableLayoutPanel)Category_TabControl.TabPages[i].Controls[0];

                    CategoryValue category_value = new CategoryValue
                    {
                        Name = category_info.Name,
                        Version = category_info.Version,
                        Id = category_info.Id
                    };

                    // The count comes from the controls, not from the category's attributes, so
                    // set attributes have no entry in the result.
                    int attribute_count = content_table.Controls.Count;
                    category_value.Attributes = new AttributeValue[attribute_count];

                    for (int att_i = 0; att_i < attribute_count; att_i++)
                    {
                        IAttributeControl set_control = content_table.Controls[att_i] as IAttributeControl;
                        // Each child is cast with as, so a control that is not an
                        // IAttributeControl gives null and the call throws into the catch below.
                        category_value.Attributes[att_i] = set_control.GetValue();
                    }
                    category_values[i] = category_value;
                }
                return true;
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
                ShowClientError(ex.Message);
                return false;
            }
            finally
            {
                UseWaitCursor = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        private void UpdateRemoveButton()
        {
            Remove_Button.Enabled = Category_TabControl.TabCount > 0;
        }

        /// <summary>
        /// This is an async void event handler, and the whole body sits in try so a failed browse
        /// or fetch ends in a logged warning and an error box rather than an unhandled exception.
        /// </summary>
        private async void Add_Button_Click(object sender, EventArgs e)
        {
            try
            {
                _context.Logger.LogInformation("Initialising BrowseFolders_Form");
                // Define what the browse dialog can select and what we want visible
                BrowseFolders_Form.BrowseSettings browse_settings = new BrowseFolders_Form.BrowseSettings();
                // Only category nodes can be picked; folders, category folders and shortcuts are
                // shown so the user can navigate through them, starting from the category
                // workspace.
                browse_settings.SelectableNodeTypes.Add(NodeTypes.Category);

                browse_settings.VisibleNodeTypes.Add(NodeTypes.Category);
                browse_settings.VisibleNodeTypes.Add(NodeTypes.CategoryFolder);
                browse_settings.VisibleNodeTypes.Add(NodeTypes.Folder);
                browse_settings.VisibleNodeTypes.Add(NodeTypes.Shortcut);
                browse_settings.RootWorkspaces.Add(BrowseFolders_Form.ParentNodeType_Enum.CategoryWorkspace);

                using (BrowseFolders_Form browse_selection_form = new BrowseFolders_Form(_context.Logger, _client, browse_settings))
                {
                    if (browse_selection_form.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        NodeInfo selected_node = browse_selection_form.SelectedNode;

                        _context.Logger.LogInformation("Getting category info for '{0}' [{1}]", selected_node.Name, selected_node.ID);
                        ClientResult<CategoryInfo> result = await _client.GetCategoryAsync(selected_node.VolumeId, selected_node.ID, 0);
                        // On a failed result the server's message is shown and no tab is added.
                        if (!result.Success)
                        {
                            ShowClientError(result.ErrorMessage);
                            return;
                        }
                        _context.Logger.LogInformation("Appending category as tab");
                        AppendCategoryAsTab(result.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
                ShowClientError(ex.Message);
            }
        }

        private void Remove_Button_Click(object sender, EventArgs e)
        {
            // With no tab selected nothing happens; Remove is also disabled whenever there are no
            // tabs.
            TabPage selected_tab = Category_TabControl.SelectedTab;
            if (selected_tab != null)
            {
                CategoryInfo category_info = selected_tab.Tag as CategoryInfo;
                _context.Logger.LogInformation("Removing category '{0}' tab", category_info.Name);
                // Removing the page raises ControlRemoved, which disables Remove once the last tab
                // is gone.
                Category_TabControl.Controls.Remove(selected_tab);

                _context.Logger.LogInformation("Removing category from list");
                _categories.Remove(category_info);
            }
        }

        private void Category_TabControl_ControlRemoved(object sender, ControlEventArgs e)
        {
            UpdateRemoveButton();
        }

        private void Category_TabControl_ControlAdded(object sender, ControlEventArgs e)
        {
            UpdateRemoveButton();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The category goes into _categories before its tab is built; CreateCategoryTab handles
        /// its own errors, so this catch covers the list step and logging.
        /// </summary>
        public void AppendCategoryAsTab(CategoryInfo category)
        {
            try
            {
                _context.Logger.LogDebug("Adding category '{0}' to list", category.Name);
                _categories.Add(category);

                _context.Logger.LogInformation("Creating tab for category '{0}'", category.Name);
                CreateCategoryTab(category);
                return;
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
                ShowClientError(ex.Message);
            }
        }
    }
}
