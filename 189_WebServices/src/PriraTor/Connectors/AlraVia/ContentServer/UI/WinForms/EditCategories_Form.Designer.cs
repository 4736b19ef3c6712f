namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    using System.Windows.Forms;
#pragma warning disable CS1591
    partial class EditCategories_Form
    {
        private System.ComponentModel.IContainer components = null;

        private TabControl Category_TabControl;
        private TableLayoutPanel Button_TableLayoutPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCategories_Form));
            Category_TabControl = new TabControl();
            Button_TableLayoutPanel = new TableLayoutPanel();
            OK_Button = new Button();
            Add_Button = new Button();
            Remove_Button = new Button();
            tableLayoutPanel2 = new TableLayoutPanel();
            Button_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // Category_TabControl
            // 
            Category_TabControl.Dock = DockStyle.Fill;
            Category_TabControl.Location = new System.Drawing.Point(3, 3);
            Category_TabControl.Name = "Category_TabControl";
            Category_TabControl.SelectedIndex = 0;
            Category_TabControl.Size = new System.Drawing.Size(643, 502);
            Category_TabControl.TabIndex = 41;
            Category_TabControl.ControlAdded += Category_TabControl_ControlAdded;
            Category_TabControl.ControlRemoved += Category_TabControl_ControlRemoved;
            // 
            // Button_TableLayoutPanel
            // 
            Button_TableLayoutPanel.Anchor = AnchorStyles.None;
            Button_TableLayoutPanel.AutoSize = true;
            Button_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Button_TableLayoutPanel.BackColor = System.Drawing.Color.White;
            Button_TableLayoutPanel.ColumnCount = 3;
            Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Button_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Button_TableLayoutPanel.Controls.Add(Add_Button, 1, 0);
            Button_TableLayoutPanel.Controls.Add(Remove_Button, 2, 0);
            Button_TableLayoutPanel.Location = new System.Drawing.Point(195, 511);
            Button_TableLayoutPanel.Name = "Button_TableLayoutPanel";
            Button_TableLayoutPanel.RowCount = 1;
            Button_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Button_TableLayoutPanel.Size = new System.Drawing.Size(258, 29);
            Button_TableLayoutPanel.TabIndex = 42;
            // 
            // OK_Button
            // 
            OK_Button.BackColor = System.Drawing.SystemColors.Control;
            OK_Button.Location = new System.Drawing.Point(3, 3);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(80, 23);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Add_Button
            // 
            Add_Button.BackColor = System.Drawing.SystemColors.Control;
            Add_Button.Location = new System.Drawing.Point(89, 3);
            Add_Button.Name = "Add_Button";
            Add_Button.Size = new System.Drawing.Size(80, 23);
            Add_Button.TabIndex = 1;
            Add_Button.Text = "Add";
            Add_Button.UseVisualStyleBackColor = true;
            Add_Button.Click += Add_Button_Click;
            // 
            // Remove_Button
            // 
            Remove_Button.BackColor = System.Drawing.SystemColors.Control;
            Remove_Button.Location = new System.Drawing.Point(175, 3);
            Remove_Button.Name = "Remove_Button";
            Remove_Button.Size = new System.Drawing.Size(80, 23);
            Remove_Button.TabIndex = 2;
            Remove_Button.Text = "Remove";
            Remove_Button.UseVisualStyleBackColor = true;
            Remove_Button.Click += Remove_Button_Click;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(Category_TabControl, 0, 0);
            tableLayoutPanel2.Controls.Add(Button_TableLayoutPanel, 0, 1);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(6, 6);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.Size = new System.Drawing.Size(649, 543);
            tableLayoutPanel2.TabIndex = 43;
            // 
            // EditCategories_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(661, 555);
            Controls.Add(tableLayoutPanel2);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "EditCategories_Form";
            Padding = new Padding(6);
            Text = "EditCategories_Form";
            Button_TableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
        }

        private Button OK_Button;
        private Button Add_Button;
        private Button Remove_Button;
        private TableLayoutPanel tableLayoutPanel2;
    }
#pragma warning restore CS1591
}
