/*
 * A modal WinForms dialog that collects a user name and password, passes them to the caller's
 * login delegate and exposes the token that comes back. The constructor builds the layout and
 * wires OK to LoginAsync and Cancel to Cancel_Button_Click. Those two handlers share _loginCts:
 * while it is non-null a sign-in is in flight, so Cancel cancels that sign-in instead of closing
 * the dialog. The inputs are disabled for the whole attempt and re-enabled in LoginAsync's finally
 * block, so a failed or cancelled attempt leaves the form ready to try again.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ixlevan.Authority.WebApi.Models;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.IxlevanAuthority.Library;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WinForms
{
  /// <summary>
  /// Modal sign-in to the Authority web API (the session shows it when no user name is set): the user name and
  /// password go to the login callback; on success Token is set and DialogResult is OK, on failure the dialog
  /// stays open with the errors shown. Laid out as the Purchases connector's (247) login dialog.
  /// </summary>
  internal class Login_Form : Form
  {
    private readonly ILogger _logger;
    /// <summary>
    /// The sign-in call. It receives the typed credentials and the token that Cancel trips, and its
    /// LoginResult decides whether the dialog closes.
    /// </summary>
    private readonly Func<LoginRequest, CancellationToken, Task<LoginResult>> _login;
    /// <summary>
    /// Non-null only while LoginAsync awaits _login. Cancel_Button_Click reads it to choose between
    /// cancelling and closing.
    /// </summary>
    private CancellationTokenSource _loginCts;

    private readonly TextBox Username_TextBox = new TextBox { Dock = DockStyle.Fill };
    private readonly TextBox Password_TextBox = new TextBox { Dock = DockStyle.Fill, PasswordChar = '*' };
    private readonly Button OK_Button = new Button { Text = "OK", AutoSize = true };
    private readonly Button Cancel_Button = new Button { Text = "Cancel", AutoSize = true };

    public Login_Form(ILogger logger, Func<LoginRequest, CancellationToken, Task<LoginResult>> login)
    {
      _logger = logger;
      _login = login;

      Text = "Login to Ixlevan Authority";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;

      var layout = new TableLayoutPanel { ColumnCount = 2, RowCount = 3, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(6) };
      layout.Controls.Add(new Label { Text = "Username", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
      layout.Controls.Add(Username_TextBox, 1, 0);
      layout.Controls.Add(new Label { Text = "Password", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
      layout.Controls.Add(Password_TextBox, 1, 1);
      var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
      buttons.Controls.Add(Cancel_Button);
      buttons.Controls.Add(OK_Button);
      layout.Controls.Add(buttons, 1, 2);
      Username_TextBox.MinimumSize = new Size(233, 0);
      Controls.Add(layout);

      // Pressing Enter in either box acts as an OK click and runs the same LoginAsync path.
      AcceptButton = OK_Button;
      OK_Button.Click += (sender, e) => LoginAsync();
      Cancel_Button.Click += Cancel_Button_Click;
    }

    /// <summary>
    /// Set only from a successful result, just before DialogResult becomes OK; otherwise it stays
    /// null.
    /// </summary>
    public AuthorisationToken Token { get; private set; }

    /// <summary>
    /// A running sign-in is cancelled; otherwise the dialog closes as cancelled.
    /// </summary>
    private void Cancel_Button_Click(object sender, EventArgs e)
    {
      // Cancelling only signals the token. LoginAsync's finally block then clears _loginCts and
      // re-enables the inputs, and the dialog stays open.
      if (_loginCts != null)
      {
        _loginCts.Cancel();
        return;
      }

      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void EnableControls(bool enable)
    {
      // Cancel is never disabled, so it stays usable to abort a running sign-in.
      OK_Button.Enabled = Username_TextBox.Enabled = Password_TextBox.Enabled = enable;
      UseWaitCursor = !enable;
    }

    private async void LoginAsync()
    {
      // OK is disabled first so a second click cannot start a parallel attempt that would replace
      // _loginCts.
      EnableControls(false);

      try
      {
        _loginCts = new CancellationTokenSource();
        var request = new LoginRequest { UserName = Username_TextBox.Text, Password = Password_TextBox.Text };

        var result = await _login(request, _loginCts.Token);

        if (result.Success)
        {
          Token = result.Token;
          DialogResult = DialogResult.OK;
          Close();
        }
        else
        {
          // A null Errors list becomes an empty one, so the box then shows no text.
          var messages = string.Join(Environment.NewLine, result.Errors ?? new());
          _logger.LogWarning("Login failed - " + messages + ".");
          MessageBox.Show(this, messages, "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      catch (OperationCanceledException ex)
      {
        // A cancellation was asked for by the user, so it is only logged and no message box
        // appears.
        _logger.LogWarning(ex, ex.ToString());
      }
      catch (Exception ex)
      {
        _logger.LogWarning(ex, ex.ToString());
        MessageBox.Show(this, ex.Message, "Login Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        // _loginCts is cleared before the inputs are re-enabled, so a later Cancel click closes
        // the dialog instead of cancelling a finished attempt.
        _loginCts?.Dispose();
        _loginCts = null;
        EnableControls(true);
      }
    }
  }
}
