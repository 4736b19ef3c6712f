namespace PriraTor.Desktop.UI.WinForms
{
	partial class PasswordConfig_Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox Admin_GroupBox;
		private System.Windows.Forms.Button Admin_Change_Button;
		private System.Windows.Forms.GroupBox Job_GroupBox;
		private System.Windows.Forms.RadioButton Job_Separate_RadioButton;
		private System.Windows.Forms.RadioButton Job_Admin_RadioButton;
		private System.Windows.Forms.RadioButton Job_None_RadioButton;
		private System.Windows.Forms.Button Job_Change_Button;
		private System.Windows.Forms.GroupBox KFI_GroupBox;
		private System.Windows.Forms.RadioButton KFI_Separate_RadioButton;
		private System.Windows.Forms.RadioButton KFI_Admin_RadioButton;
		private System.Windows.Forms.RadioButton KFI_None_RadioButton;
		private System.Windows.Forms.Button KFI_Change_Button;
		private System.Windows.Forms.GroupBox Upload_GroupBox;
		private System.Windows.Forms.RadioButton Upload_Separate_RadioButton;
		private System.Windows.Forms.RadioButton Upload_Admin_RadioButton;
		private System.Windows.Forms.RadioButton Upload_None_RadioButton;
		private System.Windows.Forms.Button Upload_Change_Button;
		private System.Windows.Forms.GroupBox Routing_GroupBox;
		private System.Windows.Forms.RadioButton Routing_Separate_RadioButton;
		private System.Windows.Forms.RadioButton Routing_Admin_RadioButton;
		private System.Windows.Forms.RadioButton Routing_None_RadioButton;
		private System.Windows.Forms.Button Routing_Change_Button;
		private System.Windows.Forms.Button OK_Button;
		private System.Windows.Forms.Button Cancel_Button;
		private System.Windows.Forms.GroupBox Reporting_GroupBox;
		private System.Windows.Forms.RadioButton Reporting_Separate_RadioButton;
		private System.Windows.Forms.RadioButton Reporting_Admin_RadioButton;
		private System.Windows.Forms.RadioButton Reporting_None_RadioButton;
		private System.Windows.Forms.Button Reporting_Change_Button;
		private System.Windows.Forms.FlowLayoutPanel Admin_FlowLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel Job_FlowLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel KFI_FlowLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel Upload_FlowLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel Routing_FlowLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel Audit_FlowLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
		private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if ( disposing
				&& ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Admin_GroupBox = new System.Windows.Forms.GroupBox();
			this.Admin_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Admin_Change_Button = new System.Windows.Forms.Button();
			this.Job_GroupBox = new System.Windows.Forms.GroupBox();
			this.Job_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Job_None_RadioButton = new System.Windows.Forms.RadioButton();
			this.Job_Admin_RadioButton = new System.Windows.Forms.RadioButton();
			this.Job_Separate_RadioButton = new System.Windows.Forms.RadioButton();
			this.Job_Change_Button = new System.Windows.Forms.Button();
			this.KFI_GroupBox = new System.Windows.Forms.GroupBox();
			this.KFI_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.KFI_None_RadioButton = new System.Windows.Forms.RadioButton();
			this.KFI_Admin_RadioButton = new System.Windows.Forms.RadioButton();
			this.KFI_Separate_RadioButton = new System.Windows.Forms.RadioButton();
			this.KFI_Change_Button = new System.Windows.Forms.Button();
			this.Upload_GroupBox = new System.Windows.Forms.GroupBox();
			this.Upload_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Upload_None_RadioButton = new System.Windows.Forms.RadioButton();
			this.Upload_Admin_RadioButton = new System.Windows.Forms.RadioButton();
			this.Upload_Separate_RadioButton = new System.Windows.Forms.RadioButton();
			this.Upload_Change_Button = new System.Windows.Forms.Button();
			this.Routing_GroupBox = new System.Windows.Forms.GroupBox();
			this.Routing_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Routing_None_RadioButton = new System.Windows.Forms.RadioButton();
			this.Routing_Admin_RadioButton = new System.Windows.Forms.RadioButton();
			this.Routing_Separate_RadioButton = new System.Windows.Forms.RadioButton();
			this.Routing_Change_Button = new System.Windows.Forms.Button();
			this.OK_Button = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.Reporting_GroupBox = new System.Windows.Forms.GroupBox();
			this.Audit_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Reporting_None_RadioButton = new System.Windows.Forms.RadioButton();
			this.Reporting_Admin_RadioButton = new System.Windows.Forms.RadioButton();
			this.Reporting_Separate_RadioButton = new System.Windows.Forms.RadioButton();
			this.Reporting_Change_Button = new System.Windows.Forms.Button();
			this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.Admin_GroupBox.SuspendLayout();
			this.Admin_FlowLayoutPanel.SuspendLayout();
			this.Job_GroupBox.SuspendLayout();
			this.Job_FlowLayoutPanel.SuspendLayout();
			this.KFI_GroupBox.SuspendLayout();
			this.KFI_FlowLayoutPanel.SuspendLayout();
			this.Upload_GroupBox.SuspendLayout();
			this.Upload_FlowLayoutPanel.SuspendLayout();
			this.Routing_GroupBox.SuspendLayout();
			this.Routing_FlowLayoutPanel.SuspendLayout();
			this.Reporting_GroupBox.SuspendLayout();
			this.Audit_FlowLayoutPanel.SuspendLayout();
			this.Main_TableLayoutPanel.SuspendLayout();
			this.Buttons_FlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Admin_GroupBox
			// 
			this.Admin_GroupBox.AutoSize = true;
			this.Admin_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Admin_GroupBox.Controls.Add(this.Admin_FlowLayoutPanel);
			this.Admin_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Admin_GroupBox.Location = new System.Drawing.Point(2, 2);
			this.Admin_GroupBox.Margin = new System.Windows.Forms.Padding(2);
			this.Admin_GroupBox.Name = "Admin_GroupBox";
			this.Admin_GroupBox.Padding = new System.Windows.Forms.Padding(2);
			this.Admin_GroupBox.Size = new System.Drawing.Size(394, 52);
			this.Admin_GroupBox.TabIndex = 0;
			this.Admin_GroupBox.TabStop = false;
			this.Admin_GroupBox.Text = "Admin Password";
			// 
			// Admin_FlowLayoutPanel
			// 
			this.Admin_FlowLayoutPanel.AutoSize = true;
			this.Admin_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Admin_FlowLayoutPanel.Controls.Add(this.Admin_Change_Button);
			this.Admin_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Admin_FlowLayoutPanel.Location = new System.Drawing.Point(2, 16);
			this.Admin_FlowLayoutPanel.Name = "Admin_FlowLayoutPanel";
			this.Admin_FlowLayoutPanel.Size = new System.Drawing.Size(390, 34);
			this.Admin_FlowLayoutPanel.TabIndex = 1;
			// 
			// Admin_Change_Button
			// 
			this.Admin_Change_Button.AutoSize = true;
			this.Admin_Change_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Admin_Change_Button.Location = new System.Drawing.Point( 30, 2 );
			this.Admin_Change_Button.Margin = new System.Windows.Forms.Padding( 30, 2, 2, 2 );
			this.Admin_Change_Button.MinimumSize = new System.Drawing.Size( 95, 30 );
			this.Admin_Change_Button.Name = "Admin_Change_Button";
			this.Admin_Change_Button.Size = new System.Drawing.Size( 95, 30 );
			this.Admin_Change_Button.TabIndex = 0;
			this.Admin_Change_Button.Text = "Change...";
			this.Admin_Change_Button.UseVisualStyleBackColor = true;
			this.Admin_Change_Button.Click += new System.EventHandler(this.Admin_Change_Button_Click);
			// 
			// Job_GroupBox
			// 
			this.Job_GroupBox.AutoSize = true;
			this.Job_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Job_GroupBox.Controls.Add(this.Job_FlowLayoutPanel);
			this.Job_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Job_GroupBox.Location = new System.Drawing.Point(2, 58);
			this.Job_GroupBox.Margin = new System.Windows.Forms.Padding(2);
			this.Job_GroupBox.Name = "Job_GroupBox";
			this.Job_GroupBox.Padding = new System.Windows.Forms.Padding(2);
			this.Job_GroupBox.Size = new System.Drawing.Size(394, 52);
			this.Job_GroupBox.TabIndex = 1;
			this.Job_GroupBox.TabStop = false;
			this.Job_GroupBox.Text = "Job && Job Button Password";
			// 
			// Job_FlowLayoutPanel
			// 
			this.Job_FlowLayoutPanel.AutoSize = true;
			this.Job_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Job_FlowLayoutPanel.Controls.Add(this.Job_None_RadioButton);
			this.Job_FlowLayoutPanel.Controls.Add(this.Job_Admin_RadioButton);
			this.Job_FlowLayoutPanel.Controls.Add(this.Job_Separate_RadioButton);
			this.Job_FlowLayoutPanel.Controls.Add(this.Job_Change_Button);
			this.Job_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Job_FlowLayoutPanel.Location = new System.Drawing.Point(2, 16);
			this.Job_FlowLayoutPanel.Name = "Job_FlowLayoutPanel";
			this.Job_FlowLayoutPanel.Size = new System.Drawing.Size(390, 34);
			this.Job_FlowLayoutPanel.TabIndex = 5;
			this.Job_FlowLayoutPanel.WrapContents = false;
			// 
			// Job_None_RadioButton
			// 
			this.Job_None_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Job_None_RadioButton.AutoSize = true;
			this.Job_None_RadioButton.Location = new System.Drawing.Point(2, 7);
			this.Job_None_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Job_None_RadioButton.Name = "Job_None_RadioButton";
			this.Job_None_RadioButton.Size = new System.Drawing.Size(55, 19);
			this.Job_None_RadioButton.TabIndex = 1;
			this.Job_None_RadioButton.TabStop = true;
			this.Job_None_RadioButton.Text = "None";
			this.Job_None_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Job_Admin_RadioButton
			// 
			this.Job_Admin_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Job_Admin_RadioButton.AutoSize = true;
			this.Job_Admin_RadioButton.Location = new System.Drawing.Point(61, 7);
			this.Job_Admin_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Job_Admin_RadioButton.Name = "Job_Admin_RadioButton";
			this.Job_Admin_RadioButton.Size = new System.Drawing.Size(85, 19);
			this.Job_Admin_RadioButton.TabIndex = 2;
			this.Job_Admin_RadioButton.TabStop = true;
			this.Job_Admin_RadioButton.Text = "Use Admin";
			this.Job_Admin_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Job_Separate_RadioButton
			// 
			this.Job_Separate_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Job_Separate_RadioButton.AutoSize = true;
			this.Job_Separate_RadioButton.Location = new System.Drawing.Point(150, 7);
			this.Job_Separate_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Job_Separate_RadioButton.Name = "Job_Separate_RadioButton";
			this.Job_Separate_RadioButton.Size = new System.Drawing.Size(132, 19);
			this.Job_Separate_RadioButton.TabIndex = 3;
			this.Job_Separate_RadioButton.TabStop = true;
			this.Job_Separate_RadioButton.Text = "Separate Password";
			this.Job_Separate_RadioButton.UseVisualStyleBackColor = true;
			this.Job_Separate_RadioButton.CheckedChanged += new System.EventHandler(this.Job_Separate_RadioButton_CheckedChanged);
			// 
			// Job_Change_Button
			// 
			this.Job_Change_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Job_Change_Button.AutoSize = true;
			this.Job_Change_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Job_Change_Button.Location = new System.Drawing.Point(286, 2);
			this.Job_Change_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Job_Change_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Job_Change_Button.Name = "Job_Change_Button";
			this.Job_Change_Button.Size = new System.Drawing.Size(95, 30);
			this.Job_Change_Button.TabIndex = 4;
			this.Job_Change_Button.Text = "Change...";
			this.Job_Change_Button.UseVisualStyleBackColor = true;
			this.Job_Change_Button.Click += new System.EventHandler(this.Job_Change_Button_Click);
			// 
			// KFI_GroupBox
			// 
			this.KFI_GroupBox.AutoSize = true;
			this.KFI_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.KFI_GroupBox.Controls.Add(this.KFI_FlowLayoutPanel);
			this.KFI_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.KFI_GroupBox.Location = new System.Drawing.Point(2, 114);
			this.KFI_GroupBox.Margin = new System.Windows.Forms.Padding(2);
			this.KFI_GroupBox.Name = "KFI_GroupBox";
			this.KFI_GroupBox.Padding = new System.Windows.Forms.Padding(2);
			this.KFI_GroupBox.Size = new System.Drawing.Size(394, 52);
			this.KFI_GroupBox.TabIndex = 2;
			this.KFI_GroupBox.TabStop = false;
			this.KFI_GroupBox.Text = "KFI Password";
			// 
			// KFI_FlowLayoutPanel
			// 
			this.KFI_FlowLayoutPanel.AutoSize = true;
			this.KFI_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.KFI_FlowLayoutPanel.Controls.Add(this.KFI_None_RadioButton);
			this.KFI_FlowLayoutPanel.Controls.Add(this.KFI_Admin_RadioButton);
			this.KFI_FlowLayoutPanel.Controls.Add(this.KFI_Separate_RadioButton);
			this.KFI_FlowLayoutPanel.Controls.Add(this.KFI_Change_Button);
			this.KFI_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.KFI_FlowLayoutPanel.Location = new System.Drawing.Point(2, 16);
			this.KFI_FlowLayoutPanel.Name = "KFI_FlowLayoutPanel";
			this.KFI_FlowLayoutPanel.Size = new System.Drawing.Size(390, 34);
			this.KFI_FlowLayoutPanel.TabIndex = 9;
			this.KFI_FlowLayoutPanel.WrapContents = false;
			// 
			// KFI_None_RadioButton
			// 
			this.KFI_None_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.KFI_None_RadioButton.AutoSize = true;
			this.KFI_None_RadioButton.Location = new System.Drawing.Point(2, 7);
			this.KFI_None_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.KFI_None_RadioButton.Name = "KFI_None_RadioButton";
			this.KFI_None_RadioButton.Size = new System.Drawing.Size(55, 19);
			this.KFI_None_RadioButton.TabIndex = 5;
			this.KFI_None_RadioButton.TabStop = true;
			this.KFI_None_RadioButton.Text = "None";
			this.KFI_None_RadioButton.UseVisualStyleBackColor = true;
			// 
			// KFI_Admin_RadioButton
			// 
			this.KFI_Admin_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.KFI_Admin_RadioButton.AutoSize = true;
			this.KFI_Admin_RadioButton.Location = new System.Drawing.Point(61, 7);
			this.KFI_Admin_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.KFI_Admin_RadioButton.Name = "KFI_Admin_RadioButton";
			this.KFI_Admin_RadioButton.Size = new System.Drawing.Size(85, 19);
			this.KFI_Admin_RadioButton.TabIndex = 6;
			this.KFI_Admin_RadioButton.TabStop = true;
			this.KFI_Admin_RadioButton.Text = "Use Admin";
			this.KFI_Admin_RadioButton.UseVisualStyleBackColor = true;
			// 
			// KFI_Separate_RadioButton
			// 
			this.KFI_Separate_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.KFI_Separate_RadioButton.AutoSize = true;
			this.KFI_Separate_RadioButton.Location = new System.Drawing.Point(150, 7);
			this.KFI_Separate_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.KFI_Separate_RadioButton.Name = "KFI_Separate_RadioButton";
			this.KFI_Separate_RadioButton.Size = new System.Drawing.Size(132, 19);
			this.KFI_Separate_RadioButton.TabIndex = 7;
			this.KFI_Separate_RadioButton.TabStop = true;
			this.KFI_Separate_RadioButton.Text = "Separate Password";
			this.KFI_Separate_RadioButton.UseVisualStyleBackColor = true;
			this.KFI_Separate_RadioButton.CheckedChanged += new System.EventHandler(this.KFI_Separate_RadioButton_CheckedChanged);
			// 
			// KFI_Change_Button
			// 
			this.KFI_Change_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.KFI_Change_Button.AutoSize = true;
			this.KFI_Change_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.KFI_Change_Button.Location = new System.Drawing.Point(286, 2);
			this.KFI_Change_Button.Margin = new System.Windows.Forms.Padding(2);
			this.KFI_Change_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.KFI_Change_Button.Name = "KFI_Change_Button";
			this.KFI_Change_Button.Size = new System.Drawing.Size(95, 30);
			this.KFI_Change_Button.TabIndex = 8;
			this.KFI_Change_Button.Text = "Change...";
			this.KFI_Change_Button.UseVisualStyleBackColor = true;
			this.KFI_Change_Button.Click += new System.EventHandler(this.KFI_Change_Button_Click);
			// 
			// Upload_GroupBox
			// 
			this.Upload_GroupBox.AutoSize = true;
			this.Upload_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Upload_GroupBox.Controls.Add(this.Upload_FlowLayoutPanel);
			this.Upload_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Upload_GroupBox.Location = new System.Drawing.Point(2, 170);
			this.Upload_GroupBox.Margin = new System.Windows.Forms.Padding(2);
			this.Upload_GroupBox.Name = "Upload_GroupBox";
			this.Upload_GroupBox.Padding = new System.Windows.Forms.Padding(2);
			this.Upload_GroupBox.Size = new System.Drawing.Size(394, 52);
			this.Upload_GroupBox.TabIndex = 4;
			this.Upload_GroupBox.TabStop = false;
			this.Upload_GroupBox.Text = "Upload Password";
			// 
			// Upload_FlowLayoutPanel
			// 
			this.Upload_FlowLayoutPanel.AutoSize = true;
			this.Upload_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Upload_FlowLayoutPanel.Controls.Add(this.Upload_None_RadioButton);
			this.Upload_FlowLayoutPanel.Controls.Add(this.Upload_Admin_RadioButton);
			this.Upload_FlowLayoutPanel.Controls.Add(this.Upload_Separate_RadioButton);
			this.Upload_FlowLayoutPanel.Controls.Add(this.Upload_Change_Button);
			this.Upload_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Upload_FlowLayoutPanel.Location = new System.Drawing.Point(2, 16);
			this.Upload_FlowLayoutPanel.Name = "Upload_FlowLayoutPanel";
			this.Upload_FlowLayoutPanel.Size = new System.Drawing.Size(390, 34);
			this.Upload_FlowLayoutPanel.TabIndex = 13;
			this.Upload_FlowLayoutPanel.WrapContents = false;
			// 
			// Upload_None_RadioButton
			// 
			this.Upload_None_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Upload_None_RadioButton.AutoSize = true;
			this.Upload_None_RadioButton.Location = new System.Drawing.Point(2, 7);
			this.Upload_None_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Upload_None_RadioButton.Name = "Upload_None_RadioButton";
			this.Upload_None_RadioButton.Size = new System.Drawing.Size(55, 19);
			this.Upload_None_RadioButton.TabIndex = 9;
			this.Upload_None_RadioButton.TabStop = true;
			this.Upload_None_RadioButton.Text = "None";
			this.Upload_None_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Upload_Admin_RadioButton
			// 
			this.Upload_Admin_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Upload_Admin_RadioButton.AutoSize = true;
			this.Upload_Admin_RadioButton.Location = new System.Drawing.Point(61, 7);
			this.Upload_Admin_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Upload_Admin_RadioButton.Name = "Upload_Admin_RadioButton";
			this.Upload_Admin_RadioButton.Size = new System.Drawing.Size(85, 19);
			this.Upload_Admin_RadioButton.TabIndex = 10;
			this.Upload_Admin_RadioButton.TabStop = true;
			this.Upload_Admin_RadioButton.Text = "Use Admin";
			this.Upload_Admin_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Upload_Separate_RadioButton
			// 
			this.Upload_Separate_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Upload_Separate_RadioButton.AutoSize = true;
			this.Upload_Separate_RadioButton.Location = new System.Drawing.Point(150, 7);
			this.Upload_Separate_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Upload_Separate_RadioButton.Name = "Upload_Separate_RadioButton";
			this.Upload_Separate_RadioButton.Size = new System.Drawing.Size(132, 19);
			this.Upload_Separate_RadioButton.TabIndex = 11;
			this.Upload_Separate_RadioButton.TabStop = true;
			this.Upload_Separate_RadioButton.Text = "Separate Password";
			this.Upload_Separate_RadioButton.UseVisualStyleBackColor = true;
			this.Upload_Separate_RadioButton.CheckedChanged += new System.EventHandler(this.Upload_Separate_RadioButton_CheckedChanged);
			// 
			// Upload_Change_Button
			// 
			this.Upload_Change_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Upload_Change_Button.AutoSize = true;
			this.Upload_Change_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Upload_Change_Button.Location = new System.Drawing.Point(286, 2);
			this.Upload_Change_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Upload_Change_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Upload_Change_Button.Name = "Upload_Change_Button";
			this.Upload_Change_Button.Size = new System.Drawing.Size(95, 30);
			this.Upload_Change_Button.TabIndex = 12;
			this.Upload_Change_Button.Text = "Change...";
			this.Upload_Change_Button.UseVisualStyleBackColor = true;
			this.Upload_Change_Button.Click += new System.EventHandler(this.Upload_Change_Button_Click);
			// 
			// Routing_GroupBox
			// 
			this.Routing_GroupBox.AutoSize = true;
			this.Routing_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Routing_GroupBox.Controls.Add(this.Routing_FlowLayoutPanel);
			this.Routing_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Routing_GroupBox.Location = new System.Drawing.Point(2, 226);
			this.Routing_GroupBox.Margin = new System.Windows.Forms.Padding(2);
			this.Routing_GroupBox.Name = "Routing_GroupBox";
			this.Routing_GroupBox.Padding = new System.Windows.Forms.Padding(2);
			this.Routing_GroupBox.Size = new System.Drawing.Size(394, 52);
			this.Routing_GroupBox.TabIndex = 13;
			this.Routing_GroupBox.TabStop = false;
			this.Routing_GroupBox.Text = "Routing Password";
			// 
			// Routing_FlowLayoutPanel
			// 
			this.Routing_FlowLayoutPanel.AutoSize = true;
			this.Routing_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Routing_FlowLayoutPanel.Controls.Add(this.Routing_None_RadioButton);
			this.Routing_FlowLayoutPanel.Controls.Add(this.Routing_Admin_RadioButton);
			this.Routing_FlowLayoutPanel.Controls.Add(this.Routing_Separate_RadioButton);
			this.Routing_FlowLayoutPanel.Controls.Add(this.Routing_Change_Button);
			this.Routing_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Routing_FlowLayoutPanel.Location = new System.Drawing.Point(2, 16);
			this.Routing_FlowLayoutPanel.Name = "Routing_FlowLayoutPanel";
			this.Routing_FlowLayoutPanel.Size = new System.Drawing.Size(390, 34);
			this.Routing_FlowLayoutPanel.TabIndex = 117;
			this.Routing_FlowLayoutPanel.WrapContents = false;
			// 
			// Routing_None_RadioButton
			// 
			this.Routing_None_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Routing_None_RadioButton.AutoSize = true;
			this.Routing_None_RadioButton.Location = new System.Drawing.Point(2, 7);
			this.Routing_None_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Routing_None_RadioButton.Name = "Routing_None_RadioButton";
			this.Routing_None_RadioButton.Size = new System.Drawing.Size(55, 19);
			this.Routing_None_RadioButton.TabIndex = 13;
			this.Routing_None_RadioButton.TabStop = true;
			this.Routing_None_RadioButton.Text = "None";
			this.Routing_None_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Routing_Admin_RadioButton
			// 
			this.Routing_Admin_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Routing_Admin_RadioButton.AutoSize = true;
			this.Routing_Admin_RadioButton.Location = new System.Drawing.Point(61, 7);
			this.Routing_Admin_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Routing_Admin_RadioButton.Name = "Routing_Admin_RadioButton";
			this.Routing_Admin_RadioButton.Size = new System.Drawing.Size(85, 19);
			this.Routing_Admin_RadioButton.TabIndex = 14;
			this.Routing_Admin_RadioButton.TabStop = true;
			this.Routing_Admin_RadioButton.Text = "Use Admin";
			this.Routing_Admin_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Routing_Separate_RadioButton
			// 
			this.Routing_Separate_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Routing_Separate_RadioButton.AutoSize = true;
			this.Routing_Separate_RadioButton.Location = new System.Drawing.Point(150, 7);
			this.Routing_Separate_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Routing_Separate_RadioButton.Name = "Routing_Separate_RadioButton";
			this.Routing_Separate_RadioButton.Size = new System.Drawing.Size(132, 19);
			this.Routing_Separate_RadioButton.TabIndex = 15;
			this.Routing_Separate_RadioButton.TabStop = true;
			this.Routing_Separate_RadioButton.Text = "Separate Password";
			this.Routing_Separate_RadioButton.UseVisualStyleBackColor = true;
			this.Routing_Separate_RadioButton.CheckedChanged += new System.EventHandler(this.Routing_Separate_RadioButton_CheckedChanged);
			// 
			// Routing_Change_Button
			// 
			this.Routing_Change_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Routing_Change_Button.AutoSize = true;
			this.Routing_Change_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Routing_Change_Button.Location = new System.Drawing.Point(286, 2);
			this.Routing_Change_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Routing_Change_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Routing_Change_Button.Name = "Routing_Change_Button";
			this.Routing_Change_Button.Size = new System.Drawing.Size(95, 30);
			this.Routing_Change_Button.TabIndex = 116;
			this.Routing_Change_Button.Text = "Change...";
			this.Routing_Change_Button.UseVisualStyleBackColor = true;
			this.Routing_Change_Button.Click += new System.EventHandler(this.Routing_Change_Button_Click);
			// 
			// OK_Button
			// 
			this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.OK_Button.AutoSize = true;
			this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK_Button.Location = new System.Drawing.Point( 196, 30);
			this.OK_Button.Margin = new System.Windows.Forms.Padding( 2, 30, 2, 2);
			this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.OK_Button.Name = "OK_Button";
			this.OK_Button.Size = new System.Drawing.Size(95, 30);
			this.OK_Button.TabIndex = 21;
			this.OK_Button.Text = "&OK";
			this.OK_Button.UseVisualStyleBackColor = true;
			this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Cancel_Button.AutoSize = true;
			this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel_Button.Location = new System.Drawing.Point( 295, 30);
			this.Cancel_Button.Margin = new System.Windows.Forms.Padding( 2, 30, 2, 2);
			this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
			this.Cancel_Button.TabIndex = 22;
			this.Cancel_Button.Text = "&Cancel";
			this.Cancel_Button.UseVisualStyleBackColor = true;
			// 
			// Reporting_GroupBox
			// 
			this.Reporting_GroupBox.AutoSize = true;
			this.Reporting_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Reporting_GroupBox.Controls.Add(this.Audit_FlowLayoutPanel);
			this.Reporting_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Reporting_GroupBox.Location = new System.Drawing.Point(2, 282);
			this.Reporting_GroupBox.Margin = new System.Windows.Forms.Padding(2);
			this.Reporting_GroupBox.Name = "Reporting_GroupBox";
			this.Reporting_GroupBox.Padding = new System.Windows.Forms.Padding(2);
			this.Reporting_GroupBox.Size = new System.Drawing.Size(394, 52);
			this.Reporting_GroupBox.TabIndex = 6;
			this.Reporting_GroupBox.TabStop = false;
			this.Reporting_GroupBox.Text = "Audit Reporting Password";
			// 
			// Audit_FlowLayoutPanel
			// 
			this.Audit_FlowLayoutPanel.AutoSize = true;
			this.Audit_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Audit_FlowLayoutPanel.Controls.Add(this.Reporting_None_RadioButton);
			this.Audit_FlowLayoutPanel.Controls.Add(this.Reporting_Admin_RadioButton);
			this.Audit_FlowLayoutPanel.Controls.Add(this.Reporting_Separate_RadioButton);
			this.Audit_FlowLayoutPanel.Controls.Add(this.Reporting_Change_Button);
			this.Audit_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Audit_FlowLayoutPanel.Location = new System.Drawing.Point(2, 16);
			this.Audit_FlowLayoutPanel.Name = "Audit_FlowLayoutPanel";
			this.Audit_FlowLayoutPanel.Size = new System.Drawing.Size(390, 34);
			this.Audit_FlowLayoutPanel.TabIndex = 21;
			this.Audit_FlowLayoutPanel.WrapContents = false;
			// 
			// Reporting_None_RadioButton
			// 
			this.Reporting_None_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Reporting_None_RadioButton.AutoSize = true;
			this.Reporting_None_RadioButton.Location = new System.Drawing.Point(2, 7);
			this.Reporting_None_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Reporting_None_RadioButton.Name = "Reporting_None_RadioButton";
			this.Reporting_None_RadioButton.Size = new System.Drawing.Size(55, 19);
			this.Reporting_None_RadioButton.TabIndex = 17;
			this.Reporting_None_RadioButton.TabStop = true;
			this.Reporting_None_RadioButton.Text = "None";
			this.Reporting_None_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Reporting_Admin_RadioButton
			// 
			this.Reporting_Admin_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Reporting_Admin_RadioButton.AutoSize = true;
			this.Reporting_Admin_RadioButton.Location = new System.Drawing.Point(61, 7);
			this.Reporting_Admin_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Reporting_Admin_RadioButton.Name = "Reporting_Admin_RadioButton";
			this.Reporting_Admin_RadioButton.Size = new System.Drawing.Size(85, 19);
			this.Reporting_Admin_RadioButton.TabIndex = 18;
			this.Reporting_Admin_RadioButton.TabStop = true;
			this.Reporting_Admin_RadioButton.Text = "Use Admin";
			this.Reporting_Admin_RadioButton.UseVisualStyleBackColor = true;
			// 
			// Reporting_Separate_RadioButton
			// 
			this.Reporting_Separate_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Reporting_Separate_RadioButton.AutoSize = true;
			this.Reporting_Separate_RadioButton.Location = new System.Drawing.Point(150, 7);
			this.Reporting_Separate_RadioButton.Margin = new System.Windows.Forms.Padding(2);
			this.Reporting_Separate_RadioButton.Name = "Reporting_Separate_RadioButton";
			this.Reporting_Separate_RadioButton.Size = new System.Drawing.Size(132, 19);
			this.Reporting_Separate_RadioButton.TabIndex = 19;
			this.Reporting_Separate_RadioButton.TabStop = true;
			this.Reporting_Separate_RadioButton.Text = "Separate Password";
			this.Reporting_Separate_RadioButton.UseVisualStyleBackColor = true;
			this.Reporting_Separate_RadioButton.CheckedChanged += new System.EventHandler(this.Reporting_Separate_RadioButton_CheckedChanged);
			// 
			// Reporting_Change_Button
			// 
			this.Reporting_Change_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Reporting_Change_Button.AutoSize = true;
			this.Reporting_Change_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Reporting_Change_Button.Location = new System.Drawing.Point(286, 2);
			this.Reporting_Change_Button.Margin = new System.Windows.Forms.Padding(2);
			this.Reporting_Change_Button.MinimumSize = new System.Drawing.Size(95, 30);
			this.Reporting_Change_Button.Name = "Reporting_Change_Button";
			this.Reporting_Change_Button.Size = new System.Drawing.Size(95, 30);
			this.Reporting_Change_Button.TabIndex = 20;
			this.Reporting_Change_Button.Text = "Change...";
			this.Reporting_Change_Button.UseVisualStyleBackColor = true;
			this.Reporting_Change_Button.Click += new System.EventHandler(this.Reporting_Change_Button_Click);
			// 
			// Main_TableLayoutPanel
			// 
			this.Main_TableLayoutPanel.AutoSize = true;
			this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.ColumnCount = 1;
			this.Main_TableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.Main_TableLayoutPanel.Controls.Add(this.Admin_GroupBox, 0, 0);
			this.Main_TableLayoutPanel.Controls.Add(this.Reporting_GroupBox, 0, 5);
			this.Main_TableLayoutPanel.Controls.Add(this.Job_GroupBox, 0, 1);
			this.Main_TableLayoutPanel.Controls.Add(this.KFI_GroupBox, 0, 2);
			this.Main_TableLayoutPanel.Controls.Add(this.Upload_GroupBox, 0, 3);
			this.Main_TableLayoutPanel.Controls.Add(this.Routing_GroupBox, 0, 4);
			this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 6);
			this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Main_TableLayoutPanel.Location = new System.Drawing.Point( 0, 0);
			this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			this.Main_TableLayoutPanel.RowCount = 7;
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F ) );
			this.Main_TableLayoutPanel.Size = new System.Drawing.Size( 398, 405);
			this.Main_TableLayoutPanel.TabIndex = 23;
			// 
			// Buttons_FlowLayoutPanel
			// 
			this.Buttons_FlowLayoutPanel.AutoSize = true;
			this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
			this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
			this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point( 3, 339);
			this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
			this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size( 392, 63);
			this.Buttons_FlowLayoutPanel.TabIndex = 14;
			this.Buttons_FlowLayoutPanel.WrapContents = false;
			// 
			// PasswordConfig_Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size( 398, 405);
			this.Controls.Add(this.Main_TableLayoutPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordConfig_Form";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Password Configuration";
			this.Admin_GroupBox.ResumeLayout(false);
			this.Admin_GroupBox.PerformLayout();
			this.Admin_FlowLayoutPanel.ResumeLayout(false);
			this.Admin_FlowLayoutPanel.PerformLayout();
			this.Job_GroupBox.ResumeLayout(false);
			this.Job_GroupBox.PerformLayout();
			this.Job_FlowLayoutPanel.ResumeLayout(false);
			this.Job_FlowLayoutPanel.PerformLayout();
			this.KFI_GroupBox.ResumeLayout(false);
			this.KFI_GroupBox.PerformLayout();
			this.KFI_FlowLayoutPanel.ResumeLayout(false);
			this.KFI_FlowLayoutPanel.PerformLayout();
			this.Upload_GroupBox.ResumeLayout(false);
			this.Upload_GroupBox.PerformLayout();
			this.Upload_FlowLayoutPanel.ResumeLayout(false);
			this.Upload_FlowLayoutPanel.PerformLayout();
			this.Routing_GroupBox.ResumeLayout(false);
			this.Routing_GroupBox.PerformLayout();
			this.Routing_FlowLayoutPanel.ResumeLayout(false);
			this.Routing_FlowLayoutPanel.PerformLayout();
			this.Reporting_GroupBox.ResumeLayout(false);
			this.Reporting_GroupBox.PerformLayout();
			this.Audit_FlowLayoutPanel.ResumeLayout(false);
			this.Audit_FlowLayoutPanel.PerformLayout();
			this.Main_TableLayoutPanel.ResumeLayout(false);
			this.Main_TableLayoutPanel.PerformLayout();
			this.Buttons_FlowLayoutPanel.ResumeLayout(false);
			this.Buttons_FlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
