using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    partial class RouteName_Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label DialogText_Label;
        private TextBox RouteName_TextBox;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button Cancel_Button;
        private Button OK_Button;
        private Button CreateFromJob_Button;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            var resources = new ComponentResourceManager(typeof(RouteName_Form));
            DialogText_Label = new Label();
            RouteName_TextBox = new TextBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Cancel_Button = new Button();
            OK_Button = new Button();
            CreateFromJob_Button = new Button();
            tableLayoutPanel1.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // DialogText_Label
            // 
            DialogText_Label.AutoSize = true;
            DialogText_Label.Location = new System.Drawing.Point(4, 4);
            DialogText_Label.Margin = new Padding(4, 4, 4, 4);
            DialogText_Label.Name = "DialogText_Label";
            DialogText_Label.Size = new System.Drawing.Size(257, 22);
            DialogText_Label.TabIndex = 0;
            DialogText_Label.Text = "Enter a name for the new route";
            // 
            // RouteName_TextBox
            // 
            RouteName_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            RouteName_TextBox.Location = new System.Drawing.Point(4, 42);
            RouteName_TextBox.Margin = new Padding(4);
            RouteName_TextBox.MinimumSize = new System.Drawing.Size(328, 21);
            RouteName_TextBox.Name = "RouteName_TextBox";
            RouteName_TextBox.Size = new System.Drawing.Size(552, 28);
            RouteName_TextBox.TabIndex = 1;
            RouteName_TextBox.KeyPress += RouteName_TextBox_KeyPress;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            tableLayoutPanel1.Controls.Add(RouteName_TextBox, 0, 1);
            tableLayoutPanel1.Controls.Add(DialogText_Label, 0, 0);
            tableLayoutPanel1.Controls.Add(CreateFromJob_Button, 1, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(4, 4, 4, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(735, 153);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(4, 96);
            Buttons_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(727, 53);
            Buttons_FlowLayoutPanel.TabIndex = 5;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.None;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(581, 4);
            Cancel_Button.Margin = new Padding(4, 4, 4, 4);
            Cancel_Button.MinimumSize = new System.Drawing.Size(142, 45);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(142, 45);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = AnchorStyles.None;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.DialogResult = DialogResult.OK;
            OK_Button.Location = new System.Drawing.Point(431, 4);
            OK_Button.Margin = new Padding(4, 4, 4, 4);
            OK_Button.MinimumSize = new System.Drawing.Size(142, 45);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(142, 45);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // CreateFromJob_Button
            // 
            CreateFromJob_Button.Anchor = AnchorStyles.Right;
            CreateFromJob_Button.AutoSize = true;
            CreateFromJob_Button.Location = new System.Drawing.Point(564, 34);
            CreateFromJob_Button.Margin = new Padding(4, 4, 4, 4);
            CreateFromJob_Button.MinimumSize = new System.Drawing.Size(142, 45);
            CreateFromJob_Button.Name = "CreateFromJob_Button";
            CreateFromJob_Button.Padding = new Padding(12, 0, 12, 0);
            CreateFromJob_Button.Size = new System.Drawing.Size(167, 45);
            CreateFromJob_Button.TabIndex = 4;
            CreateFromJob_Button.Text = "Create from &job";
            CreateFromJob_Button.UseVisualStyleBackColor = true;
            CreateFromJob_Button.Click += CreateFromJob_Button_Click;
            // 
            // RouteName_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            ClientSize = new System.Drawing.Size(735, 153);
            Controls.Add(tableLayoutPanel1);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(634, 167);
            Name = "RouteName_Form";
            Text = "Save Route As";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
