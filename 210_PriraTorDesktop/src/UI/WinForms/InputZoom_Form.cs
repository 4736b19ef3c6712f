/*
 * Modal prompt that asks for a zoom factor as a percentage and returns it as a fraction, or null
 * when the dialog is not accepted.
 */
using System;
using System.Windows.Forms;

using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms
{
    internal class InputZoom_Form : FenveTia
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button Cancel_Button;
        private Button OK_Button;
        private FlowLayoutPanel Zoom_FlowLayoutPanel;
        private Label Zoom_Label;
        private ToolTip Main_ToolTip;
        private TableLayoutPanel Main_TableLayoutPanel;
        private NumericUpDown ZoomPercentage_UpDown;

        public InputZoom_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fraction is shown as a percent and converted back on OK, so 1.5 displays as 150.00
        /// and returns 1.5. The input must lie between 0.01 and 50 to fit the control's 1 to 5000
        /// range, or the Value setter throws.
        /// </summary>
        public double? ShowZoomPrompt(IWin32Window owner, double percentage)
        {
            ZoomPercentage_UpDown.Value = Convert.ToDecimal(percentage * 100);
            ZoomPercentage_UpDown.Select();
            // Selects the whole text so that typing replaces the old value instead of adding to
            // it.
            ZoomPercentage_UpDown.Select(0, ZoomPercentage_UpDown.Text.Length);
            if (ShowOIDialog(owner) == DialogResult.OK)
            {
                return Convert.ToDouble(ZoomPercentage_UpDown.Value) / 100;
            }
            return null;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputZoom_Form));
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Cancel_Button = new Button();
            OK_Button = new Button();
            Zoom_FlowLayoutPanel = new FlowLayoutPanel();
            Zoom_Label = new Label();
            ZoomPercentage_UpDown = new NumericUpDown();
            Main_ToolTip = new ToolTip(components);
            Main_TableLayoutPanel = new TableLayoutPanel();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Zoom_FlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ZoomPercentage_UpDown).BeginInit();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 36);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(234, 35);
            Buttons_FlowLayoutPanel.TabIndex = 2;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(136, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Close this window without saving");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.DialogResult = DialogResult.OK;
            OK_Button.Location = new System.Drawing.Point(35, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "&OK";
            Main_ToolTip.SetToolTip(OK_Button, "Save changes and close this form");
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // Zoom_FlowLayoutPanel
            // 
            Zoom_FlowLayoutPanel.AutoSize = true;
            Zoom_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Zoom_FlowLayoutPanel.Controls.Add(Zoom_Label);
            Zoom_FlowLayoutPanel.Controls.Add(ZoomPercentage_UpDown);
            Zoom_FlowLayoutPanel.Dock = DockStyle.Fill;
            Zoom_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Zoom_FlowLayoutPanel.Name = "Zoom_FlowLayoutPanel";
            Zoom_FlowLayoutPanel.Size = new System.Drawing.Size(234, 27);
            Zoom_FlowLayoutPanel.TabIndex = 3;
            Zoom_FlowLayoutPanel.WrapContents = false;
            // 
            // Zoom_Label
            // 
            Zoom_Label.Anchor = AnchorStyles.Left;
            Zoom_Label.AutoSize = true;
            Zoom_Label.Location = new System.Drawing.Point(3, 6);
            Zoom_Label.Name = "Zoom_Label";
            Zoom_Label.Size = new System.Drawing.Size(101, 15);
            Zoom_Label.TabIndex = 4;
            Zoom_Label.Text = "Zoom Factor (%):";
            Main_ToolTip.SetToolTip(Zoom_Label, "Set the zoom factor value (between 1 and 5000)");
            // 
            // ZoomPercentage_UpDown
            // 
            ZoomPercentage_UpDown.DecimalPlaces = 2;
            ZoomPercentage_UpDown.Location = new System.Drawing.Point(110, 3);
            ZoomPercentage_UpDown.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            ZoomPercentage_UpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            ZoomPercentage_UpDown.Name = "ZoomPercentage_UpDown";
            ZoomPercentage_UpDown.Size = new System.Drawing.Size(92, 21);
            ZoomPercentage_UpDown.TabIndex = 5;
            ZoomPercentage_UpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Zoom_FlowLayoutPanel, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Size = new System.Drawing.Size(240, 74);
            Main_TableLayoutPanel.TabIndex = 4;
            // 
            // InputZoom_Form
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = Cancel_Button;
            ClientSize = new System.Drawing.Size(240, 74);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(246, 102);
            Name = "InputZoom_Form";
            Text = "Other Zoom";
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Zoom_FlowLayoutPanel.ResumeLayout(false);
            Zoom_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ZoomPercentage_UpDown).EndInit();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
