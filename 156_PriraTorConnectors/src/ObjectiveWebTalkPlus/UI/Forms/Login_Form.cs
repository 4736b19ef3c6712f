using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

/// <summary>
/// Login/Password to connect Objective EDMS
/// </summary>
internal partial class Login_Form :
    Form
{
    private readonly ILogger _logger;
    private readonly IWindowManager _windowManager;
    #region Object maintenance

    /// <summary>
    /// Default constructor
    /// </summary>
    public Login_Form(ILogger logger, IWindowManager window_manager)
    {
        _logger = logger;
        _windowManager = window_manager;

        InitializeComponent();
    }

    /// <summary>
    /// Fills both boxes with the given values, then shows the dialog. The name and password are
    /// returned only on OK; any other result gives two nulls.
    /// </summary>
    public (DialogResult, string?, string?) ShowDialog(string initial_username, string initial_password, IntPtr owner_handle)
    {
        Username_TextBox.Text = initial_username;
        Password_TextBox.Text = initial_password;
        
        // Only the form name is logged here, not the credentials.
        _logger.LogInformation($"Showing {nameof(Login_Form)}");

        DialogResult result = _windowManager.ShowDialog(this, owner_handle, WindowStartupLocation.CenterOwner);

        if (result == DialogResult.OK)
        {
            return (result, Username_TextBox.Text, Password_TextBox.Text);
        }

        // Cancel or any other way of closing must not hand back what was typed.
        return (result, null, null);
    }



    /// <summary>
    /// Dispose of any resources owned by the class.
    /// </summary>
    /// <param name="disposing">True to dispose of managed resources as well</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion // Object maintenance

    #region Event handling

    /// <summary>
    /// OK button is hit
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Cancel button is hit
    /// </summary>
    private void Cancel_Button_Click(object sender,EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// KeyPress event handler for user name
    /// </summary>
    private void Username_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // The form has no AcceptButton, so Enter here only moves focus on to the password and does
        // not confirm.
        if (e.KeyChar == Convert.ToChar(Keys.Return))
        {
            Password_TextBox.Focus();
        }
    }

    /// <summary>
    /// KeyPress event handler for password character
    /// </summary>
    private void Password_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Enter in the password box confirms just like OK.
        if (e.KeyChar == Convert.ToChar(Keys.Return))
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    #endregion  // Event handling
}
