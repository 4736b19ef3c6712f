namespace PriraTor.Connectors.Ftp.Forms
{
  partial class FolderBrowse_Form
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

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

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderBrowse_Form));
      this.FTP_ListView = new System.Windows.Forms.ListView();
      this.Name_ColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.Size_ColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
      this.ListView_ImageList = ((System.Windows.Forms.ImageList)(new System.Windows.Forms.ImageList()));
      this.OK_Button = new System.Windows.Forms.Button();
      this.Cancel_Button = new System.Windows.Forms.Button();
      this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.Header_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.NavigateUp_Button = new System.Windows.Forms.Button();
      this.Folder_Label = new System.Windows.Forms.Label();
      this.Folder_TextBox = new System.Windows.Forms.TextBox();
      this.Main_TableLayoutPanel.SuspendLayout();
      this.Buttons_TableLayoutPanel.SuspendLayout();
      this.Header_TableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // FTP_ListView
      // 
      this.FTP_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Name_ColumnHeader,
            this.Size_ColumnHeader});
      this.FTP_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.FTP_ListView.HideSelection = false;
      this.FTP_ListView.LargeImageList = this.ListView_ImageList;
      this.FTP_ListView.Location = new System.Drawing.Point(6, 42);
      this.FTP_ListView.MultiSelect = false;
      this.FTP_ListView.Name = "FTP_ListView";
      this.FTP_ListView.Size = new System.Drawing.Size(372, 272);
      this.FTP_ListView.SmallImageList = this.ListView_ImageList;
      this.FTP_ListView.TabIndex = 0;
      this.FTP_ListView.UseCompatibleStateImageBehavior = false;
      this.FTP_ListView.View = System.Windows.Forms.View.Details;
      this.FTP_ListView.SelectedIndexChanged += new System.EventHandler(this.FTP_ListView_SelectedIndexChanged);
      this.FTP_ListView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FTP_ListView_KeyPress);
      this.FTP_ListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.FTP_ListView_MouseDoubleClick);
      this.FTP_ListView.Resize += new System.EventHandler(this.FTP_ListView_Resize);
      // 
      // Name_ColumnHeader
      // 
      this.Name_ColumnHeader.Text = "Name";
      this.Name_ColumnHeader.Width = 250;
      // 
      // Size_ColumnHeader
      // 
      this.Size_ColumnHeader.Text = "Size";
      // 
      // ListView_ImageList
      // 
      this.ListView_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ListView_ImageList.ImageStream")));
      this.ListView_ImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.ListView_ImageList.Images.SetKeyName(0, "File");
      this.ListView_ImageList.Images.SetKeyName(1, "Folder");
      // 
      // OK_Button
      // 
      this.OK_Button.AutoSize = true;
      this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.OK_Button.Location = new System.Drawing.Point(3, 3);
      this.OK_Button.MinimumSize = new System.Drawing.Size(80, 30);
      this.OK_Button.Name = "OK_Button";
      this.OK_Button.Size = new System.Drawing.Size(80, 30);
      this.OK_Button.TabIndex = 1;
      this.OK_Button.Text = "&Select File";
      this.OK_Button.UseVisualStyleBackColor = true;
      this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
      // 
      // Cancel_Button
      // 
      this.Cancel_Button.AutoSize = true;
      this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Cancel_Button.Location = new System.Drawing.Point(89, 3);
      this.Cancel_Button.MinimumSize = new System.Drawing.Size(80, 30);
      this.Cancel_Button.Name = "Cancel_Button";
      this.Cancel_Button.Size = new System.Drawing.Size(80, 30);
      this.Cancel_Button.TabIndex = 2;
      this.Cancel_Button.Text = "&Cancel";
      this.Cancel_Button.UseVisualStyleBackColor = true;
      this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
      // 
      // Main_TableLayoutPanel
      // 
      this.Main_TableLayoutPanel.ColumnCount = 1;
      this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.Main_TableLayoutPanel.Controls.Add(this.FTP_ListView, 0, 1);
      this.Main_TableLayoutPanel.Controls.Add(this.Buttons_TableLayoutPanel, 0, 2);
      this.Main_TableLayoutPanel.Controls.Add(this.Header_TableLayoutPanel, 0, 0);
      this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
      this.Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
      this.Main_TableLayoutPanel.RowCount = 3;
      this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.Main_TableLayoutPanel.Size = new System.Drawing.Size(384, 362);
      this.Main_TableLayoutPanel.TabIndex = 3;
      // 
      // Buttons_TableLayoutPanel
      // 
      this.Buttons_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.Buttons_TableLayoutPanel.AutoSize = true;
      this.Buttons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Buttons_TableLayoutPanel.ColumnCount = 2;
      this.Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.Buttons_TableLayoutPanel.Controls.Add(this.OK_Button, 0, 0);
      this.Buttons_TableLayoutPanel.Controls.Add(this.Cancel_Button, 1, 0);
      this.Buttons_TableLayoutPanel.Location = new System.Drawing.Point(206, 320);
      this.Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
      this.Buttons_TableLayoutPanel.RowCount = 1;
      this.Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.Buttons_TableLayoutPanel.Size = new System.Drawing.Size(172, 36);
      this.Buttons_TableLayoutPanel.TabIndex = 1;
      // 
      // Header_TableLayoutPanel
      // 
      this.Header_TableLayoutPanel.AutoSize = true;
      this.Header_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Header_TableLayoutPanel.ColumnCount = 3;
      this.Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.Header_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.Header_TableLayoutPanel.Controls.Add(this.NavigateUp_Button, 2, 0);
      this.Header_TableLayoutPanel.Controls.Add(this.Folder_Label, 0, 0);
      this.Header_TableLayoutPanel.Controls.Add(this.Folder_TextBox, 1, 0);
      this.Header_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Header_TableLayoutPanel.Location = new System.Drawing.Point(6, 6);
      this.Header_TableLayoutPanel.Name = "Header_TableLayoutPanel";
      this.Header_TableLayoutPanel.RowCount = 1;
      this.Header_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.Header_TableLayoutPanel.Size = new System.Drawing.Size(372, 30);
      this.Header_TableLayoutPanel.TabIndex = 2;
      // 
      // NavigateUp_Button
      // 
      this.NavigateUp_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.NavigateUp_Button.AutoSize = true;
      this.NavigateUp_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.NavigateUp_Button.Image = global::PriraTor.Connectors.Ftp.Properties.Resources.NavigateUp;
      this.NavigateUp_Button.Location = new System.Drawing.Point(342, 0);
      this.NavigateUp_Button.Margin = new System.Windows.Forms.Padding(0);
      this.NavigateUp_Button.MinimumSize = new System.Drawing.Size(25, 25);
      this.NavigateUp_Button.Name = "NavigateUp_Button";
      this.NavigateUp_Button.Size = new System.Drawing.Size(30, 30);
      this.NavigateUp_Button.TabIndex = 0;
      this.NavigateUp_Button.UseVisualStyleBackColor = true;
      this.NavigateUp_Button.Click += new System.EventHandler(this.NavigateUp_Button_Click);
      // 
      // Folder_Label
      // 
      this.Folder_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.Folder_Label.AutoSize = true;
      this.Folder_Label.Location = new System.Drawing.Point(3, 7);
      this.Folder_Label.Margin = new System.Windows.Forms.Padding(3);
      this.Folder_Label.Name = "Folder_Label";
      this.Folder_Label.Size = new System.Drawing.Size(43, 15);
      this.Folder_Label.TabIndex = 1;
      this.Folder_Label.Text = "Folder:";
      // 
      // Folder_TextBox
      // 
      this.Folder_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.Folder_TextBox.BackColor = System.Drawing.SystemColors.Window;
      this.Folder_TextBox.Location = new System.Drawing.Point(52, 3);
      this.Folder_TextBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
      this.Folder_TextBox.Name = "Folder_TextBox";
      this.Folder_TextBox.ReadOnly = true;
      this.Folder_TextBox.Size = new System.Drawing.Size(287, 23);
      this.Folder_TextBox.TabIndex = 2;
      // 
      // FolderBrowse_Form
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(384, 362);
      this.Controls.Add(this.Main_TableLayoutPanel);
      this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(400, 400);
      this.Name = "FolderBrowse_Form";
      this.Text = "PriraTor - Select a file";
      this.Main_TableLayoutPanel.ResumeLayout(false);
      this.Main_TableLayoutPanel.PerformLayout();
      this.Buttons_TableLayoutPanel.ResumeLayout(false);
      this.Buttons_TableLayoutPanel.PerformLayout();
      this.Header_TableLayoutPanel.ResumeLayout(false);
      this.Header_TableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ListView FTP_ListView;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Header_TableLayoutPanel;
    private System.Windows.Forms.Button NavigateUp_Button;
    private System.Windows.Forms.Label Folder_Label;
    private System.Windows.Forms.TextBox Folder_TextBox;
    private System.Windows.Forms.ImageList ListView_ImageList;
    private System.Windows.Forms.ColumnHeader Name_ColumnHeader;
    private System.Windows.Forms.ColumnHeader Size_ColumnHeader;
  }
}
