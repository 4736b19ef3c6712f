using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
	partial class GridXmlInput_Form : FenveTia
	{
		System.ComponentModel.IContainer components;
		TableLayoutPanel Main_TableLayoutPanel;
		TextBox FilePath_TextBox;
		Label XPath_Label;
		Label FilePath_Label;
		TextBox XPath_TextBox;
		FlowLayoutPanel Button_FlowLayoutPanel;
		Button OK_Button;
		ToolTip Main_ToolTip;
		Button Cancel_Button;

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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(GridXmlInput_Form));
			Main_TableLayoutPanel = new TableLayoutPanel();
			FilePath_TextBox = new TextBox();
			XPath_Label = new Label();
			FilePath_Label = new Label();
			XPath_TextBox = new TextBox();
			Button_FlowLayoutPanel = new FlowLayoutPanel();
			OK_Button = new Button();
			Cancel_Button = new Button();
			Main_ToolTip = new ToolTip(components);
			Main_TableLayoutPanel.SuspendLayout();
			Button_FlowLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// Main_TableLayoutPanel
			// 
			Main_TableLayoutPanel.ColumnCount = 2;
			Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			Main_TableLayoutPanel.Controls.Add(FilePath_TextBox, 1, 1);
			Main_TableLayoutPanel.Controls.Add(XPath_Label, 0, 0);
			Main_TableLayoutPanel.Controls.Add(FilePath_Label, 0, 1);
			Main_TableLayoutPanel.Controls.Add(XPath_TextBox, 1, 0);
			Main_TableLayoutPanel.Controls.Add(Button_FlowLayoutPanel, 1, 2);
			Main_TableLayoutPanel.Dock = DockStyle.Fill;
			Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			Main_TableLayoutPanel.RowCount = 3;
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.Size = new System.Drawing.Size(800, 154);
			Main_TableLayoutPanel.TabIndex = 0;
			// 
			// FilePath_TextBox
			// 
			FilePath_TextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			FilePath_TextBox.Location = new System.Drawing.Point(131, 29);
			FilePath_TextBox.Name = "FilePath_TextBox";
			FilePath_TextBox.Size = new System.Drawing.Size(666, 20);
			FilePath_TextBox.TabIndex = 3;
			Main_ToolTip.SetToolTip(FilePath_TextBox, "Specify a path to an the XML file or leave blank to use any imported XML index file");
			// 
			// XPath_Label
			// 
			XPath_Label.AutoSize = true;
			XPath_Label.Location = new System.Drawing.Point(6, 6);
			XPath_Label.Margin = new Padding(6);
			XPath_Label.Name = "XPath_Label";
			XPath_Label.Size = new System.Drawing.Size(87, 13);
			XPath_Label.TabIndex = 1;
			XPath_Label.Text = "Line Items XPath";
			// 
			// FilePath_Label
			// 
			FilePath_Label.AutoSize = true;
			FilePath_Label.Location = new System.Drawing.Point(6, 32);
			FilePath_Label.Margin = new Padding(6);
			FilePath_Label.Name = "FilePath_Label";
			FilePath_Label.Size = new System.Drawing.Size(116, 13);
			FilePath_Label.TabIndex = 0;
			FilePath_Label.Text = "Override XML File Path";
			// 
			// XPath_TextBox
			// 
			XPath_TextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			XPath_TextBox.Location = new System.Drawing.Point(131, 3);
			XPath_TextBox.Name = "XPath_TextBox";
			XPath_TextBox.Size = new System.Drawing.Size(666, 20);
			XPath_TextBox.TabIndex = 2;
			Main_ToolTip.SetToolTip(XPath_TextBox, "The XPath query used to return the line item nodes");
			// 
			// Button_FlowLayoutPanel
			// 
			Button_FlowLayoutPanel.AutoSize = true;
			Button_FlowLayoutPanel.Controls.Add(Cancel_Button);
			Button_FlowLayoutPanel.Controls.Add(OK_Button);
			Button_FlowLayoutPanel.Dock = DockStyle.Fill;
			Button_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
			Button_FlowLayoutPanel.Location = new System.Drawing.Point(131, 115);
			Button_FlowLayoutPanel.Name = "Button_FlowLayoutPanel";
			Button_FlowLayoutPanel.Size = new System.Drawing.Size(666, 36);
			Button_FlowLayoutPanel.TabIndex = 4;
			// 
			// OK_Button
			// 
			OK_Button.AutoSize = true;
			OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			OK_Button.Location = new System.Drawing.Point(467, 3);
			OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
			OK_Button.Name = "OK_Button";
			OK_Button.Size = new System.Drawing.Size(95, 30);
			OK_Button.TabIndex = 24;
			OK_Button.Text = "&OK";
			OK_Button.UseVisualStyleBackColor = true;
			OK_Button.Click += OK_Button_Click;
			// 
			// Cancel_Button
			// 
			Cancel_Button.AutoSize = true;
			Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Cancel_Button.DialogResult = DialogResult.Cancel;
			Cancel_Button.Location = new System.Drawing.Point(568, 3);
			Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
			Cancel_Button.Name = "Cancel_Button";
			Cancel_Button.Size = new System.Drawing.Size(95, 30);
			Cancel_Button.TabIndex = 25;
			Cancel_Button.Text = "&Cancel";
			Cancel_Button.UseVisualStyleBackColor = true;
			Cancel_Button.Click += Cancel_Button_Click;
			// 
			// GridXmlInput_Form
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(800, 154);
			Controls.Add(Main_TableLayoutPanel);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Name = "GridXmlInput_Form";
			Text = "Line Items XML Input - Configuration";
			Main_TableLayoutPanel.ResumeLayout(false);
			Main_TableLayoutPanel.PerformLayout();
			Button_FlowLayoutPanel.ResumeLayout(false);
			Button_FlowLayoutPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
