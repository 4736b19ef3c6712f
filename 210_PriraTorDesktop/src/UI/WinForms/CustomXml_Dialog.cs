/*
 * Lets the user edit a list of packed custom XML node strings in an embedded editor control,
 * inside a modal dialog with OK and Cancel buttons. ShowXmlEditor initialises the editor with the
 * incoming nodes, shows the dialog, and then returns either the editor's packed nodes or the
 * caller's original list, depending on the recorded result.
 */
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
  /// <summary>
  /// this is used to edit the custom XML nodes of the batch output settings
  /// </summary>
  internal class CustomXml_Dialog : FenveTia
  {
    private System.ComponentModel.IContainer components;
    private Button OK_Button;
    private TableLayoutPanel tableLayoutPanel1;
    private Button Cancel_Button;
    private ToolTip Main_ToolTip;
    private PriraTor.Desktop.UI.WinForms.Controls.CustomXmlEditor CustomXml_Editor;

    /// <summary>
    /// standard constructor
    /// </summary>
    /// <param name="app_context"></param>
    /// <param name="logger"></param>
    public CustomXml_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
      InitializeComponent();
    }

    /// <summary>
    /// shows the editor for the packed XML nodes and returns the edited nodes
    /// when the user applies them, otherwise the nodes passed in
    /// </summary>
    /// <returns></returns>
    internal List<string> ShowXmlEditor(List<string> packed_nodes, IWin32Window owner, bool copy_from_kfi_visible)
    {
      // The editor is loaded with the incoming nodes before the dialog opens; if Initialise
      // returns false, the dialog is never shown.
      if (CustomXml_Editor.Initialise(_appContext, _logger, copy_from_kfi_visible, packed_nodes, false))
      {
        CustomXml_Editor.UseMultiDocumentStructure = false;
        ShowOIDialog(owner, null, null);
      }

      // Any result other than OK, including Cancel, returns the same list object that was passed
      // in, not the editor's nodes.
      if (_dialogResult == DialogResult.OK)
      {
        return CustomXml_Editor.PackedNodes;
      }
      else
      {
        return packed_nodes;
      }
    }

    private void OK_Button_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void Cancel_Button_Click(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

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
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomXml_Dialog));
      OK_Button = new Button();
      tableLayoutPanel1 = new TableLayoutPanel();
      Cancel_Button = new Button();
      Main_ToolTip = new ToolTip(components);
      CustomXml_Editor = new PriraTor.Desktop.UI.WinForms.Controls.CustomXmlEditor();
      tableLayoutPanel1.SuspendLayout();
      SuspendLayout();
      // 
      // OK_Button
      // 
      OK_Button.Location = new System.Drawing.Point(3, 439);
      OK_Button.Name = "OK_Button";
      OK_Button.Size = new System.Drawing.Size(95, 30);
      OK_Button.TabIndex = 2;
      OK_Button.Text = "&OK";
      Main_ToolTip.SetToolTip(OK_Button, "Apply the settings");
      OK_Button.UseVisualStyleBackColor = true;
      OK_Button.Click += OK_Button_Click;
      // 
      // tableLayoutPanel1
      // 
      tableLayoutPanel1.ColumnCount = 2;
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel1.Controls.Add(OK_Button, 0, 1);
      tableLayoutPanel1.Controls.Add(Cancel_Button, 1, 1);
      tableLayoutPanel1.Controls.Add(CustomXml_Editor, 0, 0);
      tableLayoutPanel1.Dock = DockStyle.Fill;
      tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      tableLayoutPanel1.Name = "tableLayoutPanel1";
      tableLayoutPanel1.RowCount = 2;
      tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
      tableLayoutPanel1.RowStyles.Add(new RowStyle());
      tableLayoutPanel1.Size = new System.Drawing.Size(564, 472);
      tableLayoutPanel1.TabIndex = 8;
      // 
      // Cancel_Button
      // 
      Cancel_Button.Location = new System.Drawing.Point(466, 439);
      Cancel_Button.Name = "Cancel_Button";
      Cancel_Button.Size = new System.Drawing.Size(95, 30);
      Cancel_Button.TabIndex = 8;
      Cancel_Button.Text = "&Cancel";
      Main_ToolTip.SetToolTip(Cancel_Button, "Cancel the changes");
      Cancel_Button.UseVisualStyleBackColor = true;
      Cancel_Button.Click += Cancel_Button_Click;
      // 
      // CustomXml_Editor
      // 
      CustomXml_Editor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tableLayoutPanel1.SetColumnSpan(CustomXml_Editor, 2);
      CustomXml_Editor.Dock = DockStyle.Fill;
      CustomXml_Editor.Location = new System.Drawing.Point(3, 3);
      CustomXml_Editor.Name = "CustomXml_Editor";
      CustomXml_Editor.Size = new System.Drawing.Size(558, 430);
      CustomXml_Editor.TabIndex = 9;
      // 
      // CustomXml_Dialog
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(564, 472);
      Controls.Add(tableLayoutPanel1);
      Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
      MinimumSize = new System.Drawing.Size(580, 510);
      Name = "CustomXml_Dialog";
      Text = "Custom XML";
      tableLayoutPanel1.ResumeLayout(false);
      ResumeLayout(false);
    }
  }
}
