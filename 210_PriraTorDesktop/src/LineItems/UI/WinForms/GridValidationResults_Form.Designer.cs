using System.Windows.Forms;

using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
	partial class GridValidationResults_Form : FenveTia
	{
		System.ComponentModel.IContainer components;
		TableLayoutPanel Main_TableLayout;
		Button Ignore_Button;
		Button Fix_Button;
		Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView Results_DataGridView;
		ToolTip Main_ToolTip;
		Label Warning_Label;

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
			components = new global::System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(GridValidationResults_Form));
			Main_TableLayout = new TableLayoutPanel();
			Ignore_Button = new Button();
			Fix_Button = new Button();
			Results_DataGridView = new Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView();
			Main_ToolTip = new ToolTip(components);
			Warning_Label = new Label();
			Main_TableLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(Results_DataGridView)).BeginInit();
			SuspendLayout();
			// 
			// Main_TableLayout
			// 
			Main_TableLayout.ColumnCount = 2;
			Main_TableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			Main_TableLayout.ColumnStyles.Add(new ColumnStyle());
			Main_TableLayout.Controls.Add(Ignore_Button, 0, 2);
			Main_TableLayout.Controls.Add(Fix_Button, 1, 2);
			Main_TableLayout.Controls.Add(Results_DataGridView, 0, 1);
			Main_TableLayout.Controls.Add(Warning_Label, 0, 0);
			Main_TableLayout.Dock = DockStyle.Fill;
			Main_TableLayout.Location = new System.Drawing.Point(0, 0);
			Main_TableLayout.Name = "Main_TableLayout";
			Main_TableLayout.RowCount = 3;
			Main_TableLayout.RowStyles.Add(new RowStyle());
			Main_TableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			Main_TableLayout.RowStyles.Add(new RowStyle());
			Main_TableLayout.Size = new System.Drawing.Size(734, 614);
			Main_TableLayout.TabIndex = 0;
			// 
			// Ignore_Button
			// 
			Ignore_Button.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			Ignore_Button.AutoSize = true;
			Ignore_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Ignore_Button.Location = new System.Drawing.Point(535, 581);
			Ignore_Button.MinimumSize = new System.Drawing.Size(95, 30);
			Ignore_Button.Name = "Ignore_Button";
			Ignore_Button.Size = new System.Drawing.Size(95, 30);
			Ignore_Button.TabIndex = 1;
			Ignore_Button.Text = "&Ignore";
			Main_ToolTip.SetToolTip(Ignore_Button, "Ignore all errors and continue processing");
			Ignore_Button.UseVisualStyleBackColor = true;
			Ignore_Button.Click += Ignore_Button_Click;
			// 
			// Fix_Button
			// 
			Fix_Button.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			Fix_Button.AutoSize = true;
			Fix_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Fix_Button.Location = new System.Drawing.Point(636, 581);
			Fix_Button.MinimumSize = new System.Drawing.Size(95, 30);
			Fix_Button.Name = "Fix_Button";
			Fix_Button.Size = new System.Drawing.Size(95, 30);
			Fix_Button.TabIndex = 0;
			Fix_Button.Text = "&Fix";
			Main_ToolTip.SetToolTip(Fix_Button, "Return to the grid to resolve the errors");
			Fix_Button.UseVisualStyleBackColor = true;
			Fix_Button.Click += Fix_Button_Click;
			// 
			// Results_DataGridView
			// 
			Results_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			Main_TableLayout.SetColumnSpan(Results_DataGridView, 2);
			Results_DataGridView.Dock = DockStyle.Fill;
			Results_DataGridView.Location = new System.Drawing.Point(3, 22);
			Results_DataGridView.Name = "Results_DataGridView";
			Results_DataGridView.Size = new System.Drawing.Size(728, 553);
			Results_DataGridView.TabIndex = 2;
			Results_DataGridView.CellDoubleClick += Results_DataGridView_CellDoubleClick;
			Results_DataGridView.KeyDown += Results_DataGridView_KeyDown;
			Results_DataGridView.PreviewKeyDown += Results_DataGridView_PreviewKeyDown;
			// 
			// Warning_Label
			// 
			Warning_Label.AutoSize = true;
			Main_TableLayout.SetColumnSpan(Warning_Label, 2);
			Warning_Label.Location = new System.Drawing.Point(3, 3);
			Warning_Label.Margin = new Padding(3);
			Warning_Label.Name = "Warning_Label";
			Warning_Label.Size = new System.Drawing.Size(40, 13);
			Warning_Label.TabIndex = 3;
			Warning_Label.Text = "Prompt";
			// 
			// GridValidationResults_Form
			// 
			AcceptButton = Fix_Button;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(734, 614);
			Controls.Add(Main_TableLayout);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Name = "GridValidationResults_Form";
			Text = "Validation Error - Unable to Submit Document";
			Main_TableLayout.ResumeLayout(false);
			Main_TableLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(Results_DataGridView)).EndInit();
			ResumeLayout(false);
		}
	}
}
