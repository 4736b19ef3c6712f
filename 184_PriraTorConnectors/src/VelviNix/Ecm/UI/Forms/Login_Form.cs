/*
 * A modal dialog collects a user name and password, which callers read through UserName and
 * Password. OK, Cancel, or Enter in the password box sets DialogResult and closes it.
 */
using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

partial class Login_Form : Form
{
    public Login_Form()
    {
        InitializeComponent();
    }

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

    private void Username_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Enter here only moves focus to the password box rather than accepting.
        if (e.KeyChar == '\r')
            this.Password_TextBox.Focus();
    }

    private void Password_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == '\r')
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
