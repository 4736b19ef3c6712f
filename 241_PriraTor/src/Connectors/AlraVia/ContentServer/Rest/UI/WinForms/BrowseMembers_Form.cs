/*
 * Presents a modal dialog for picking one content-server member, a user or a group, from a search.
 * ShowForm fills the search-field combo box and shows the form through the window manager. On
 * Shown the current user's info is fetched, and each Find click runs GetUserNodesAsync, which asks
 * the server for all users or all groups and then filters them locally by a case-insensitive
 * prefix on the chosen field. PopulateDataGridView writes the result into the grid and stores each
 * member in its row's Tag, and UpdateOKButton and SelectedUser read that Tag back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    /// <summary>
    /// Callers construct the form, call ShowForm, and read SelectedUser after an OK result.
    /// ShowForm is what sets _canSelectGroup and replaces the combo box items, so showing the form
    /// any other way leaves both unset.
    /// </summary>
    internal class BrowseMembers_Form : Form
    {
        #region Private Variables

        /// <summary>
        /// Display texts of the search-field choices. SetupForm adds them to the combo box, and
        /// GetUserNodesAsync and PopulateDataGridView compare the selected item against them by
        /// string equality, so all three must use these constants. The first two also serve as
        /// column headers.
        /// </summary>
        private const string FIND_USER_FIRST_NAME = "First Name";
        private const string FIND_USER_LAST_NAME = "Last Name";
        private const string FIND_USER_LOGIN = "User Log-in";
        private const string FIND_USER_EMAIL = "User E-mail";
        private const string FIND_GROUP_NAME = "Group Name";

        private readonly IContext _context;
        private readonly IContentServerClient _client;

        /// <summary>
        /// Set by ShowForm. When false, rows whose GroupId is 0 (shown with the group icon) can
        /// still be selected but leave OK disabled.
        /// </summary>
        private bool _canSelectGroup;
            
        /// <summary>
        /// Filled by BrowseMembers_Form_Shown when the current-user request succeeds, and stays
        /// null otherwise.
        /// </summary>
        private AuthData _currentUser;

        /// <summary>
        /// Last list produced by GetUserNodesAsync after local filtering. It is replaced on every
        /// successful search and left as it was when a search fails.
        /// </summary>
        private System.Collections.Generic.List<MembersV2PropertiesMembersSearch> _memberSearchResults;

        #endregion

        #region Designer Variables

        private IContainer components;
        private GroupBox Main_Groupbox;
        private TableLayoutPanel Search_TableLayoutPanel;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel Buttons_TableLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private Label Find_Label;
        private Label StartsWith_Label;
        private DataGridView Members_DataGridView;
        private ComboBox Find_Combobox;
        private TextBox StartsWith_Text;
        private Button Find_Button;
        private ImageList imageList1;
        private DataGridViewImageColumn Type_Column;
        private DataGridViewTextBoxColumn Name_Column;
        private DataGridViewTextBoxColumn FirstName_Column;
        private DataGridViewTextBoxColumn LastName_Column;
        private DataGridViewTextBoxColumn Email_Column;
        private DataGridViewTextBoxColumn Department_Column;

        #endregion

        #region Main Form

        public BrowseMembers_Form(IContext context, IContentServerClient client)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _client = client ?? throw new ArgumentNullException(nameof(client));

            InitializeComponent();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the server's error text in a modal box owned by this form, with no caption.
        /// </summary>
        private void ShowClientError(string error_message)
        {
            MessageBox.Show(this, error_message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void SetupForm()
        {
            // Clear drops the items InitializeComponent added, whose first two texts ("User Last
            // Name", "User First Name") do not equal the constants the search switch compares
            // against. Left in place, those choices would match no case and run a user search on
            // the Name column.
            Find_Combobox.Items.Clear();
            Find_Combobox.Items.Add(FIND_USER_LAST_NAME);
            Find_Combobox.Items.Add(FIND_USER_FIRST_NAME);
            Find_Combobox.Items.Add(FIND_USER_LOGIN);
            Find_Combobox.Items.Add(FIND_USER_EMAIL);
            Find_Combobox.Items.Add(FIND_GROUP_NAME);
            // Last name is the default choice. BrowseMembers_Form_Load later sets index 0, which
            // is this same item because it was added first.
            Find_Combobox.SelectedItem = FIND_USER_LAST_NAME;
        }

        private void UpdateOKButton()
        {
            var enable_ok = false;

            // Each row's Tag holds the member it was filled from, so the mapping survives sorting
            // the grid. A row selected while the grid fills has no Tag yet.
            if (Members_DataGridView.SelectedRows != null && Members_DataGridView.SelectedRows.Count > 0 &&
                Members_DataGridView.SelectedRows[0].Tag is MembersV2PropertiesMembersSearch selected)
            {
                // Reduces to _canSelectGroup || GroupId != 0. A row with GroupId 7 always enables
                // OK, while a row with GroupId 0 (group icon) enables it only when groups may be
                // picked.
                enable_ok = (_canSelectGroup && selected.GroupId == 0) ||
                           (selected.GroupId != 0);
            }

            // With no selection or an untagged row, OK ends up disabled.
            OK_Button.Enabled = enable_ok;
        }

        private void PopulateDataGridView(System.Collections.Generic.List<MembersV2PropertiesMembersSearch> members)
        {
            _context.Logger.LogDebug("Adding lookup list items");

            // Setting RowCount to 0 and clearing removes the previous results, so a null list, as
            // returned after a failed search, leaves the grid empty.
            Members_DataGridView.RowCount = 0;
            Members_DataGridView.Rows.Clear();

            if (members != null)
            {
                // All rows are created at once through RowCount and then filled by index, which
                // relies on the grid starting empty after the clearing above.
                Members_DataGridView.RowCount = members.Count;
                // Only the column matching the chosen search field is shown beside Name. For
                // example, choosing "User E-mail" shows Email and hides First and Last Name. The
                // Department column, which holds GroupId, is hidden only for group searches.
                Members_DataGridView.Columns["FirstName_Column"].Visible = Find_Combobox.SelectedItem as string == FIND_USER_FIRST_NAME;
                Members_DataGridView.Columns["LastName_Column"].Visible = Find_Combobox.SelectedItem as string == FIND_USER_LAST_NAME;
                Members_DataGridView.Columns["Email_Column"].Visible = Find_Combobox.SelectedItem as string == FIND_USER_EMAIL;
                Members_DataGridView.Columns["Department_Column"].Visible = Find_Combobox.SelectedItem as string != FIND_GROUP_NAME;

                for (int i = 0; i < members.Count; i++)
                {
                    Members_DataGridView.Rows[i].Tag = members[i];
                    // GroupId 0 selects the "group" image key and any other value selects the
                    // "user" key. Both keys are set on imageList1 in InitializeComponent.
                    Members_DataGridView.Rows[i].Cells["Type_Column"].Value = members[i].GroupId == 0 ? imageList1.Images["group"] : imageList1.Images["user"];
                    Members_DataGridView.Rows[i].Cells["Name_Column"].Value = members[i].Name;
                    Members_DataGridView.Rows[i].Cells["FirstName_Column"].Value = members[i].FirstName;
                    Members_DataGridView.Rows[i].Cells["LastName_Column"].Value = members[i].LastName;
                    Members_DataGridView.Rows[i].Cells["Email_Column"].Value = members[i].BusinessEmail;
                    Members_DataGridView.Rows[i].Cells["Department_Column"].Value = members[i].GroupId;
                }
            }

            if (Members_DataGridView.Rows.Count > 0)
            {
                // The first row may already be selected from before its Tag was set, so the OK
                // button state is refreshed here too.
                Members_DataGridView.Rows[0].Selected = true;
                UpdateOKButton();
            }
        }

        private async Task<System.Collections.Generic.List<MembersV2PropertiesMembersSearch>> GetUserNodesAsync()
        {
            MemberSearchColumns search_column;

            try
            {
                // These defaults apply when the combo box holds no matching item, giving a user
                // search on the Name column.
                var search_type = MemberSearchTypes.User;
                var search_text = StartsWith_Text.Text;
                search_column = MemberSearchColumns.Name;

                switch (Find_Combobox.SelectedItem as string)
                {
                    case FIND_USER_LAST_NAME:
                        search_column = MemberSearchColumns.LastName;
                        break;
                    case FIND_USER_FIRST_NAME:
                        search_column = MemberSearchColumns.FirstName;
                        break;
                    case FIND_USER_EMAIL:
                        search_column = MemberSearchColumns.MailAddress;
                        break;
                    case FIND_USER_LOGIN:
                        search_column = MemberSearchColumns.Name;
                        break;
                    case FIND_GROUP_NAME:
                        search_column = MemberSearchColumns.Name;
                        search_type = MemberSearchTypes.Group;
                        break;
                }

                // The server is told only users (0) or groups (1), and every other filter is null.
                // The prefix text therefore never reaches the server, and all text matching
                // happens on the client below.
                int where_type = search_type == MemberSearchTypes.Group ? 1 : 0;

                var response = await _client.SearchMember2Async(where_type, where_name: null, where_login: null, where_email: null, where_address_block_name: null, page: null, limit: null,
                    fields: null, sort: null, filters: null, flags: null, include_members: null);

                // On failure the error is shown and null is returned, which PopulateDataGridView
                // turns into an empty grid.
                if (!response.Success)
                {
                    ShowClientError(response.ErrorMessage);
                    return null;
                }

                var search_results = response.Value.Results.Select(x => x.Data.Properties);

                // Empty text keeps every result. Otherwise the Where is lazy and runs inside
                // ToList below, so an exception from MatchingMemberModel is still caught by this
                // try. Example: a last-name search for "sm" keeps "Smith" and "SMALL" but not
                // "Osmond".
                var searched_nodes = string.IsNullOrEmpty(search_text) ? search_results : search_results.Where(x => MatchingMemberModel(x, search_column, search_text));

                // The grid is filled from this list. UpdateOKButton and SelectedUser read the
                // member stored in each row's Tag.
                _memberSearchResults = searched_nodes.ToList();

                return _memberSearchResults;
            }
            catch (Exception exc)
            {
                // Any exception, such as one from the request or a null Results, is logged as a
                // warning and yields null instead of reaching the async void caller.
                _context.Logger.LogWarning(exc, exc.ToString());

                return null;
            }
        }

        /// <summary>
        /// Case-insensitive prefix test on the field named by search_type, with a null field
        /// treated as empty so it matches only empty text. Only the four columns GetUserNodesAsync
        /// can pick are handled, and any other value throws.
        /// </summary>
        private bool MatchingMemberModel(MembersV2PropertiesMembersSearch model, MemberSearchColumns search_type, string search_text)
        {
            switch (search_type)
            {
                case MemberSearchColumns.Name:
                    return (model.Name ?? string.Empty).StartsWith(search_text, StringComparison.InvariantCultureIgnoreCase);

                case MemberSearchColumns.LastName:
                    return (model.LastName ?? string.Empty).StartsWith(search_text, StringComparison.InvariantCultureIgnoreCase);

                case MemberSearchColumns.FirstName:
                    return (model.FirstName ?? string.Empty).StartsWith(search_text, StringComparison.InvariantCultureIgnoreCase);

                case MemberSearchColumns.MailAddress:
                    return (model.BusinessEmail ?? string.Empty).StartsWith(search_text, StringComparison.InvariantCultureIgnoreCase);

                default:
                    throw new ArgumentOutOfRangeException(nameof(search_type));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Records whether groups may be chosen, sets the title and fills the combo box before
        /// handing the form to the window manager from the context, centred on the owner. It
        /// returns that call's DialogResult.
        /// </summary>
        public DialogResult ShowForm(string form_title, bool can_select_group, ISetting form_position = null, IntPtr? owner_handle = null)
        {
            _canSelectGroup = can_select_group;

            this.Text = form_title;

            SetupForm();
 
            return _context.GetService<IWindowManager>().ShowDialog(this, form_position, owner_handle, WindowStartupLocation.CenterOwner, default(Rectangle), null, null);
        }

        #endregion

        #region Form Controls

        private void OK_Button_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void BrowseMembers_Form_Load(object sender, EventArgs e)
        {
            Find_Combobox.SelectedIndex = 0;
        }

        private void Members_DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            UpdateOKButton();
        }

        /// <summary>
        /// Async void keeps the UI thread free while searching. The grid is disabled and the wait
        /// cursor shown until the search and fill finish, and the finally restores both even if
        /// PopulateDataGridView throws.
        /// </summary>
        private async void Find_Button_Click(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            Members_DataGridView.Enabled = false;

            try
            {
                var search_results = await GetUserNodesAsync();

                PopulateDataGridView(search_results);
            }
            finally
            {
                this.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                Members_DataGridView.Enabled = true;
            }
        }

        public MembersV2PropertiesMembersSearch SelectedUser
        {
            get
            {
                MembersV2PropertiesMembersSearch user = null;

                // Returns null when nothing is selected, and also when the selected row's Tag has
                // not been set yet.
                if (Members_DataGridView.SelectedRows.Count > 0)
                {
                    // This relies on the same row Tag mapping as UpdateOKButton.
                    user = (MembersV2PropertiesMembersSearch)Members_DataGridView.SelectedRows[0].Tag;
                }

                return user;
            }
        }

        /// <summary>
        /// Runs when the form first appears. On failure it shows the error and leaves _currentUser
        /// null, and the finally still restores the cursor and re-enables the grid.
        /// </summary>
        private async void BrowseMembers_Form_Shown(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            Members_DataGridView.Enabled = false;

            try
            {
                var authorization = await _client.GetCurrentUserInfoAsync();

                if (!authorization.Success)
                {
                    ShowClientError(authorization.ErrorMessage);
                    return;
                }

                _currentUser = authorization.Value.Data;
            }
            finally
            {
                this.UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
                Members_DataGridView.Enabled = true;
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer container when called from Dispose(), then lets the base form
        /// release its controls.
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
        /// Builds the layout, with the search row on top, the grid filling the middle, and OK and
        /// Cancel at the bottom. The column Name values and the imageList1 keys "group" and "user"
        /// are the strings PopulateDataGridView looks up, and SetupForm replaces the combo box
        /// items added here. The grid is read-only with single full-row selection, which
        /// UpdateOKButton and SelectedUser rely on when they read SelectedRows[0].
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BrowseMembers_Form));
            Main_Groupbox = new GroupBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            Buttons_TableLayoutPanel = new TableLayoutPanel();
            OK_Button = new Button();
            Cancel_Button = new Button();
            Search_TableLayoutPanel = new TableLayoutPanel();
            Find_Label = new Label();
            StartsWith_Label = new Label();
            Find_Combobox = new ComboBox();
            StartsWith_Text = new TextBox();
            Find_Button = new Button();
            Members_DataGridView = new DataGridView();
            Type_Column = new DataGridViewImageColumn();
            Name_Column = new DataGridViewTextBoxColumn();
            FirstName_Column = new DataGridViewTextBoxColumn();
            LastName_Column = new DataGridViewTextBoxColumn();
            Email_Column = new DataGridViewTextBoxColumn();
            Department_Column = new DataGridViewTextBoxColumn();
            imageList1 = new ImageList();
            Main_Groupbox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            Buttons_TableLayoutPanel.SuspendLayout();
            Search_TableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)Members_DataGridView).BeginInit();
            this.SuspendLayout();
            //
            // Main_Groupbox
            //
            Main_Groupbox.BackColor = SystemColors.Control;
            Main_Groupbox.Controls.Add(tableLayoutPanel1);
            Main_Groupbox.Dock = DockStyle.Fill;
            Main_Groupbox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Main_Groupbox.Location = new Point(6, 6);
            Main_Groupbox.Margin = new Padding(0);
            Main_Groupbox.Name = "Main_Groupbox";
            Main_Groupbox.Size = new Size(595, 406);
            Main_Groupbox.TabIndex = 0;
            Main_Groupbox.TabStop = false;
            Main_Groupbox.Text = "Search Members";
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(Buttons_TableLayoutPanel, 0, 2);
            tableLayoutPanel1.Controls.Add(Search_TableLayoutPanel, 0, 0);
            tableLayoutPanel1.Controls.Add(Members_DataGridView, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(3, 19);
            tableLayoutPanel1.Margin = new Padding(6);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(589, 384);
            tableLayoutPanel1.TabIndex = 1;
            //
            // Buttons_TableLayoutPanel
            //
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.BackColor = SystemColors.Control;
            Buttons_TableLayoutPanel.ColumnCount = 3;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 1, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 2, 0);
            Buttons_TableLayoutPanel.Dock = DockStyle.Bottom;
            Buttons_TableLayoutPanel.Location = new Point(0, 348);
            Buttons_TableLayoutPanel.Margin = new Padding(0);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Buttons_TableLayoutPanel.Size = new Size(589, 36);
            Buttons_TableLayoutPanel.TabIndex = 10;
            //
            // OK_Button
            //
            OK_Button.Anchor = AnchorStyles.None;
            OK_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            OK_Button.Location = new Point(400, 3);
            OK_Button.MinimumSize = new Size(90, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(90, 30);
            OK_Button.TabIndex = 3;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += new EventHandler(OK_Button_Click);
            //
            // Cancel_Button
            //
            Cancel_Button.Anchor = AnchorStyles.None;
            Cancel_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Cancel_Button.Location = new Point(496, 3);
            Cancel_Button.MinimumSize = new Size(90, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(90, 30);
            Cancel_Button.TabIndex = 4;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += new EventHandler(Cancel_Button_Click);
            //
            // Search_TableLayoutPanel
            //
            Search_TableLayoutPanel.BackColor = SystemColors.Control;
            Search_TableLayoutPanel.ColumnCount = 5;
            Search_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            Search_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            Search_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Search_TableLayoutPanel.Controls.Add(Find_Label, 0, 0);
            Search_TableLayoutPanel.Controls.Add(StartsWith_Label, 2, 0);
            Search_TableLayoutPanel.Controls.Add(Find_Combobox, 1, 0);
            Search_TableLayoutPanel.Controls.Add(StartsWith_Text, 3, 0);
            Search_TableLayoutPanel.Controls.Add(Find_Button, 4, 0);
            Search_TableLayoutPanel.Dock = DockStyle.Top;
            Search_TableLayoutPanel.Location = new Point(0, 0);
            Search_TableLayoutPanel.Margin = new Padding(0);
            Search_TableLayoutPanel.Name = "Search_TableLayoutPanel";
            Search_TableLayoutPanel.RowCount = 1;
            Search_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Search_TableLayoutPanel.Size = new Size(589, 32);
            Search_TableLayoutPanel.TabIndex = 0;
            //
            // Find_Label
            //
            Find_Label.Anchor = AnchorStyles.None;
            Find_Label.AutoSize = true;
            Find_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Find_Label.Location = new Point(3, 10);
            Find_Label.Name = "Find_Label";
            Find_Label.Size = new Size(33, 15);
            Find_Label.TabIndex = 0;
            Find_Label.Text = "Find:";
            //
            // StartsWith_Label
            //
            StartsWith_Label.Anchor = AnchorStyles.None;
            StartsWith_Label.AutoSize = true;
            StartsWith_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            StartsWith_Label.Location = new Point(205, 10);
            StartsWith_Label.Name = "StartsWith_Label";
            StartsWith_Label.Size = new Size(85, 15);
            StartsWith_Label.TabIndex = 1;
            StartsWith_Label.Text = "that starts with";
            //
            // Find_Combobox
            //
            Find_Combobox.Dock = DockStyle.Fill;
            Find_Combobox.DropDownStyle = ComboBoxStyle.DropDownList;
            Find_Combobox.FormattingEnabled = true;
            Find_Combobox.Items.AddRange(new object[] { "User Last Name", "User First Name", FIND_USER_LOGIN, FIND_USER_EMAIL, FIND_GROUP_NAME });
            Find_Combobox.Location = new Point(42, 3);
            Find_Combobox.Name = "Find_Combobox";
            Find_Combobox.Size = new Size(157, 23);
            Find_Combobox.TabIndex = 2;
            //
            // StartsWith_Text
            //
            StartsWith_Text.Dock = DockStyle.Fill;
            StartsWith_Text.Location = new Point(296, 3);
            StartsWith_Text.Name = "StartsWith_Text";
            StartsWith_Text.Size = new Size(193, 23);
            StartsWith_Text.TabIndex = 3;
            //
            // Find_Button
            //
            Find_Button.Anchor = AnchorStyles.None;
            Find_Button.AutoSize = true;
            Find_Button.Location = new Point(495, 3);
            Find_Button.MinimumSize = new Size(90, 30);
            Find_Button.Name = "Find_Button";
            Find_Button.Size = new Size(90, 30);
            Find_Button.TabIndex = 4;
            Find_Button.Text = "Find";
            Find_Button.UseVisualStyleBackColor = true;
            Find_Button.Click += new EventHandler(Find_Button_Click);
            //
            // Members_DataGridView
            //
            Members_DataGridView.AllowUserToAddRows = false;
            Members_DataGridView.AllowUserToDeleteRows = false;
            Members_DataGridView.AllowUserToOrderColumns = true;
            Members_DataGridView.AllowUserToResizeRows = false;
            Members_DataGridView.BackgroundColor = Color.White;
            Members_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Members_DataGridView.Columns.AddRange(new DataGridViewColumn[] { Type_Column, Name_Column, FirstName_Column, LastName_Column, Email_Column, Department_Column });
            Members_DataGridView.Dock = DockStyle.Fill;
            Members_DataGridView.Location = new Point(3, 35);
            Members_DataGridView.MultiSelect = false;
            Members_DataGridView.Name = "Members_DataGridView";
            Members_DataGridView.ReadOnly = true;
            Members_DataGridView.RowHeadersVisible = false;
            Members_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Members_DataGridView.ShowCellErrors = false;
            Members_DataGridView.ShowCellToolTips = false;
            Members_DataGridView.ShowEditingIcon = false;
            Members_DataGridView.ShowRowErrors = false;
            Members_DataGridView.Size = new Size(583, 310);
            Members_DataGridView.TabIndex = 2;
            Members_DataGridView.SelectionChanged += new EventHandler(Members_DataGridView_SelectionChanged);
            //
            // Type_Column
            //
            Type_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            Type_Column.HeaderText = "Type";
            Type_Column.Name = "Type_Column";
            Type_Column.ReadOnly = true;
            Type_Column.Width = 37;
            //
            // Name_Column
            //
            Name_Column.HeaderText = "Name";
            Name_Column.Name = "Name_Column";
            Name_Column.ReadOnly = true;
            Name_Column.Width = 150;
            //
            // FirstName_Column
            //
            FirstName_Column.HeaderText = FIND_USER_FIRST_NAME;
            FirstName_Column.Name = "FirstName_Column";
            FirstName_Column.ReadOnly = true;
            FirstName_Column.Width = 150;
            //
            // LastName_Column
            //
            LastName_Column.HeaderText = FIND_USER_LAST_NAME;
            LastName_Column.Name = "LastName_Column";
            LastName_Column.ReadOnly = true;
            LastName_Column.Width = 150;
            //
            // Email_Column
            //
            Email_Column.HeaderText = "E-mail";
            Email_Column.Name = "Email_Column";
            Email_Column.ReadOnly = true;
            Email_Column.Width = 150;
            //
            // Department_Column
            //
            Department_Column.HeaderText = "Department";
            Department_Column.Name = "Department_Column";
            Department_Column.ReadOnly = true;
            Department_Column.Width = 150;
            //
            // imageList1
            //
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "group");
            imageList1.Images.SetKeyName(1, "user");
            //
            // BrowseMembers_Form
            //
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(607, 418);
            this.Controls.Add(Main_Groupbox);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(406, 456);
            this.Name = "BrowseMembers_Form";
            this.Padding = new Padding(6);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Search Members Form";
            this.Load += new EventHandler(BrowseMembers_Form_Load);
            this.Shown += new EventHandler(BrowseMembers_Form_Shown);
            Main_Groupbox.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            Buttons_TableLayoutPanel.ResumeLayout(false);
            Search_TableLayoutPanel.ResumeLayout(false);
            Search_TableLayoutPanel.PerformLayout();
            ((ISupportInitialize)Members_DataGridView).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
