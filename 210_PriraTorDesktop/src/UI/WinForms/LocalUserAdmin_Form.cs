/*
 * Lets the user add, modify and remove local logins held as three parallel lists of names,
 * passwords and email addresses, each split from a ';'-joined config string. Every add, insert and
 * remove touches all three lists at the same index, and the list view is refilled from the names
 * list so its item indexes match. Selecting a list item copies that entry into the text boxes and
 * records its index, which Modify and Remove then rely on. Edits stay in memory until the Close
 * button joins the lists back with ';' and saves the settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
    /// <summary>
    /// Uses _appContext, _logger and ShowOIDialog from its base class.
    /// </summary>
    internal class LocalUserAdmin_Form : FenveTia
    {
        /// <summary>
        /// The three lists are parallel: entry i of each belongs to the same user, and after each
        /// Fill it is also item i of CurrentUsers_ListView.
        /// </summary>
        private readonly List<string> _userEmailAddresses;
        private readonly List<string> _userNames;
        private readonly List<string> _userPasswords;
        /// <summary>
        /// Set by the SelectedIndexChanged handler to the selected item's index, or -1 when nothing
        /// is selected; ModifyUser and RemoveUser read it.
        /// </summary>
        private int _selectedIndex;

        public LocalUserAdmin_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
            // Each setting is split on ';' independently, so the three strings must hold the same
            // number of entries for the indexes to line up.
            _userNames = app_context.AppConfig.LocalLogins.Split(';').ToList();
            _userPasswords = app_context.AppConfig.LocalPasswords.Value.Split(';').ToList();
            _userEmailAddresses = app_context.AppConfig.LocalEmailAddresses.Split(';').ToList();
        }

        public DialogResult ShowUserAdminDialog(IWin32Window owner)
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Local User Admin";
            // SetupForm is passed as the setup step; it reports false instead of throwing if
            // filling the list fails.
            return ShowOIDialog(owner, SetupForm);
        }

        private bool SetupForm()
        {
            try
            {
                // List items are created in list order, which keeps item indexes equal to list
                // indexes.
                CurrentUsers_ListView.Fill(_userNames);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private void SaveSettings()
        {
            // Rejoins the lists with ';', the inverse of the constructor's split; the password
            // string is wrapped in a SecretSetting.
            _appContext.AppConfig.LocalLogins = string.Join(";", _userNames);
            _appContext.AppConfig.LocalPasswords = new SecretSetting(string.Join(";", _userPasswords));
            _appContext.AppConfig.LocalEmailAddresses = string.Join(";", _userEmailAddresses);
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
        }

        #region "Controls Event Handling"

        private void Close_Button_Click(object sender, EventArgs e)
        {
            // Saving comes before Close, so only the Close button writes changes back.
            SaveSettings();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void AddUser_Button_Click(object sender, EventArgs e)
        {
            AddUser();
        }

        private void AddUser()
        {
            var isOk = true;
            // Checked untrimmed, so a name of only spaces passes this test.
            if (string.IsNullOrEmpty(UserName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("Please enter a user name");
                isOk = false;
            }

            // The comparison is exact and case-sensitive, so "admin" is allowed here but later
            // duplicate checks ignore case.
            if (isOk)
                if (UserName_TextBox.Text == "Admin")
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "'Admin' is a reserved user name, please choose a different name.", "Reserved Name");
                    isOk = false;
                }

            //Check for duplicate names
            if (isOk)
            {
                // Compares the trimmed input against each list view item ignoring case, e.g. "
                // bob" matches an existing "Bob".
                for (var i = 0; i < CurrentUsers_ListView.Items.Count; i++)
                    if (string.Compare(UserName_TextBox.Text.Trim(), CurrentUsers_ListView.Items[i].Text, true) == 0)
                    {
                        //Duplicate
                        LoggingNotification.LogWarningAndShowUser("The user name '" + UserName_TextBox.Text.Trim() +
                                                                  "' is already in use, please try a different name.",
                            "Duplicate Name");
                        isOk = false;
                        break;
                    }
            }

            if (isOk)
            {
                // Adds the new user so that names stay in ascending string order; all three lists
                // get the entry at the same position.
                if (!_userNames.Any())
                {
                    _userNames.Add(UserName_TextBox.Text);
                    _userPasswords.Add(Password_TextBox.Text);
                    _userEmailAddresses.Add(UserEmailAddress_TextBox.Text);
                }
                else
                {
                    // Inserts before the first name that sorts after the new one, or appends at
                    // the end. Example: names ["Bob","Dan"] with "Carl": i=0 gives Carl > Bob and
                    // is not last; i=1 gives Carl < Dan, so it goes in at 1. With "Zed", i=1 is
                    // the last index and it is appended.
                    for (var i = 0; i < _userNames.Count; i++)
                    {
                        if (string.Compare(UserName_TextBox.Text, _userNames[i]) < 0)
                        {
                            _userNames.Insert(i, UserName_TextBox.Text);
                            _userPasswords.Insert(i, Password_TextBox.Text);
                            _userEmailAddresses.Insert(i, UserEmailAddress_TextBox.Text);
                            break;
                        }

                        if (i == _userNames.Count - 1)
                        {
                            _userNames.Add(UserName_TextBox.Text);
                            _userPasswords.Add(Password_TextBox.Text);
                            _userEmailAddresses.Add(UserEmailAddress_TextBox.Text);
                            break;
                        }
                    }
                }

                // Refills the view so its items match the new list order.
                CurrentUsers_ListView.Fill(_userNames);
            }
        }

        private void ModifyUser_Button_Click(object sender, EventArgs e)
        {
            ModifyUser();
        }

        private void ModifyUser()
        {
            var isOk = true;
            if (string.IsNullOrEmpty(UserName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("Please select a user name");
                isOk = false;
            }

            // Acts only when the typed name equals the selected item, so the name itself is never
            // changed; only password and email are updated.
            if (isOk && _selectedIndex >= 0)
            {
                _logger.LogTrace($"TextBox: {UserName_TextBox.Text}, List: :{CurrentUsers_ListView.Items[_selectedIndex]}");
                if (UserName_TextBox.Text == CurrentUsers_ListView.Items[_selectedIndex].Text)
                {
                    _logger.LogTrace("Updating Details");
                    _userPasswords[_selectedIndex] = Password_TextBox.Text;
                    _userEmailAddresses[_selectedIndex] = UserEmailAddress_TextBox.Text;
                    // Names are unchanged, so a repaint is enough and no refill is needed.
                    CurrentUsers_ListView.Refresh();
                    LoggingNotification.LogInformationAndShowUser("User '" + UserName_TextBox.Text + "' has been modified.   ");
                }
            }
        }

        private void RemoveUser_Button_Click(object sender, EventArgs e)
        {
            RemoveUser();
        }

        private void RemoveUser()
        {
            var isOk = true;
            if (string.IsNullOrEmpty(UserName_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("Please select a user name");
                isOk = false;
            }

            if (isOk)
            {
                // Requires the typed name to match the selected item, then asks for confirmation
                // before deleting.
                if (_selectedIndex >= 0 && UserName_TextBox.Text == CurrentUsers_ListView.Items[_selectedIndex].Text)
                    if (MessageBox.Show("Are you sure you want to Remove user '" + UserName_TextBox.Text + "'?",
                        "Remove User?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // The same index is removed from all three lists to keep them aligned.
                        _userNames.RemoveAt(_selectedIndex);
                        _userPasswords.RemoveAt(_selectedIndex);
                        _userEmailAddresses.RemoveAt(_selectedIndex);
                        CurrentUsers_ListView.Fill(_userNames);
                        // Clearing the boxes keeps a later Modify or Remove from acting on the
                        // deleted name.
                        UserName_TextBox.Text = string.Empty;
                        Password_TextBox.Text = string.Empty;
                        UserEmailAddress_TextBox.Text = string.Empty;
                    }

                // Disables the buttons once no users remain, since there is nothing left to
                // select.
                if (CurrentUsers_ListView.Items.Count == 0)
                {
                    ModifyUser_Button.Enabled = false;
                    RemoveUser_Button.Enabled = false;
                }
            }
        }

        private void ShowPassword_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // A PasswordChar of '\0' shows the text in plain form; '*' masks it again.
            if (ShowPassword_CheckBox.Checked)
                Password_TextBox.PasswordChar = '\0';
            else
                Password_TextBox.PasswordChar = '*';
        }

        private void UserName_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Quotes and semicolons are blocked; a ';' in a name would split into an extra entry
            // when the settings are reloaded.
            FormUtil.IgnoreQuotes(e, true);
            FormUtil.IgnoreSemiColons(e, true);
        }

        private void Password_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filters as the user name, since passwords are stored ';'-joined too.
            FormUtil.IgnoreQuotes(e, true);
            FormUtil.IgnoreSemiColons(e, true);
        }

        /// <summary>
        /// The same ';' separator is used for the stored email addresses, so it is blocked here too.
        /// </summary>
        private void UserEmailAddress_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.IgnoreSemiColons(e, true);
        }

        private void CurrentUsers_ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reset first so that a deselection leaves -1 rather than a stale index.
            _selectedIndex = -1;
            if (CurrentUsers_ListView.Items.Count > 0)
            {
                // MultiSelect is off, so the first selected item found is the only one; its fields
                // are loaded from the lists by the same index.
                for (var i = 0; i < CurrentUsers_ListView.Items.Count; i++)
                    if (CurrentUsers_ListView.Items[i].Selected)
                    {
                        _selectedIndex = i;
                        UserName_TextBox.Text = _userNames[i];
                        Password_TextBox.Text = _userPasswords[i];
                        UserEmailAddress_TextBox.Text = _userEmailAddresses[i];
                        ModifyUser_Button.Enabled = true;
                        RemoveUser_Button.Enabled = true;
                        break;
                    }
            }
        }

        #endregion

        #region Dispose and InitializeComponent

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container along with the form.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the list view fills the left column across nine rows, labels, text
        /// boxes and buttons stack in the right column, and Close sits below the group box. Modify
        /// and Remove start disabled until a user is selected.
        /// </summary>
        private void InitializeComponent()
        {
            LocalUserAdmin_GroupBox = new GroupBox();
            Users_TableLayoutPanel = new TableLayoutPanel();
            RemoveUser_Button = new Button();
            ModifyUser_Button = new Button();
            UserEmailAddress_TextBox = new TextBox();
            Password_TextBox = new TextBox();
            CurrentUsers_Label = new Label();
            UserName_Label = new Label();
            Password_Label = new Label();
            UserEmailAddress_Label = new Label();
            CurrentUsers_ListView = new ListView();
            UserNames_ColumnHeader = new ColumnHeader();
            UserName_TextBox = new TextBox();
            ShowPassword_CheckBox = new CheckBox();
            AddUser_Button = new Button();
            Close_Button = new Button();
            Main_TableLayoutPanel = new TableLayoutPanel();
            LocalUserAdmin_GroupBox.SuspendLayout();
            Users_TableLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // LocalUserAdmin_GroupBox
            // 
            LocalUserAdmin_GroupBox.AutoSize = true;
            LocalUserAdmin_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LocalUserAdmin_GroupBox.Controls.Add(Users_TableLayoutPanel);
            LocalUserAdmin_GroupBox.Dock = DockStyle.Fill;
            LocalUserAdmin_GroupBox.Location = new System.Drawing.Point(3, 3);
            LocalUserAdmin_GroupBox.Name = "LocalUserAdmin_GroupBox";
            LocalUserAdmin_GroupBox.Size = new System.Drawing.Size(372, 286);
            LocalUserAdmin_GroupBox.TabIndex = 0;
            LocalUserAdmin_GroupBox.TabStop = false;
            // 
            // Users_TableLayoutPanel
            // 
            Users_TableLayoutPanel.AutoSize = true;
            Users_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Users_TableLayoutPanel.ColumnCount = 2;
            Users_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Users_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Users_TableLayoutPanel.Controls.Add(RemoveUser_Button, 1, 9);
            Users_TableLayoutPanel.Controls.Add(ModifyUser_Button, 1, 8);
            Users_TableLayoutPanel.Controls.Add(UserEmailAddress_TextBox, 1, 6);
            Users_TableLayoutPanel.Controls.Add(Password_TextBox, 1, 3);
            Users_TableLayoutPanel.Controls.Add(CurrentUsers_Label, 0, 0);
            Users_TableLayoutPanel.Controls.Add(UserName_Label, 1, 0);
            Users_TableLayoutPanel.Controls.Add(Password_Label, 1, 2);
            Users_TableLayoutPanel.Controls.Add(UserEmailAddress_Label, 1, 5);
            Users_TableLayoutPanel.Controls.Add(CurrentUsers_ListView, 0, 1);
            Users_TableLayoutPanel.Controls.Add(UserName_TextBox, 1, 1);
            Users_TableLayoutPanel.Controls.Add(ShowPassword_CheckBox, 1, 4);
            Users_TableLayoutPanel.Controls.Add(AddUser_Button, 1, 7);
            Users_TableLayoutPanel.Dock = DockStyle.Fill;
            Users_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            Users_TableLayoutPanel.Name = "Users_TableLayoutPanel";
            Users_TableLayoutPanel.RowCount = 10;
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Users_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Users_TableLayoutPanel.Size = new System.Drawing.Size(366, 266);
            Users_TableLayoutPanel.TabIndex = 0;
            // 
            // RemoveUser_Button
            // 
            RemoveUser_Button.Anchor = AnchorStyles.None;
            RemoveUser_Button.AutoSize = true;
            RemoveUser_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            RemoveUser_Button.Enabled = false;
            RemoveUser_Button.Location = new System.Drawing.Point(232, 229);
            RemoveUser_Button.MinimumSize = new System.Drawing.Size(95, 30);
            RemoveUser_Button.Name = "RemoveUser_Button";
            RemoveUser_Button.Size = new System.Drawing.Size(95, 30);
            RemoveUser_Button.TabIndex = 11;
            RemoveUser_Button.Text = "&Remove User";
            RemoveUser_Button.UseVisualStyleBackColor = true;
            RemoveUser_Button.Click += RemoveUser_Button_Click;
            // 
            // ModifyUser_Button
            // 
            ModifyUser_Button.Anchor = AnchorStyles.None;
            ModifyUser_Button.AutoSize = true;
            ModifyUser_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ModifyUser_Button.Enabled = false;
            ModifyUser_Button.Location = new System.Drawing.Point(232, 190);
            ModifyUser_Button.MinimumSize = new System.Drawing.Size(95, 30);
            ModifyUser_Button.Name = "ModifyUser_Button";
            ModifyUser_Button.Size = new System.Drawing.Size(95, 30);
            ModifyUser_Button.TabIndex = 10;
            ModifyUser_Button.Text = "&Modify User";
            ModifyUser_Button.UseVisualStyleBackColor = true;
            ModifyUser_Button.Click += ModifyUser_Button_Click;
            // 
            // UserEmailAddress_TextBox
            // 
            UserEmailAddress_TextBox.Location = new System.Drawing.Point(197, 127);
            UserEmailAddress_TextBox.Name = "UserEmailAddress_TextBox";
            UserEmailAddress_TextBox.Size = new System.Drawing.Size(162, 21);
            UserEmailAddress_TextBox.TabIndex = 8;
            UserEmailAddress_TextBox.KeyPress += UserEmailAddress_TextBox_KeyPress;
            // 
            // Password_TextBox
            // 
            Password_TextBox.Location = new System.Drawing.Point(197, 60);
            Password_TextBox.Name = "Password_TextBox";
            Password_TextBox.PasswordChar = '*';
            Password_TextBox.Size = new System.Drawing.Size(162, 21);
            Password_TextBox.TabIndex = 6;
            Password_TextBox.KeyPress += Password_TextBox_KeyPress;
            // 
            // CurrentUsers_Label
            // 
            CurrentUsers_Label.AutoSize = true;
            CurrentUsers_Label.Location = new System.Drawing.Point(3, 0);
            CurrentUsers_Label.Name = "CurrentUsers_Label";
            CurrentUsers_Label.Size = new System.Drawing.Size(82, 15);
            CurrentUsers_Label.TabIndex = 0;
            CurrentUsers_Label.Text = "Current Users";
            // 
            // UserName_Label
            // 
            UserName_Label.AutoSize = true;
            UserName_Label.Location = new System.Drawing.Point(197, 0);
            UserName_Label.Name = "UserName_Label";
            UserName_Label.Size = new System.Drawing.Size(70, 15);
            UserName_Label.TabIndex = 1;
            UserName_Label.Text = "User Name";
            // 
            // Password_Label
            // 
            Password_Label.AutoSize = true;
            Password_Label.Location = new System.Drawing.Point(197, 42);
            Password_Label.Name = "Password_Label";
            Password_Label.Size = new System.Drawing.Size(61, 15);
            Password_Label.TabIndex = 2;
            Password_Label.Text = "Password";
            // 
            // UserEmailAddress_Label
            // 
            UserEmailAddress_Label.AutoSize = true;
            UserEmailAddress_Label.Location = new System.Drawing.Point(197, 109);
            UserEmailAddress_Label.Name = "UserEmailAddress_Label";
            UserEmailAddress_Label.Size = new System.Drawing.Size(122, 15);
            UserEmailAddress_Label.TabIndex = 3;
            UserEmailAddress_Label.Text = "User Email Adddress";
            // 
            // CurrentUsers_ListView
            // 
            CurrentUsers_ListView.Columns.AddRange(new ColumnHeader[] { UserNames_ColumnHeader });
            CurrentUsers_ListView.Dock = DockStyle.Fill;
            CurrentUsers_ListView.HeaderStyle = ColumnHeaderStyle.None;
            CurrentUsers_ListView.Location = new System.Drawing.Point(3, 18);
            CurrentUsers_ListView.MultiSelect = false;
            CurrentUsers_ListView.Name = "CurrentUsers_ListView";
            Users_TableLayoutPanel.SetRowSpan(CurrentUsers_ListView, 9);
            CurrentUsers_ListView.Size = new System.Drawing.Size(188, 245);
            CurrentUsers_ListView.TabIndex = 4;
            CurrentUsers_ListView.UseCompatibleStateImageBehavior = false;
            CurrentUsers_ListView.View = View.Details;
            CurrentUsers_ListView.SelectedIndexChanged += CurrentUsers_ListView_SelectedIndexChanged;
            // 
            // UserNames_ColumnHeader
            // 
            UserNames_ColumnHeader.Text = string.Empty;
            // 
            // UserName_TextBox
            // 
            UserName_TextBox.Location = new System.Drawing.Point(197, 18);
            UserName_TextBox.Name = "UserName_TextBox";
            UserName_TextBox.Size = new System.Drawing.Size(162, 21);
            UserName_TextBox.TabIndex = 5;
            UserName_TextBox.KeyPress += UserName_TextBox_KeyPress;
            // 
            // ShowPassword_CheckBox
            // 
            ShowPassword_CheckBox.AutoSize = true;
            ShowPassword_CheckBox.Location = new System.Drawing.Point(197, 87);
            ShowPassword_CheckBox.Name = "ShowPassword_CheckBox";
            ShowPassword_CheckBox.Size = new System.Drawing.Size(114, 19);
            ShowPassword_CheckBox.TabIndex = 7;
            ShowPassword_CheckBox.Text = "Show Password";
            ShowPassword_CheckBox.UseVisualStyleBackColor = true;
            ShowPassword_CheckBox.CheckedChanged += ShowPassword_CheckBox_CheckedChanged;
            // 
            // AddUser_Button
            // 
            AddUser_Button.Anchor = AnchorStyles.None;
            AddUser_Button.AutoSize = true;
            AddUser_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AddUser_Button.Location = new System.Drawing.Point(232, 154);
            AddUser_Button.MinimumSize = new System.Drawing.Size(95, 30);
            AddUser_Button.Name = "AddUser_Button";
            AddUser_Button.Size = new System.Drawing.Size(95, 30);
            AddUser_Button.TabIndex = 9;
            AddUser_Button.Text = "&Add User";
            AddUser_Button.UseVisualStyleBackColor = true;
            AddUser_Button.Click += AddUser_Button_Click;
            // 
            // Close_Button
            // 
            Close_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Close_Button.AutoSize = true;
            Close_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Close_Button.Location = new System.Drawing.Point(280, 295);
            Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Close_Button.Name = "Close_Button";
            Close_Button.Size = new System.Drawing.Size(95, 30);
            Close_Button.TabIndex = 1;
            Close_Button.Text = "&Close";
            Close_Button.UseVisualStyleBackColor = true;
            Close_Button.Click += Close_Button_Click;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(LocalUserAdmin_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Close_Button, 0, 1);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(378, 328);
            Main_TableLayoutPanel.TabIndex = 2;
            // 
            // LocalUserAdmin_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(378, 328);
            Controls.Add(Main_TableLayoutPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(384, 352);
            Name = "LocalUserAdmin_Form";
            Text = "PriraTor - Local User Admin";
            LocalUserAdmin_GroupBox.ResumeLayout(false);
            LocalUserAdmin_GroupBox.PerformLayout();
            Users_TableLayoutPanel.ResumeLayout(false);
            Users_TableLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components;
        private GroupBox LocalUserAdmin_GroupBox;
        private TableLayoutPanel Users_TableLayoutPanel;
        private TextBox Password_TextBox;
        private Label CurrentUsers_Label;
        private Label UserName_Label;
        private Label Password_Label;
        private Label UserEmailAddress_Label;
        private ListView CurrentUsers_ListView;
        private TextBox UserName_TextBox;
        private CheckBox ShowPassword_CheckBox;
        private Button Close_Button;
        private Button RemoveUser_Button;
        private Button ModifyUser_Button;
        private TextBox UserEmailAddress_TextBox;
        private Button AddUser_Button;
        private ColumnHeader UserNames_ColumnHeader;
        private TableLayoutPanel Main_TableLayoutPanel;

        #endregion
    }
}
