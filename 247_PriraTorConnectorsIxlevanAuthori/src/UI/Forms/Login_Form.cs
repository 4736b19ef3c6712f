/*
 * Modal WinForms dialog that collects a user name and password, sends them as a LoginRequest
 * through LoginClient, and on an OK response stores an AuthorisationToken in Token and closes with
 * DialogResult.OK. On a failed response it shows the errors and re-enables the inputs so the user
 * can retry. The OK button and Enter in the password box both start a login. Enter in the user
 * name box only moves focus to the password box. The in-flight task and its cancellation source
 * are shared between the login routine and the Cancel handler, which uses them to abort a pending
 * request.
 */
using Ixlevan.Authority.Purchases.WebApi;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.UI.Forms
{
    internal class Login_Form : Form
    {
        #region Fields

        private readonly ILogger _logger;
        private readonly LoginClient _client;
        /// <summary>
        /// Non-null only while a login request is being awaited; the Cancel handler reads it to
        /// decide whether it may close the form.
        /// </summary>
        private Task<ApiResponse<TokenResponse>>? _loginTask;
        private CancellationTokenSource? _loginCts;

        private System.ComponentModel.IContainer? components;
        private TableLayoutPanel Main_TableLayoutPanel = null!;
        private TextBox Password_TextBox = null!;
        private TableLayoutPanel Button_TableLayoutPanel = null!;
        private Button OK_Button = null!;
        private Button Cancel_Button = null!;
        private Label Username_Label = null!;
        private Label Password_Label = null!;
        private TextBox Username_TextBox = null!;

        #endregion Fields

        #region Constructors

        public Login_Form(ILogger logger, LoginClient client)
        {
            InitializeComponent();
            _logger = logger;
            _client = client;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Set only after a successful login; stays null after a failure or cancel.
        /// </summary>
        public AuthorisationToken? Token { get; set; }

        #endregion Properties

        #region Event handlers

        /// <summary>
        /// LoginAsync is async void, so this returns at the first await; all errors are caught
        /// inside LoginAsync.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            LoginAsync();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            if (_loginCts != null && !_loginCts.IsCancellationRequested)
            {
                _loginCts.Cancel();
            }

            // Closes explicitly only when no login is pending. A cancelled login ends in
            // LoginAsync's cancellation catch and finally block.
            if (_loginTask == null || _loginTask.IsCompleted)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void Username_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Password_TextBox.Focus();
            }
        }

        private void Password_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                LoginAsync();
            }
        }

        #endregion Event handlers

        #region Methods

        /// <summary>
        /// Cancel_Button is deliberately left enabled so a pending login can still be aborted.
        /// </summary>
        private void EnableControls(Boolean enable)
        {
            OK_Button.Enabled = enable;
            Username_Label.Enabled = enable;
            Username_TextBox.Enabled = enable;
            Password_Label.Enabled = enable;
            Password_TextBox.Enabled = enable;
        }

        private async void LoginAsync()
        {
            EnableControls(false);
            UseWaitCursor = true;
            // Refresh repaints the disabled controls and wait cursor before the await yields the
            // UI thread.
            Refresh();

            try
            {
                var loginRequest = new LoginRequest
                {
                    UserName = Username_TextBox.Text,
                    Password = Password_TextBox.Text,
                };

                _loginCts = new CancellationTokenSource();

                _logger.LogInformation("Attempting to login to server as " + loginRequest.UserName);
                // The task is stored before awaiting so Cancel_Button_Click can see that a request
                // is in flight.
                _loginTask = _client.LoginAsync(loginRequest, _loginCts.Token);

                var response = await _loginTask;

                if (response.Status == ApiResponseStatus.OK)
                {
                    // Result is assumed non-null on OK. A null ExpiryDateUtc stays null; otherwise
                    // the UTC time is converted to local time.
                    Token = new AuthorisationToken
                    {
                        AccessToken = response.Result!.AccessToken,
                        TokenType = response.Result.TokenType,
                        ExpiresIn = response.Result.ExpiresIn,
                        ExpiryDate = response.Result.ExpiryDateUtc?.ToLocalTime(),
                    };

                    _logger.LogInformation($"Login successful. Token expires at {Token.ExpiryDate}");

                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    // Each error message is put on its own line in both the log and the message
                    // box.
                    var messages = string.Join(Environment.NewLine, response.Errors);
                    _logger.LogWarning("Login failed - " + messages + ".");

                    MessageBox.Show(this, messages, "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is only logged, with no message box, because the user asked for it.
                _logger.LogWarning(ex, ex.ToString());
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());

                MessageBox.Show(this, ex.Message, "Login Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Clears both fields so the next attempt starts with a fresh cancellation source
                // and the Cancel handler sees no pending login.
                _loginTask?.Dispose();
                _loginTask = null;
                _loginCts?.Dispose();
                _loginCts = null;
                EnableControls(true);
                UseWaitCursor = false;
                Refresh();
            }
        }
        #endregion Methods

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Login_Form));
            Main_TableLayoutPanel = new TableLayoutPanel();
            Password_TextBox = new TextBox();
            Button_TableLayoutPanel = new TableLayoutPanel();
            OK_Button = new Button();
            Cancel_Button = new Button();
            Username_Label = new Label();
            Password_Label = new Label();
            Username_TextBox = new TextBox();
            Main_TableLayoutPanel.SuspendLayout();
            Button_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // Main_TableLayoutPanel
            //
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 2;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(Password_TextBox, 1, 1);
            Main_TableLayoutPanel.Controls.Add(Button_TableLayoutPanel, 1, 2);
            Main_TableLayoutPanel.Controls.Add(Username_Label, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Password_Label, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Username_TextBox, 1, 0);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point(3, 3);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.Padding = new Padding(3);
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new Size(326, 120);
            Main_TableLayoutPanel.TabIndex = 0;
            //
            // Password_TextBox
            //
            Password_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Password_TextBox.Location = new Point(80, 35);
            Password_TextBox.MinimumSize = new Size(233, 4);
            Password_TextBox.Name = "Password_TextBox";
            Password_TextBox.PasswordChar = '*';
            Password_TextBox.Size = new Size(240, 23);
            Password_TextBox.TabIndex = 3;
            Password_TextBox.KeyPress += Password_TextBox_KeyPress;
            //
            // Button_TableLayoutPanel
            //
            Button_TableLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Button_TableLayoutPanel.AutoSize = true;
            Button_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Button_TableLayoutPanel.ColumnCount = 2;
            Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Button_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Button_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
            Button_TableLayoutPanel.Location = new Point(148, 83);
            Button_TableLayoutPanel.Name = "Button_TableLayoutPanel";
            Button_TableLayoutPanel.RowCount = 1;
            Button_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Button_TableLayoutPanel.Size = new Size(172, 31);
            Button_TableLayoutPanel.TabIndex = 4;
            //
            // OK_Button
            //
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new Point(3, 3);
            OK_Button.MinimumSize = new Size(80, 25);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(80, 25);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            //
            // Cancel_Button
            //
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(89, 3);
            Cancel_Button.MinimumSize = new Size(80, 25);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(80, 25);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            //
            // Username_Label
            //
            Username_Label.Anchor = AnchorStyles.Left;
            Username_Label.AutoSize = true;
            Username_Label.Location = new Point(6, 10);
            Username_Label.Name = "Username_Label";
            Username_Label.Size = new Size(68, 15);
            Username_Label.TabIndex = 0;
            Username_Label.Text = "&User Name:";
            //
            // Password_Label
            //
            Password_Label.Anchor = AnchorStyles.Left;
            Password_Label.AutoSize = true;
            Password_Label.Location = new Point(6, 39);
            Password_Label.Name = "Password_Label";
            Password_Label.Size = new Size(60, 15);
            Password_Label.TabIndex = 2;
            Password_Label.Text = "&Password:";
            //
            // Username_TextBox
            //
            Username_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Username_TextBox.Location = new Point(80, 6);
            Username_TextBox.MinimumSize = new Size(233, 4);
            Username_TextBox.Name = "Username_TextBox";
            Username_TextBox.Size = new Size(240, 23);
            Username_TextBox.TabIndex = 1;
            Username_TextBox.KeyPress += Username_TextBox_KeyPress;
            //
            // Login_Form
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = Cancel_Button;
            ClientSize = new Size(332, 126);
            Controls.Add(Main_TableLayoutPanel);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon?)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Login_Form";
            Padding = new Padding(3);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Enter Login & Password";
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Button_TableLayoutPanel.ResumeLayout(false);
            Button_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Designer
    }
}
