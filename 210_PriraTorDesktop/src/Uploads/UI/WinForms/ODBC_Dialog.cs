/*
 * Lets the user edit a statement that holds <<field>> placeholders and shows a sample result
 * beside it. Double-clicking a field in the list, or pressing Enter on it, inserts that field's
 * placeholder into the editor. Each edit restarts a 500 ms timer. When the timer fires, the text
 * is passed through ToShortFormat with the field names and then through the placeholder replacer
 * with single-quote escaping, and the output goes into the read-only result box. ShowOdbcDialog
 * fills the captions and the field list, shows the form, and returns the edited text only when the
 * result is OK.
 */
using System;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.Uploads.Placeholders;

namespace PriraTor.Desktop.Uploads.UI.WinForms {

  internal class ODBC_Dialog : FenveTia {
    private readonly string[] _fieldNames;
    private readonly PlaceholderReplacer _placeholderReplacer;

    public ODBC_Dialog( PriraTor.Core.Common.AppContext app_context, string[] field_names, PlaceholderReplacer placeholder_replacer, Microsoft.Extensions.Logging.ILogger logger )
      : base( app_context, logger ) {
      _fieldNames = field_names;
      _placeholderReplacer = placeholder_replacer;
      InitializeComponent();
    }

    private void Fields_ListBox_MouseDoubleClick( object sender, MouseEventArgs e ) {
      if ( Fields_ListBox.SelectedItem != null )
        ODBC_TextBox.SelectedText = $"<<{this.Fields_ListBox.SelectedItem}>>";
      this.ODBC_TextBox.Focus();
    }

    private void Fields_ListBox_KeyPress( object sender, KeyPressEventArgs e ) {
      if ( e.KeyChar != (char)Keys.Enter ) return;
      if ( this.Fields_ListBox.SelectedItem != null )
        this.ODBC_TextBox.SelectedText = $"<<{this.Fields_ListBox.SelectedItem}>>";
      // Only Enter is marked handled; other keys keep their normal list behaviour.
      e.Handled = true;
    }

    private void ODBC_TextBox_TextChanged( object sender, EventArgs e ) {
      // Restarting the timer on every change means the preview runs only after a 500 ms pause in
      // typing, not on each keystroke.
      TextChanged_Timer.Stop();
      TextChanged_Timer.Interval = 500; // 500 milliseconds.
      TextChanged_Timer.Start();
    }

    private void TextChanged_Timer_Tick( object sender, EventArgs e ) {
      // Stopping first makes each pause produce exactly one preview.
      TextChanged_Timer.Stop();
      Result_TextBox.Text = _placeholderReplacer.Replace( ODBC_TextBox.Text.ToShortFormat( _fieldNames ), PlaceholderEscapes.SingleQuotes );
    }

    public string ShowOdbcDialog( string current_value, string form_caption, string textbox_caption, string text_tooltip, IWin32Window owner ) {
      this.Text = form_caption;
      Compose_Label.Text = textbox_caption;
      ODBC_TextBox.Text = current_value;
      ODBC_ToolTip.SetToolTip( this.ODBC_TextBox, text_tooltip );
      Fields_ListBox.Items.AddRange( _fieldNames );
      // Any result other than OK returns the caller's original value, so edits are discarded on
      // Cancel.
      return ShowOIDialog( owner ) == DialogResult.OK
        ? ODBC_TextBox.Text
        : current_value;
    }

    #region DesignerInitialisation
#pragma warning disable CA1861 // Avoid constant arrays as arguments

    private System.ComponentModel.IContainer components;
    internal System.Windows.Forms.Button Cancel_Button;
    internal System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.TextBox ODBC_TextBox;
    private System.Windows.Forms.ListBox Fields_ListBox;
    private System.Windows.Forms.TextBox Result_TextBox;
    private System.Windows.Forms.Label Compose_Label;
    private System.Windows.Forms.Label Fields_Label;
    private System.Windows.Forms.Label Result_Label;
    private System.Windows.Forms.Timer TextChanged_Timer;
    private System.Windows.Forms.ToolTip ODBC_ToolTip;

