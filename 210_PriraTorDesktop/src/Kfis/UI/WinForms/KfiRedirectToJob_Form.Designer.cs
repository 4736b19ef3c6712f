namespace PriraTor.Desktop.Kfis.UI.WinForms;

partial class KfiRedirectToJob_Form
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox RedirectTo_GroupBox;
    private System.Windows.Forms.ListView Job_ListView;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button Redirect_Button;
    private System.Windows.Forms.Timer Redirect_Timer;
    private System.Windows.Forms.ToolTip Form_ToolTip;
    private System.Windows.Forms.ColumnHeader RedirectTo_ColumnHeader;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.GroupBox RedirectReason_GroupBox;
    private System.Windows.Forms.ComboBox RedirectReason_ComboBox;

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
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(KfiRedirectToJob_Form));
        RedirectTo_GroupBox = new System.Windows.Forms.GroupBox();
        Job_ListView = new System.Windows.Forms.ListView();
        RedirectTo_ColumnHeader = new System.Windows.Forms.ColumnHeader();
        Cancel_Button = new System.Windows.Forms.Button();
        Redirect_Button = new System.Windows.Forms.Button();
        Redirect_Timer = new System.Windows.Forms.Timer(components);
        Form_ToolTip = new System.Windows.Forms.ToolTip(components);
        RedirectReason_ComboBox = new System.Windows.Forms.ComboBox();
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        RedirectReason_GroupBox = new System.Windows.Forms.GroupBox();
        RedirectTo_GroupBox.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        RedirectReason_GroupBox.SuspendLayout();
        SuspendLayout();
        // 
        // RedirectTo_GroupBox
        // 
        Main_TableLayoutPanel.SetColumnSpan(RedirectTo_GroupBox, 2);
        RedirectTo_GroupBox.Controls.Add(Job_ListView);
        RedirectTo_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        RedirectTo_GroupBox.Location = new System.Drawing.Point(3, 3);
        RedirectTo_GroupBox.Name = "RedirectTo_GroupBox";
        RedirectTo_GroupBox.Size = new System.Drawing.Size(328, 281);
        RedirectTo_GroupBox.TabIndex = 0;
        RedirectTo_GroupBox.TabStop = false;
        RedirectTo_GroupBox.Text = "Route to one of these job types:";
        // 
        // Job_ListView
        // 
        Job_ListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        Job_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { RedirectTo_ColumnHeader });
        Job_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
        Job_ListView.HideSelection = false;
        Job_ListView.Location = new System.Drawing.Point(6, 22);
        Job_ListView.MultiSelect = false;
        Job_ListView.Name = "Job_ListView";
        Job_ListView.Size = new System.Drawing.Size(316, 232);
        Job_ListView.TabIndex = 0;
        Job_ListView.UseCompatibleStateImageBehavior = false;
        Job_ListView.View = System.Windows.Forms.View.Details;
        // 
        // RedirectTo_ColumnHeader
        // 
        RedirectTo_ColumnHeader.Width = 306;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(236, 359);
        Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(95, 30);
        Cancel_Button.TabIndex = 0;
        Cancel_Button.Text = "&Cancel";
        Form_ToolTip.SetToolTip(Cancel_Button, "Cancel the routing to another job type");
        Cancel_Button.UseVisualStyleBackColor = true;
        // 
        // Redirect_Button
        // 
        Redirect_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        Redirect_Button.AutoSize = true;
        Redirect_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Redirect_Button.Location = new System.Drawing.Point(135, 359);
        Redirect_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Redirect_Button.Name = "Redirect_Button";
        Redirect_Button.Size = new System.Drawing.Size(95, 30);
        Redirect_Button.TabIndex = 1;
        Redirect_Button.Text = "&Route";
        Form_ToolTip.SetToolTip(Redirect_Button, "Route to the selected job type");
        Redirect_Button.UseVisualStyleBackColor = true;
        Redirect_Button.Click += Redirect_Button_Click;
        // 
        // Redirect_Timer
        // 
        Redirect_Timer.Interval = 50;
        Redirect_Timer.Tick += Redirect_Timer_Tick;
        // 
        // RedirectReason_ComboBox
        // 
        RedirectReason_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
        RedirectReason_ComboBox.FormattingEnabled = true;
        RedirectReason_ComboBox.Location = new System.Drawing.Point(6, 20);
        RedirectReason_ComboBox.MaxLength = 100;
        RedirectReason_ComboBox.Name = "RedirectReason_ComboBox";
        RedirectReason_ComboBox.Size = new System.Drawing.Size(316, 23);
        RedirectReason_ComboBox.TabIndex = 0;
        Form_ToolTip.SetToolTip(RedirectReason_ComboBox, "Enter or select the reason why this document is being routed");
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(Redirect_Button, 0, 2);
        Main_TableLayoutPanel.Controls.Add(RedirectTo_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 2);
        Main_TableLayoutPanel.Controls.Add(RedirectReason_GroupBox, 0, 1);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(334, 392);
        Main_TableLayoutPanel.TabIndex = 2;
        // 
        // RedirectReason_GroupBox
        // 
        RedirectReason_GroupBox.AutoSize = true;
        RedirectReason_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(RedirectReason_GroupBox, 2);
        RedirectReason_GroupBox.Controls.Add(RedirectReason_ComboBox);
        RedirectReason_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        RedirectReason_GroupBox.Location = new System.Drawing.Point(3, 290);
        RedirectReason_GroupBox.Name = "RedirectReason_GroupBox";
        RedirectReason_GroupBox.Size = new System.Drawing.Size(328, 63);
        RedirectReason_GroupBox.TabIndex = 2;
        RedirectReason_GroupBox.TabStop = false;
        RedirectReason_GroupBox.Text = "Exception Reason (added to the filename)";
        // 
        // KfiRedirectToJob_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(334, 392);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, (byte)0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(350, 430);
        Name = "KFI_RouteTo_Form";
        Text = "KFI Route To";
        RedirectTo_GroupBox.ResumeLayout(false);
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        RedirectReason_GroupBox.ResumeLayout(false);
        ResumeLayout(false);
    }
}
