/*
 * Shows a modal prompt for a rotation angle in degrees, from -360 to 360 with one decimal place,
 * and returns it, or null when the user does not confirm. The constructor builds the controls
 * through InitializeComponent. ShowRotatePrompt then loads the starting value, selects the text
 * and shows the dialog through the base class's ShowOIDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
	[SupportedOSPlatform("windows")]
	internal class Rotate_Dialog : FenveTia
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Shows the rotate prompt.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="initial_value">The initial value.</param>
		public decimal? ShowRotatePrompt(IWin32Window owner, decimal initial_value = 0m)
		{
			// NumericUpDown throws ArgumentOutOfRangeException if initial_value lies outside
			// -360..360.
			Degrees_UpDown.Value = initial_value;
			Degrees_UpDown.Select();
			// Selecting all of the text, for example the three characters of "0.0", lets typing
			// replace the value outright.
			Degrees_UpDown.Select(0, Degrees_UpDown.Text.Length);

			// Only an OK result, which the Rotate button sets, returns the value; any other result
			// gives null.
			if (ShowOIDialog(owner, null, null) == DialogResult.OK)
				return Degrees_UpDown.Value;

			return null;
		}

		public Rotate_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
		{
			// This must run before ShowRotatePrompt, which reads Degrees_UpDown.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components owns Main_ToolTip, so disposing it frees the tooltip.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager manager = new ComponentResourceManager(typeof(Rotate_Dialog));
			Rotate_Button = new Button();
			Cancel_Button = new Button();
			Rotate_Label = new Label();
			Button_FlowLayoutPanel = new FlowLayoutPanel();
			Main_FlowLayoutPanel = new FlowLayoutPanel();
			Degrees_UpDown = new NumericUpDown();
			Main_TableLayoutPanel = new TableLayoutPanel();
			Main_ToolTip = new ToolTip(components);
			Button_FlowLayoutPanel.SuspendLayout();
			Main_FlowLayoutPanel.SuspendLayout();
			((ISupportInitialize)Degrees_UpDown).BeginInit();
			Main_TableLayoutPanel.SuspendLayout();
			SuspendLayout();
			//
			// Rotate_Button
			//
			Rotate_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Rotate_Button.AutoSize = true;
			Rotate_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Rotate_Button.DialogResult = DialogResult.OK;
			Rotate_Button.Location = new Point(25, 3);
			Rotate_Button.MinimumSize = new Size(95, 30);
			Rotate_Button.Name = "Rotate_Button";
			Rotate_Button.Size = new Size(95, 30);
			Rotate_Button.TabIndex = 2;
			Rotate_Button.Text = "&Rotate";
			Rotate_Button.UseVisualStyleBackColor = true;
			//
			// Cancel_Button
			//
			Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			Cancel_Button.AutoSize = true;
			Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Cancel_Button.DialogResult = DialogResult.Cancel;
			Cancel_Button.Location = new Point(126, 3);
			Cancel_Button.MinimumSize = new Size(95, 30);
			Cancel_Button.Name = "Cancel_Button";
			Cancel_Button.Size = new Size(95, 30);
			Cancel_Button.TabIndex = 3;
			Cancel_Button.Text = "&Cancel";
			Cancel_Button.UseVisualStyleBackColor = true;
			//
			// Rotate_Label
			//
			Rotate_Label.Anchor = AnchorStyles.Left;
			Rotate_Label.AutoSize = true;
			Rotate_Label.Font = new Font("Microsoft Sans Serif", 9F);
			Rotate_Label.Location = new Point(3, 5);
			Rotate_Label.Name = "Rotate_Label";
			Rotate_Label.Size = new Size(90, 15);
			Rotate_Label.TabIndex = 0;
			Rotate_Label.Text = "Rotation angle:";
			//
			// Button_FlowLayoutPanel
			//
			Button_FlowLayoutPanel.AutoSize = true;
			Button_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Button_FlowLayoutPanel.Controls.Add(Cancel_Button);
			Button_FlowLayoutPanel.Controls.Add(Rotate_Button);
			Button_FlowLayoutPanel.Dock = DockStyle.Bottom;
			Button_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
			Button_FlowLayoutPanel.Location = new Point(2, 44);
			Button_FlowLayoutPanel.Margin = new Padding(2);
			Button_FlowLayoutPanel.Name = "Button_FlowLayoutPanel";
			Button_FlowLayoutPanel.Size = new Size(224, 36);
			Button_FlowLayoutPanel.TabIndex = 4;
			Button_FlowLayoutPanel.WrapContents = false;
			//
			// Main_FlowLayoutPanel
			//
			Main_FlowLayoutPanel.AutoSize = true;
			Main_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Main_FlowLayoutPanel.Controls.Add(Rotate_Label);
			Main_FlowLayoutPanel.Controls.Add(Degrees_UpDown);
			Main_FlowLayoutPanel.Dock = DockStyle.Fill;
			Main_FlowLayoutPanel.Location = new Point(2, 2);
			Main_FlowLayoutPanel.Margin = new Padding(2);
			Main_FlowLayoutPanel.Name = "Main_FlowLayoutPanel";
			Main_FlowLayoutPanel.Size = new Size(224, 38);
			Main_FlowLayoutPanel.TabIndex = 5;
			Main_FlowLayoutPanel.WrapContents = false;
			//
			// Degrees_UpDown
			//
			Degrees_UpDown.DecimalPlaces = 1;
			Degrees_UpDown.Location = new Point(99, 3);
			Degrees_UpDown.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
			Degrees_UpDown.Minimum = new decimal(new int[] { 360, 0, 0, int.MinValue });
			Degrees_UpDown.Name = "Degrees_UpDown";
			Degrees_UpDown.Size = new Size(75, 20);
			Degrees_UpDown.TabIndex = 1;
			Main_ToolTip.SetToolTip(Degrees_UpDown, "Rotation in degrees (use positive values for clockwise rotation)");
			//
			// Main_TableLayoutPanel
			//
			Main_TableLayoutPanel.AutoSize = true;
			Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Main_TableLayoutPanel.ColumnCount = 1;
			Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			Main_TableLayoutPanel.Controls.Add(Button_FlowLayoutPanel, 0, 1);
			Main_TableLayoutPanel.Controls.Add(Main_FlowLayoutPanel, 0, 0);
			Main_TableLayoutPanel.Dock = DockStyle.Fill;
			Main_TableLayoutPanel.Location = new Point(0, 0);
			Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			Main_TableLayoutPanel.RowCount = 2;
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.Size = new Size(228, 82);
			Main_TableLayoutPanel.TabIndex = 6;
			//
			// Rotate_Dialog
			//
			AcceptButton = Rotate_Button;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CancelButton = Cancel_Button;
			ClientSize = new Size(228, 82);
			Controls.Add(Main_TableLayoutPanel);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = ((Icon)(manager.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(217, 109);
			Name = "Rotate_Dialog";
			Text = "Rotate";
			Button_FlowLayoutPanel.ResumeLayout(false);
			Button_FlowLayoutPanel.PerformLayout();
			Main_FlowLayoutPanel.ResumeLayout(false);
			Main_FlowLayoutPanel.PerformLayout();
			((ISupportInitialize)(Degrees_UpDown)).EndInit();
			Main_TableLayoutPanel.ResumeLayout(false);
			Main_TableLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

		private Button Rotate_Button;
		private Button Cancel_Button;
		private Label Rotate_Label;
		private FlowLayoutPanel Button_FlowLayoutPanel;
		private FlowLayoutPanel Main_FlowLayoutPanel;
		private TableLayoutPanel Main_TableLayoutPanel;
		private NumericUpDown Degrees_UpDown;
		private ToolTip Main_ToolTip;
	}
}