    protected override void Dispose( bool disposing ) {
      // components owns the timer and tooltip, so disposing it releases both.
      if ( disposing && components != null )
        components.Dispose();

      base.Dispose( disposing );
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.Cancel_Button = new System.Windows.Forms.Button();
      this.OK_Button = new System.Windows.Forms.Button();
      this.ODBC_TextBox = new System.Windows.Forms.TextBox();
      this.Fields_ListBox = new System.Windows.Forms.ListBox();
      this.Result_TextBox = new System.Windows.Forms.TextBox();
      this.Compose_Label = new System.Windows.Forms.Label();
      this.Fields_Label = new System.Windows.Forms.Label();
      this.Result_Label = new System.Windows.Forms.Label();
      this.TextChanged_Timer = new System.Windows.Forms.Timer( this.components );
      this.ODBC_ToolTip = new System.Windows.Forms.ToolTip( this.components );
      this.SuspendLayout();
      // 
      // Cancel_Button
      // 
      this.Cancel_Button.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Cancel_Button.Location = new System.Drawing.Point( 574, 435 );
      this.Cancel_Button.Name = "Cancel_Button";
      this.Cancel_Button.Size = new System.Drawing.Size( 99, 28 );
      this.Cancel_Button.TabIndex = 6;
      this.Cancel_Button.Text = "&Cancel";
      this.Cancel_Button.UseVisualStyleBackColor = true;
      // 
      // OK_Button
      // 
      this.OK_Button.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.OK_Button.Location = new System.Drawing.Point( 469, 435 );
      this.OK_Button.Name = "OK_Button";
      this.OK_Button.Size = new System.Drawing.Size( 99, 28 );
      this.OK_Button.TabIndex = 5;
      this.OK_Button.Text = "&OK";
      this.OK_Button.UseVisualStyleBackColor = true;
      // 
      // ODBC_TextBox
      // 
      this.ODBC_TextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                                  | System.Windows.Forms.AnchorStyles.Left )
                                  | System.Windows.Forms.AnchorStyles.Right ) );
      this.ODBC_TextBox.Location = new System.Drawing.Point( 12, 31 );
      this.ODBC_TextBox.MaxLength = 65534;
      this.ODBC_TextBox.Multiline = true;
      this.ODBC_TextBox.Name = "ODBC_TextBox";
      this.ODBC_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.ODBC_TextBox.Size = new System.Drawing.Size( 449, 185 );
      this.ODBC_TextBox.TabIndex = 7;
      this.ODBC_TextBox.TextChanged += this.ODBC_TextBox_TextChanged;
      // 
      // Fields_ListBox
      // 
      this.Fields_ListBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                                  | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.Fields_ListBox.FormattingEnabled = true;
      this.Fields_ListBox.Location = new System.Drawing.Point( 467, 31 );
      this.Fields_ListBox.Name = "Fields_ListBox";
      this.Fields_ListBox.Size = new System.Drawing.Size( 206, 394 );
      this.Fields_ListBox.TabIndex = 8;
      this.Fields_ListBox.MouseDoubleClick += this.Fields_ListBox_MouseDoubleClick;
      this.Fields_ListBox.KeyPress += this.Fields_ListBox_KeyPress;
      // 
      // Result_TextBox
      // 
      this.Result_TextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
                                  | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.Result_TextBox.BackColor = System.Drawing.SystemColors.Info;
      this.Result_TextBox.Location = new System.Drawing.Point( 12, 247 );
      this.Result_TextBox.MaxLength = 65534;
      this.Result_TextBox.Multiline = true;
      this.Result_TextBox.Name = "Result_TextBox";
      this.Result_TextBox.ReadOnly = true;
      this.Result_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.Result_TextBox.Size = new System.Drawing.Size( 449, 178 );
      this.Result_TextBox.TabIndex = 9;
      // 
      // Compose_Label
      // 
      this.Compose_Label.AutoSize = true;
      this.Compose_Label.Location = new System.Drawing.Point( 9, 9 );
      this.Compose_Label.Name = "Compose_Label";
      this.Compose_Label.Size = new System.Drawing.Size( 112, 13 );
      this.Compose_Label.TabIndex = 10;
      this.Compose_Label.Text = "ODBC SQL Statement";
      // 
      // Fields_Label
      // 
      this.Fields_Label.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.Fields_Label.AutoSize = true;
      this.Fields_Label.Location = new System.Drawing.Point( 466, 9 );
      this.Fields_Label.Name = "Fields_Label";
      this.Fields_Label.Size = new System.Drawing.Size( 135, 13 );
      this.Fields_Label.TabIndex = 11;
      this.Fields_Label.Text = "Fields (Double-click to add)";
      // 
      // Result_Label
      // 
      this.Result_Label.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
      this.Result_Label.AutoSize = true;
      this.Result_Label.Location = new System.Drawing.Point( 9, 226 );
      this.Result_Label.Name = "Result_Label";
      this.Result_Label.Size = new System.Drawing.Size( 75, 13 );
      this.Result_Label.TabIndex = 12;
      this.Result_Label.Text = "Sample Result";
      // 
      // TextChanged_Timer
      // 
      this.TextChanged_Timer.Interval = 500;
      this.TextChanged_Timer.Tick += this.TextChanged_Timer_Tick;
      // 
      // ODBC_Dialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size( 685, 475 );
      this.Controls.Add( this.Result_Label );
      this.Controls.Add( this.Fields_Label );
      this.Controls.Add( this.Compose_Label );
      this.Controls.Add( this.Result_TextBox );
      this.Controls.Add( this.Fields_ListBox );
      this.Controls.Add( this.ODBC_TextBox );
      this.Controls.Add( this.Cancel_Button );
      this.Controls.Add( this.OK_Button );
      this.Name = "ODBC_Dialog";
      this.Text = "ODBC_Dialog";
      this.ResumeLayout( false );
      this.PerformLayout();
    }

#pragma warning restore CA1861 // Avoid constant arrays as arguments
    #endregion
  }
}
