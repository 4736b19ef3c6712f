namespace CalneTix.Forms
{
  partial class LinksManagement_Form
  {
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinksManagement_Form));
      this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.Toolbar_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.EntityTypes_ComboBox = new System.Windows.Forms.ComboBox();
      this.AddLink_Button = new System.Windows.Forms.Button();
      this.DeleteLink_Button = new System.Windows.Forms.Button();
      this.Links_DataGridView = new System.Windows.Forms.DataGridView();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.Cancel_Button = new System.Windows.Forms.Button();
      this.OK_Button = new System.Windows.Forms.Button();
      this.Main_TableLayoutPanel.SuspendLayout();
      this.Toolbar_FlowLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.Links_DataGridView)).BeginInit();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // Main_TableLayoutPanel
      // 
      this.Main_TableLayoutPanel.AutoSize = true;
      this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Main_TableLayoutPanel.ColumnCount = 1;
      this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.Main_TableLayoutPanel.Controls.Add(this.Toolbar_FlowLayoutPanel, 0, 0);
      this.Main_TableLayoutPanel.Controls.Add(this.Links_DataGridView, 0, 1);
      this.Main_TableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 2);
      this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
      this.Main_TableLayoutPanel.RowCount = 3;
      this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.Main_TableLayoutPanel.Size = new System.Drawing.Size(672, 293);
      this.Main_TableLayoutPanel.TabIndex = 0;
      // 
      // Toolbar_FlowLayoutPanel
      // 
      this.Toolbar_FlowLayoutPanel.AutoSize = true;
      this.Toolbar_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Toolbar_FlowLayoutPanel.Controls.Add(this.EntityTypes_ComboBox);
      this.Toolbar_FlowLayoutPanel.Controls.Add(this.AddLink_Button);
      this.Toolbar_FlowLayoutPanel.Controls.Add(this.DeleteLink_Button);
      this.Toolbar_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Toolbar_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
      this.Toolbar_FlowLayoutPanel.Name = "Toolbar_FlowLayoutPanel";
      this.Toolbar_FlowLayoutPanel.Size = new System.Drawing.Size(666, 36);
      this.Toolbar_FlowLayoutPanel.TabIndex = 0;
      this.Toolbar_FlowLayoutPanel.WrapContents = false;
      // 
      // EntityTypes_ComboBox
      // 
      this.EntityTypes_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.EntityTypes_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.EntityTypes_ComboBox.FormattingEnabled = true;
      this.EntityTypes_ComboBox.Location = new System.Drawing.Point(3, 7);
      this.EntityTypes_ComboBox.MinimumSize = new System.Drawing.Size(150, 0);
      this.EntityTypes_ComboBox.Name = "EntityTypes_ComboBox";
      this.EntityTypes_ComboBox.Size = new System.Drawing.Size(150, 23);
      this.EntityTypes_ComboBox.TabIndex = 2;
      // 
      // AddLink_Button
      // 
      this.AddLink_Button.AutoSize = true;
      this.AddLink_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.AddLink_Button.Location = new System.Drawing.Point(159, 3);
      this.AddLink_Button.MinimumSize = new System.Drawing.Size(90, 30);
      this.AddLink_Button.Name = "AddLink_Button";
      this.AddLink_Button.Size = new System.Drawing.Size(90, 30);
      this.AddLink_Button.TabIndex = 0;
      this.AddLink_Button.Text = "&Add Link";
      this.AddLink_Button.UseVisualStyleBackColor = true;
      this.AddLink_Button.Click += new System.EventHandler(this.AddLink_Button_Click);
      // 
      // DeleteLink_Button
      // 
      this.DeleteLink_Button.AutoSize = true;
      this.DeleteLink_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.DeleteLink_Button.Location = new System.Drawing.Point(255, 3);
      this.DeleteLink_Button.MinimumSize = new System.Drawing.Size(90, 30);
      this.DeleteLink_Button.Name = "DeleteLink_Button";
      this.DeleteLink_Button.Size = new System.Drawing.Size(90, 30);
      this.DeleteLink_Button.TabIndex = 1;
      this.DeleteLink_Button.Text = "&Delete Link";
      this.DeleteLink_Button.UseVisualStyleBackColor = true;
      this.DeleteLink_Button.Click += new System.EventHandler(this.DeleteLink_Button_Click);
      // 
      // Links_DataGridView
      // 
      this.Links_DataGridView.AllowUserToAddRows = false;
      this.Links_DataGridView.AllowUserToDeleteRows = false;
      this.Links_DataGridView.AllowUserToResizeRows = false;
      this.Links_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.Links_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Links_DataGridView.Location = new System.Drawing.Point(3, 45);
      this.Links_DataGridView.Name = "Links_DataGridView";
      this.Links_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.Links_DataGridView.Size = new System.Drawing.Size(666, 203);
      this.Links_DataGridView.TabIndex = 1;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.AutoSize = true;
      this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.flowLayoutPanel1.Controls.Add(this.Cancel_Button);
      this.flowLayoutPanel1.Controls.Add(this.OK_Button);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 254);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(666, 36);
      this.flowLayoutPanel1.TabIndex = 2;
      this.flowLayoutPanel1.WrapContents = false;
      // 
      // Cancel_Button
      // 
      this.Cancel_Button.AutoSize = true;
      this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Cancel_Button.Location = new System.Drawing.Point(573, 3);
      this.Cancel_Button.MinimumSize = new System.Drawing.Size(90, 30);
      this.Cancel_Button.Name = "Cancel_Button";
      this.Cancel_Button.Size = new System.Drawing.Size(90, 30);
      this.Cancel_Button.TabIndex = 4;
      this.Cancel_Button.Text = "&Cancel";
      this.Cancel_Button.UseVisualStyleBackColor = true;
      // 
      // OK_Button
      // 
      this.OK_Button.AutoSize = true;
      this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.OK_Button.Location = new System.Drawing.Point(477, 3);
      this.OK_Button.MinimumSize = new System.Drawing.Size(90, 30);
      this.OK_Button.Name = "OK_Button";
      this.OK_Button.Size = new System.Drawing.Size(90, 30);
      this.OK_Button.TabIndex = 5;
      this.OK_Button.Text = "&OK";
      this.OK_Button.UseVisualStyleBackColor = true;
      // 
      // LinksManagement_Form
      // 
      this.AcceptButton = this.OK_Button;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.Cancel_Button;
      this.ClientSize = new System.Drawing.Size(672, 293);
      this.Controls.Add(this.Main_TableLayoutPanel);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "LinksManagement_Form";
      this.Text = "Links Management";
      this.Main_TableLayoutPanel.ResumeLayout(false);
      this.Main_TableLayoutPanel.PerformLayout();
      this.Toolbar_FlowLayoutPanel.ResumeLayout(false);
      this.Toolbar_FlowLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.Links_DataGridView)).EndInit();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel Toolbar_FlowLayoutPanel;
    private System.Windows.Forms.Button AddLink_Button;
    private System.Windows.Forms.Button DeleteLink_Button;
    private System.Windows.Forms.DataGridView Links_DataGridView;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.ComboBox EntityTypes_ComboBox;
  }
}
