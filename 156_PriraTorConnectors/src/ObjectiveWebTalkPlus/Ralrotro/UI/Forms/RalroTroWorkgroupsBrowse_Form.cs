/*
 * Modal dialog that lets the user pick a workgroup belonging to a named scanner batch. On load,
 * and on Refresh after clearing both service caches, it resolves the batch by name. It then lists
 * the names of the visible children of the batch's ManagedBy id, sorted, and shows any error in a
 * message box. Select or a double-click closes with OK, and ShowForm then returns the chosen name,
 * otherwise null.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Services;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.UI.Forms;

internal class RalroTroWorkgroupsBrowse_Form : Form
{
    private readonly ILogger _logger;
    private readonly IWindowManager _windowManager;
    private readonly WindowPosition _windowPosition;
    private readonly ScannerBatchService _scannerBatchService;
    private readonly WorkgroupService _workgroupService;
    /// <summary>
    /// Scanner batch name, resolved on every refresh to find the ManagedBy id whose children are
    /// listed.
    /// </summary>
    private readonly string _batchName;

    private System.ComponentModel.IContainer components;
    private TableLayoutPanel Main_TableLayoutPanel;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Close_Button;
    private Button Select_Button;
    private FlowLayoutPanel Refresh_FlowLayoutPanel;
    private Button Refresh_Button;
    private ImageList Keywords_ImageList;
    private ListView Workgroups_ListView;
    private ToolTip Main_ToolTip;
    private ColumnHeader Main_ColumnHeader;

    // ------------------------------------------------------------------------
    // Functions
    // ------------------------------------------------------------------------

    internal RalroTroWorkgroupsBrowse_Form(
        ILogger logger,
        IWindowManager window_manager,
        WindowPosition window_position,
        ScannerBatchService scanner_batch_service,
        WorkgroupService workgroup_service,
        string batch_name
    )
    {
        _logger = logger;
        _windowManager = window_manager;
        _windowPosition = window_position;
        _scannerBatchService = scanner_batch_service;
        _workgroupService = workgroup_service;
        _batchName = batch_name;

        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
    }

    /// <summary>
    /// On OK, returns the text of the selected item. MultiSelect is false, and SelectItemAndClose
    /// sets OK only while an item is selected, so SelectedItems[0] is that single selection.
    /// </summary>
    public (DialogResult DialogResult, string? FileType) ShowForm(nint owner_handle)
    {
        var result = _windowManager.ShowDialog(this, _windowPosition, owner_handle, SetupForm: SetupForm);

        if (result == DialogResult.OK)
        {
            return (DialogResult, Workgroups_ListView.SelectedItems[0].Text);
        }

        return (DialogResult, null);
    }

    private bool SetupForm()
    {
        Text = "PriraTor - Select Workgroup";

        return true;
    }

    /// <summary>
    /// An async void event handler, so every failure is caught here rather than escaping. The
    /// finally block restores the cursor even when loading fails.
    /// </summary>
    private async void RalroTroWorkgroupsBrowse_Form_Load(object sender, EventArgs e)
    {
        try
        {
            this.SetWaitCursor();

            await RefreshList(force_refresh: false);

            Workgroups_ListView.Focus();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Form load failed");
        }
        finally
        {
            this.SetDefaultCursor();
        }
    }

    private async Task RefreshList(bool force_refresh)
    {
        try
        {
            Workgroups_ListView.Items.Clear();
            // -2 is the ListView value that sizes a column to its header. For the last (here only)
            // column, it stretches to fill the view.
            Workgroups_ListView.Columns[0].Width = -2;

            _logger.LogInformation("Refreshing RALROTRO worgroups list");

            // Caches are cleared only from the Refresh button. The first load reuses any cached
            // batch and workgroup results.
            if (force_refresh)
            {
                _scannerBatchService.ClearCache();
                _workgroupService.ClearCache();
            }

            // Get the scanner batch instance, since we are looking for Workgroups
            // under the "managed by" list
            var scanner_batch = await _scannerBatchService.FindByName(_batchName);

            // FindByName throws when the batch name matches zero or several batches, or the batch
            // is disabled or hidden. GetChildren has already removed disabled and hidden
            // workgroups.
            var children = await _workgroupService.GetChildren(parent_id: scanner_batch.ManagedBy);

            _logger.LogDebug("Sorting worgroups names");

            // Sorted with the default string ordering, and only names are kept, so the list items
            // carry no ids.
            var values = children
                .OrderBy(x => x.Name)
                .Select(x => x.Name)
                .ToArray();

            Workgroups_ListView.FillListView(ref values, clear_items: true);

            _logger.LogDebug("Added items to list");
        }
        catch (Exception ex)
        {
            // The error is logged and shown, leaving the list empty because it was cleared at the
            // start.
            _logger.LogError(ex, "Refresh list failed");

            MessageBox.Show(this, ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void DocumentType_ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Select is enabled only while an item is selected.
        Select_Button.Enabled = Workgroups_ListView.SelectedItems.Count > 0;
    }

    private void DocumentType_ListView_DoubleClick(object sender, EventArgs e)
    {
        SelectItemAndClose();
    }

    private void Select_Button_Click(object sender, EventArgs e)
    {
        SelectItemAndClose();
    }

    /// <summary>
    /// Requires a selection before setting OK, so a double-click with nothing selected leaves the
    /// dialog open.
    /// </summary>
    private void SelectItemAndClose()
    {
        if (Workgroups_ListView.SelectedItems.Count > 0)
        {
            DialogResult = DialogResult.OK;

            Close();
        }
    }

    /// <summary>
    /// RefreshList catches and reports its own errors. Unlike Load, no wait cursor is set here.
    /// </summary>
    private async void Refresh_Button_Click(object sender, EventArgs e)
    {
        await RefreshList(force_refresh: true);
    }

    /// <summary>
    /// components owns Keywords_ImageList and Main_ToolTip, which were created with it, so
    /// disposing it releases both.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Two-row table: the list spans both columns on top, Refresh sits bottom left, and Close and
    /// Select are right-aligned. Close carries DialogResult.Cancel, so it ends the dialog without a
    /// handler. Select and double-click both go through SelectItemAndClose.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(RalroTroWorkgroupsBrowse_Form));
        Keywords_ImageList = new ImageList(components);
        Main_ToolTip = new ToolTip(components);
        Close_Button = new Button();
        Select_Button = new Button();
        Refresh_Button = new Button();
        Main_TableLayoutPanel = new TableLayoutPanel();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Refresh_FlowLayoutPanel = new FlowLayoutPanel();
        Workgroups_ListView = new ListView();
        Main_ColumnHeader = new ColumnHeader();
        Main_TableLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Refresh_FlowLayoutPanel.SuspendLayout();
        SuspendLayout();
        //
        // Keywords_ImageList
        //
        Keywords_ImageList.ImageStream = (ImageListStreamer)resources.GetObject("Keywords_ImageList.ImageStream");
        Keywords_ImageList.TransparentColor = Color.Transparent;
        Keywords_ImageList.Images.SetKeyName(0, "ObjectiveKeywords.bmp");
        Keywords_ImageList.Images.SetKeyName(1, "ObjectiveKeyword.bmp");
        //
        // Close_Button
        //
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Close_Button.DialogResult = DialogResult.Cancel;
        Close_Button.Location = new Point(269, 3);
        Close_Button.MinimumSize = new Size(111, 35);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new Size(111, 35);
        Close_Button.TabIndex = 1;
        Close_Button.Text = "&Close";
        Main_ToolTip.SetToolTip(Close_Button, "Close without selecting an item");
        Close_Button.UseVisualStyleBackColor = true;
        //
        // Select_Button
        //
        Select_Button.AutoSize = true;
        Select_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Select_Button.Location = new Point(152, 3);
        Select_Button.MinimumSize = new Size(111, 35);
        Select_Button.Name = "Select_Button";
        Select_Button.Size = new Size(111, 35);
        Select_Button.TabIndex = 0;
        Select_Button.Text = "&Select";
        Main_ToolTip.SetToolTip(Select_Button, "Select a workgroup and close");
        Select_Button.UseVisualStyleBackColor = true;
        Select_Button.Click += Select_Button_Click;
        //
        // Refresh_Button
        //
        Refresh_Button.AutoSize = true;
        Refresh_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Refresh_Button.Location = new Point(3, 3);
        Refresh_Button.MinimumSize = new Size(111, 35);
        Refresh_Button.Name = "Refresh_Button";
        Refresh_Button.Size = new Size(111, 35);
        Refresh_Button.TabIndex = 0;
        Refresh_Button.Text = "&Refresh";
        Main_ToolTip.SetToolTip(Refresh_Button, "Refresh the Workgroups list");
        Refresh_Button.UseVisualStyleBackColor = true;
        Refresh_Button.Click += Refresh_Button_Click;
        //
        // Main_TableLayoutPanel
        //
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 1, 1);
        Main_TableLayoutPanel.Controls.Add(Refresh_FlowLayoutPanel, 0, 1);
        Main_TableLayoutPanel.Controls.Add(Workgroups_ListView, 0, 0);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 2;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(512, 512);
        Main_TableLayoutPanel.TabIndex = 0;
        //
        // Buttons_FlowLayoutPanel
        //
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Select_Button);
        Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new Point(126, 468);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new Size(383, 41);
        Buttons_FlowLayoutPanel.TabIndex = 2;
        Buttons_FlowLayoutPanel.WrapContents = false;
        //
        // Refresh_FlowLayoutPanel
        //
        Refresh_FlowLayoutPanel.AutoSize = true;
        Refresh_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Refresh_FlowLayoutPanel.Controls.Add(Refresh_Button);
        Refresh_FlowLayoutPanel.Dock = DockStyle.Fill;
        Refresh_FlowLayoutPanel.Location = new Point(3, 468);
        Refresh_FlowLayoutPanel.Name = "Refresh_FlowLayoutPanel";
        Refresh_FlowLayoutPanel.Size = new Size(117, 41);
        Refresh_FlowLayoutPanel.TabIndex = 1;
        Refresh_FlowLayoutPanel.WrapContents = false;
        //
        // Workgroups_ListView
        //
        Workgroups_ListView.Columns.AddRange(new ColumnHeader[] { Main_ColumnHeader });
        Main_TableLayoutPanel.SetColumnSpan(Workgroups_ListView, 2);
        Workgroups_ListView.Dock = DockStyle.Fill;
        Workgroups_ListView.HeaderStyle = ColumnHeaderStyle.None;
        Workgroups_ListView.HideSelection = false;
        Workgroups_ListView.Location = new Point(3, 3);
        Workgroups_ListView.MultiSelect = false;
        Workgroups_ListView.Name = "Workgroups_ListView";
        Workgroups_ListView.Size = new Size(506, 459);
        Workgroups_ListView.TabIndex = 0;
        Workgroups_ListView.UseCompatibleStateImageBehavior = false;
        Workgroups_ListView.View = View.Details;
        Workgroups_ListView.SelectedIndexChanged += DocumentType_ListView_SelectedIndexChanged;
        Workgroups_ListView.DoubleClick += DocumentType_ListView_DoubleClick;
        //
        // Main_ColumnHeader
        //
        Main_ColumnHeader.Text = "";
        Main_ColumnHeader.Width = 300;
        //
        // RalroTroWorkgroupsBrowse_Form
        //
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(512, 512);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Microsoft Sans Serif", 9F);
        Icon = (Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "RalroTroWorkgroupsBrowse_Form";
        Text = "PriraTor - Select Workgroup";
        Load += RalroTroWorkgroupsBrowse_Form_Load;
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Refresh_FlowLayoutPanel.ResumeLayout(false);
        Refresh_FlowLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
