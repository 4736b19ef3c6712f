namespace PriraTor.Connectors.Xero.Forms;

partial class Contact_Form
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Contact_Form));
        Main_TableLayoutPanel = new TableLayoutPanel();
        PurchasesAccountSettings_GroupBox = new GroupBox();
        tableLayoutPanel2 = new TableLayoutPanel();
        PurchasesDefaultAccount_ComboBox = new ComboBox();
        PurchasesDefaultAccount_Label = new Label();
        OK_Button = new Button();
        Cancel_Button = new Button();
        Contact_GroupBox = new GroupBox();
        Contact_TableLayoutPanel = new TableLayoutPanel();
        ContactName_Label = new Label();
        AccountNumber_Label = new Label();
        ContactName_TextBox = new TextBox();
        AccountNumber_TextBox = new TextBox();
        PrimaryPerson_GroupBox = new GroupBox();
        PrimaryPerson_TableLayoutPanel = new TableLayoutPanel();
        Email_TextBox = new TextBox();
        LastName_TextBox = new TextBox();
        FirstName_Label = new Label();
        Email_Label = new Label();
        LastName_Label = new Label();
        FirstName_TextBox = new TextBox();
        DefaultAccountSettings_GroupBox = new GroupBox();
        SalesAccountSettings_TableLayoutPanel = new TableLayoutPanel();
        SalesDefaultAccount_ComboBox = new ComboBox();
        SalesDefaultAccount_Label = new Label();
        Tax_GroupBox = new GroupBox();
        Tax_TableLayoutPanel = new TableLayoutPanel();
        PurchasesTaxCode_ComboBox = new ComboBox();
        TaxNumber_Label = new Label();
        PurchasesTaxCode_Label = new Label();
        SalesTaxCode_Label = new Label();
        TaxNumber_TextBox = new TextBox();
        SalesTaxCode_ComboBox = new ComboBox();
        Main_TableLayoutPanel.SuspendLayout();
        PurchasesAccountSettings_GroupBox.SuspendLayout();
        tableLayoutPanel2.SuspendLayout();
        Contact_GroupBox.SuspendLayout();
        Contact_TableLayoutPanel.SuspendLayout();
        PrimaryPerson_GroupBox.SuspendLayout();
        PrimaryPerson_TableLayoutPanel.SuspendLayout();
        DefaultAccountSettings_GroupBox.SuspendLayout();
        SalesAccountSettings_TableLayoutPanel.SuspendLayout();
        Tax_GroupBox.SuspendLayout();
        Tax_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 3;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(PurchasesAccountSettings_GroupBox, 0, 3);
        Main_TableLayoutPanel.Controls.Add(OK_Button, 1, 5);
        Main_TableLayoutPanel.Controls.Add(Cancel_Button, 2, 5);
        Main_TableLayoutPanel.Controls.Add(Contact_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(PrimaryPerson_GroupBox, 0, 1);
        Main_TableLayoutPanel.Controls.Add(DefaultAccountSettings_GroupBox, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Tax_GroupBox, 0, 4);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.Padding = new Padding(3);
        Main_TableLayoutPanel.RowCount = 6;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(527, 424);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // PurchasesAccountSettings_GroupBox
        // 
        PurchasesAccountSettings_GroupBox.AutoSize = true;
        PurchasesAccountSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(PurchasesAccountSettings_GroupBox, 3);
        PurchasesAccountSettings_GroupBox.Controls.Add(tableLayoutPanel2);
        PurchasesAccountSettings_GroupBox.Dock = DockStyle.Fill;
        PurchasesAccountSettings_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        PurchasesAccountSettings_GroupBox.Location = new Point(6, 245);
        PurchasesAccountSettings_GroupBox.Name = "PurchasesAccountSettings_GroupBox";
        PurchasesAccountSettings_GroupBox.Size = new Size(515, 60);
        PurchasesAccountSettings_GroupBox.TabIndex = 10;
        PurchasesAccountSettings_GroupBox.TabStop = false;
        PurchasesAccountSettings_GroupBox.Text = "Purchases Default Account Settings";
        // 
        // tableLayoutPanel2
        // 
        tableLayoutPanel2.AutoSize = true;
        tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel2.ColumnCount = 1;
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanel2.Controls.Add(PurchasesDefaultAccount_ComboBox, 0, 1);
        tableLayoutPanel2.Controls.Add(PurchasesDefaultAccount_Label, 0, 0);
        tableLayoutPanel2.Dock = DockStyle.Fill;
        tableLayoutPanel2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        tableLayoutPanel2.Location = new Point(3, 19);
        tableLayoutPanel2.Name = "tableLayoutPanel2";
        tableLayoutPanel2.RowCount = 2;
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.RowStyles.Add(new RowStyle());
        tableLayoutPanel2.Size = new Size(509, 38);
        tableLayoutPanel2.TabIndex = 2;
        // 
        // PurchasesDefaultAccount_ComboBox
        // 
        PurchasesDefaultAccount_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        PurchasesDefaultAccount_ComboBox.DropDownWidth = 200;
        PurchasesDefaultAccount_ComboBox.FormattingEnabled = true;
        PurchasesDefaultAccount_ComboBox.Location = new Point(3, 14);
        PurchasesDefaultAccount_ComboBox.Margin = new Padding(3, 1, 3, 3);
        PurchasesDefaultAccount_ComboBox.MinimumSize = new Size(120, 0);
        PurchasesDefaultAccount_ComboBox.Name = "PurchasesDefaultAccount_ComboBox";
        PurchasesDefaultAccount_ComboBox.Size = new Size(120, 21);
        PurchasesDefaultAccount_ComboBox.TabIndex = 8;
        // 
        // PurchasesDefaultAccount_Label
        // 
        PurchasesDefaultAccount_Label.AutoSize = true;
        PurchasesDefaultAccount_Label.Location = new Point(0, 0);
        PurchasesDefaultAccount_Label.Margin = new Padding(0);
        PurchasesDefaultAccount_Label.Name = "PurchasesDefaultAccount_Label";
        PurchasesDefaultAccount_Label.Size = new Size(90, 13);
        PurchasesDefaultAccount_Label.TabIndex = 3;
        PurchasesDefaultAccount_Label.Text = "Default Account";
        // 
        // OK_Button
        // 
        OK_Button.Location = new Point(355, 378);
        OK_Button.MinimumSize = new Size(80, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new Size(80, 30);
        OK_Button.TabIndex = 2;
        OK_Button.Text = "&OK";
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Cancel_Button
        // 
        Cancel_Button.Location = new Point(441, 378);
        Cancel_Button.MinimumSize = new Size(80, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(80, 30);
        Cancel_Button.TabIndex = 3;
        Cancel_Button.Text = "&Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Contact_GroupBox
        // 
        Contact_GroupBox.AutoSize = true;
        Contact_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(Contact_GroupBox, 3);
        Contact_GroupBox.Controls.Add(Contact_TableLayoutPanel);
        Contact_GroupBox.Dock = DockStyle.Fill;
        Contact_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        Contact_GroupBox.Location = new Point(6, 6);
        Contact_GroupBox.Name = "Contact_GroupBox";
        Contact_GroupBox.Size = new Size(515, 100);
        Contact_GroupBox.TabIndex = 6;
        Contact_GroupBox.TabStop = false;
        Contact_GroupBox.Text = "Contact Information";
        // 
        // Contact_TableLayoutPanel
        // 
        Contact_TableLayoutPanel.AutoSize = true;
        Contact_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Contact_TableLayoutPanel.ColumnCount = 1;
        Contact_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        Contact_TableLayoutPanel.Controls.Add(ContactName_Label, 0, 0);
        Contact_TableLayoutPanel.Controls.Add(AccountNumber_Label, 0, 2);
        Contact_TableLayoutPanel.Controls.Add(ContactName_TextBox, 0, 1);
        Contact_TableLayoutPanel.Controls.Add(AccountNumber_TextBox, 0, 3);
        Contact_TableLayoutPanel.Dock = DockStyle.Top;
        Contact_TableLayoutPanel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        Contact_TableLayoutPanel.Location = new Point(3, 19);
        Contact_TableLayoutPanel.Name = "Contact_TableLayoutPanel";
        Contact_TableLayoutPanel.RowCount = 4;
        Contact_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Contact_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Contact_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Contact_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Contact_TableLayoutPanel.Size = new Size(509, 78);
        Contact_TableLayoutPanel.TabIndex = 0;
        // 
        // ContactName_Label
        // 
        ContactName_Label.AutoSize = true;
        ContactName_Label.Location = new Point(0, 0);
        ContactName_Label.Margin = new Padding(0);
        ContactName_Label.Name = "ContactName_Label";
        ContactName_Label.Size = new Size(47, 13);
        ContactName_Label.TabIndex = 0;
        ContactName_Label.Text = "Contact";
        // 
        // AccountNumber_Label
        // 
        AccountNumber_Label.AutoSize = true;
        AccountNumber_Label.Location = new Point(0, 39);
        AccountNumber_Label.Margin = new Padding(0);
        AccountNumber_Label.Name = "AccountNumber_Label";
        AccountNumber_Label.Size = new Size(146, 13);
        AccountNumber_Label.TabIndex = 1;
        AccountNumber_Label.Text = "Account Number (optional)";
        // 
        // ContactName_TextBox
        // 
        ContactName_TextBox.Anchor = AnchorStyles.Left;
        ContactName_TextBox.Location = new Point(3, 14);
        ContactName_TextBox.Margin = new Padding(3, 1, 3, 3);
        ContactName_TextBox.MinimumSize = new Size(200, 4);
        ContactName_TextBox.Name = "ContactName_TextBox";
        ContactName_TextBox.Size = new Size(200, 22);
        ContactName_TextBox.TabIndex = 2;
        // 
        // AccountNumber_TextBox
        // 
        AccountNumber_TextBox.Anchor = AnchorStyles.Left;
        AccountNumber_TextBox.Location = new Point(3, 53);
        AccountNumber_TextBox.Margin = new Padding(3, 1, 3, 3);
        AccountNumber_TextBox.MinimumSize = new Size(120, 4);
        AccountNumber_TextBox.Name = "AccountNumber_TextBox";
        AccountNumber_TextBox.Size = new Size(120, 22);
        AccountNumber_TextBox.TabIndex = 3;
        // 
        // PrimaryPerson_GroupBox
        // 
        PrimaryPerson_GroupBox.AutoSize = true;
        PrimaryPerson_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(PrimaryPerson_GroupBox, 3);
        PrimaryPerson_GroupBox.Controls.Add(PrimaryPerson_TableLayoutPanel);
        PrimaryPerson_GroupBox.Dock = DockStyle.Fill;
        PrimaryPerson_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        PrimaryPerson_GroupBox.Location = new Point(6, 112);
        PrimaryPerson_GroupBox.Name = "PrimaryPerson_GroupBox";
        PrimaryPerson_GroupBox.Size = new Size(515, 61);
        PrimaryPerson_GroupBox.TabIndex = 7;
        PrimaryPerson_GroupBox.TabStop = false;
        PrimaryPerson_GroupBox.Text = "Primary Person";
        // 
        // PrimaryPerson_TableLayoutPanel
        // 
        PrimaryPerson_TableLayoutPanel.AutoSize = true;
        PrimaryPerson_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        PrimaryPerson_TableLayoutPanel.ColumnCount = 3;
        PrimaryPerson_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrimaryPerson_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrimaryPerson_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrimaryPerson_TableLayoutPanel.Controls.Add(Email_TextBox, 2, 1);
        PrimaryPerson_TableLayoutPanel.Controls.Add(LastName_TextBox, 1, 1);
        PrimaryPerson_TableLayoutPanel.Controls.Add(FirstName_Label, 0, 0);
        PrimaryPerson_TableLayoutPanel.Controls.Add(Email_Label, 2, 0);
        PrimaryPerson_TableLayoutPanel.Controls.Add(LastName_Label, 1, 0);
        PrimaryPerson_TableLayoutPanel.Controls.Add(FirstName_TextBox, 0, 1);
        PrimaryPerson_TableLayoutPanel.Dock = DockStyle.Fill;
        PrimaryPerson_TableLayoutPanel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        PrimaryPerson_TableLayoutPanel.Location = new Point(3, 19);
        PrimaryPerson_TableLayoutPanel.Name = "PrimaryPerson_TableLayoutPanel";
        PrimaryPerson_TableLayoutPanel.RowCount = 2;
        PrimaryPerson_TableLayoutPanel.RowStyles.Add(new RowStyle());
        PrimaryPerson_TableLayoutPanel.RowStyles.Add(new RowStyle());
        PrimaryPerson_TableLayoutPanel.Size = new Size(509, 39);
        PrimaryPerson_TableLayoutPanel.TabIndex = 0;
        // 
        // Email_TextBox
        // 
        Email_TextBox.Location = new Point(255, 14);
        Email_TextBox.Margin = new Padding(3, 1, 3, 3);
        Email_TextBox.MinimumSize = new Size(250, 4);
        Email_TextBox.Name = "Email_TextBox";
        Email_TextBox.Size = new Size(250, 22);
        Email_TextBox.TabIndex = 6;
        // 
        // LastName_TextBox
        // 
        LastName_TextBox.Location = new Point(129, 14);
        LastName_TextBox.Margin = new Padding(3, 1, 3, 3);
        LastName_TextBox.MinimumSize = new Size(120, 4);
        LastName_TextBox.Name = "LastName_TextBox";
        LastName_TextBox.Size = new Size(120, 22);
        LastName_TextBox.TabIndex = 5;
        // 
        // FirstName_Label
        // 
        FirstName_Label.AutoSize = true;
        FirstName_Label.Location = new Point(0, 0);
        FirstName_Label.Margin = new Padding(0);
        FirstName_Label.Name = "FirstName_Label";
        FirstName_Label.Size = new Size(61, 13);
        FirstName_Label.TabIndex = 1;
        FirstName_Label.Text = "First Name";
        // 
        // Email_Label
        // 
        Email_Label.AutoSize = true;
        Email_Label.Location = new Point(252, 0);
        Email_Label.Margin = new Padding(0);
        Email_Label.Name = "Email_Label";
        Email_Label.Size = new Size(34, 13);
        Email_Label.TabIndex = 2;
        Email_Label.Text = "Email";
        // 
        // LastName_Label
        // 
        LastName_Label.AutoSize = true;
        LastName_Label.Location = new Point(126, 0);
        LastName_Label.Margin = new Padding(0);
        LastName_Label.Name = "LastName_Label";
        LastName_Label.Size = new Size(59, 13);
        LastName_Label.TabIndex = 3;
        LastName_Label.Text = "Last Name";
        // 
        // FirstName_TextBox
        // 
        FirstName_TextBox.Location = new Point(3, 14);
        FirstName_TextBox.Margin = new Padding(3, 1, 3, 3);
        FirstName_TextBox.MinimumSize = new Size(120, 4);
        FirstName_TextBox.Name = "FirstName_TextBox";
        FirstName_TextBox.Size = new Size(120, 22);
        FirstName_TextBox.TabIndex = 4;
        // 
        // DefaultAccountSettings_GroupBox
        // 
        DefaultAccountSettings_GroupBox.AutoSize = true;
        DefaultAccountSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(DefaultAccountSettings_GroupBox, 3);
        DefaultAccountSettings_GroupBox.Controls.Add(SalesAccountSettings_TableLayoutPanel);
        DefaultAccountSettings_GroupBox.Dock = DockStyle.Fill;
        DefaultAccountSettings_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        DefaultAccountSettings_GroupBox.Location = new Point(6, 179);
        DefaultAccountSettings_GroupBox.Name = "DefaultAccountSettings_GroupBox";
        DefaultAccountSettings_GroupBox.Size = new Size(515, 60);
        DefaultAccountSettings_GroupBox.TabIndex = 9;
        DefaultAccountSettings_GroupBox.TabStop = false;
        DefaultAccountSettings_GroupBox.Text = "Sales Default Account Settings";
        // 
        // SalesAccountSettings_TableLayoutPanel
        // 
        SalesAccountSettings_TableLayoutPanel.AutoSize = true;
        SalesAccountSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        SalesAccountSettings_TableLayoutPanel.ColumnCount = 1;
        SalesAccountSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        SalesAccountSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        SalesAccountSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        SalesAccountSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        SalesAccountSettings_TableLayoutPanel.Controls.Add(SalesDefaultAccount_ComboBox, 0, 1);
        SalesAccountSettings_TableLayoutPanel.Controls.Add(SalesDefaultAccount_Label, 0, 0);
        SalesAccountSettings_TableLayoutPanel.Dock = DockStyle.Fill;
        SalesAccountSettings_TableLayoutPanel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        SalesAccountSettings_TableLayoutPanel.Location = new Point(3, 19);
        SalesAccountSettings_TableLayoutPanel.Name = "SalesAccountSettings_TableLayoutPanel";
        SalesAccountSettings_TableLayoutPanel.RowCount = 2;
        SalesAccountSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
        SalesAccountSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
        SalesAccountSettings_TableLayoutPanel.Size = new Size(509, 38);
        SalesAccountSettings_TableLayoutPanel.TabIndex = 2;
        // 
        // SalesDefaultAccount_ComboBox
        // 
        SalesDefaultAccount_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        SalesDefaultAccount_ComboBox.DropDownWidth = 200;
        SalesDefaultAccount_ComboBox.FormattingEnabled = true;
        SalesDefaultAccount_ComboBox.Location = new Point(3, 14);
        SalesDefaultAccount_ComboBox.Margin = new Padding(3, 1, 3, 3);
        SalesDefaultAccount_ComboBox.MinimumSize = new Size(120, 0);
        SalesDefaultAccount_ComboBox.Name = "SalesDefaultAccount_ComboBox";
        SalesDefaultAccount_ComboBox.Size = new Size(120, 21);
        SalesDefaultAccount_ComboBox.TabIndex = 8;
        // 
        // SalesDefaultAccount_Label
        // 
        SalesDefaultAccount_Label.AutoSize = true;
        SalesDefaultAccount_Label.Location = new Point(0, 0);
        SalesDefaultAccount_Label.Margin = new Padding(0);
        SalesDefaultAccount_Label.Name = "SalesDefaultAccount_Label";
        SalesDefaultAccount_Label.Size = new Size(90, 13);
        SalesDefaultAccount_Label.TabIndex = 3;
        SalesDefaultAccount_Label.Text = "Default Account";
        // 
        // Tax_GroupBox
        // 
        Tax_GroupBox.AutoSize = true;
        Tax_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(Tax_GroupBox, 3);
        Tax_GroupBox.Controls.Add(Tax_TableLayoutPanel);
        Tax_GroupBox.Dock = DockStyle.Fill;
        Tax_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
        Tax_GroupBox.Location = new Point(6, 311);
        Tax_GroupBox.Name = "Tax_GroupBox";
        Tax_GroupBox.Size = new Size(515, 61);
        Tax_GroupBox.TabIndex = 8;
        Tax_GroupBox.TabStop = false;
        Tax_GroupBox.Text = "Tax";
        // 
        // Tax_TableLayoutPanel
        // 
        Tax_TableLayoutPanel.AutoSize = true;
        Tax_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Tax_TableLayoutPanel.ColumnCount = 3;
        Tax_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Tax_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Tax_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Tax_TableLayoutPanel.Controls.Add(PurchasesTaxCode_ComboBox, 2, 1);
        Tax_TableLayoutPanel.Controls.Add(TaxNumber_Label, 0, 0);
        Tax_TableLayoutPanel.Controls.Add(PurchasesTaxCode_Label, 2, 0);
        Tax_TableLayoutPanel.Controls.Add(SalesTaxCode_Label, 1, 0);
        Tax_TableLayoutPanel.Controls.Add(TaxNumber_TextBox, 0, 1);
        Tax_TableLayoutPanel.Controls.Add(SalesTaxCode_ComboBox, 1, 1);
        Tax_TableLayoutPanel.Dock = DockStyle.Fill;
        Tax_TableLayoutPanel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        Tax_TableLayoutPanel.Location = new Point(3, 19);
        Tax_TableLayoutPanel.Name = "Tax_TableLayoutPanel";
        Tax_TableLayoutPanel.RowCount = 2;
        Tax_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Tax_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Tax_TableLayoutPanel.Size = new Size(509, 39);
        Tax_TableLayoutPanel.TabIndex = 1;
        // 
        // PurchasesTaxCode_ComboBox
        // 
        PurchasesTaxCode_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        PurchasesTaxCode_ComboBox.FormattingEnabled = true;
        PurchasesTaxCode_ComboBox.Location = new Point(255, 14);
        PurchasesTaxCode_ComboBox.Margin = new Padding(3, 1, 3, 3);
        PurchasesTaxCode_ComboBox.MinimumSize = new Size(120, 0);
        PurchasesTaxCode_ComboBox.Name = "PurchasesTaxCode_ComboBox";
        PurchasesTaxCode_ComboBox.Size = new Size(120, 21);
        PurchasesTaxCode_ComboBox.TabIndex = 6;
        // 
        // TaxNumber_Label
        // 
        TaxNumber_Label.AutoSize = true;
        TaxNumber_Label.Location = new Point(0, 0);
        TaxNumber_Label.Margin = new Padding(0);
        TaxNumber_Label.Name = "TaxNumber_Label";
        TaxNumber_Label.Size = new Size(28, 13);
        TaxNumber_Label.TabIndex = 1;
        TaxNumber_Label.Text = "ABN";
        // 
        // PurchasesTaxCode_Label
        // 
        PurchasesTaxCode_Label.AutoSize = true;
        PurchasesTaxCode_Label.Location = new Point(252, 0);
        PurchasesTaxCode_Label.Margin = new Padding(0);
        PurchasesTaxCode_Label.Name = "PurchasesTaxCode_Label";
        PurchasesTaxCode_Label.Size = new Size(81, 13);
        PurchasesTaxCode_Label.TabIndex = 2;
        PurchasesTaxCode_Label.Text = "Purchases GST";
        // 
        // SalesTaxCode_Label
        // 
        SalesTaxCode_Label.AutoSize = true;
        SalesTaxCode_Label.Location = new Point(126, 0);
        SalesTaxCode_Label.Margin = new Padding(0);
        SalesTaxCode_Label.Name = "SalesTaxCode_Label";
        SalesTaxCode_Label.Size = new Size(56, 13);
        SalesTaxCode_Label.TabIndex = 3;
        SalesTaxCode_Label.Text = "Sales GST";
        // 
        // TaxNumber_TextBox
        // 
        TaxNumber_TextBox.Location = new Point(3, 14);
        TaxNumber_TextBox.Margin = new Padding(3, 1, 3, 3);
        TaxNumber_TextBox.MinimumSize = new Size(120, 4);
        TaxNumber_TextBox.Name = "TaxNumber_TextBox";
        TaxNumber_TextBox.Size = new Size(120, 22);
        TaxNumber_TextBox.TabIndex = 4;
        // 
        // SalesTaxCode_ComboBox
        // 
        SalesTaxCode_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        SalesTaxCode_ComboBox.FormattingEnabled = true;
        SalesTaxCode_ComboBox.Location = new Point(129, 14);
        SalesTaxCode_ComboBox.Margin = new Padding(3, 1, 3, 3);
        SalesTaxCode_ComboBox.MinimumSize = new Size(120, 0);
        SalesTaxCode_ComboBox.Name = "SalesTaxCode_ComboBox";
        SalesTaxCode_ComboBox.Size = new Size(120, 21);
        SalesTaxCode_ComboBox.TabIndex = 5;
        // 
        // Contact_Form
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ClientSize = new Size(527, 424);
        Controls.Add(Main_TableLayoutPanel);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon = (Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "Contact_Form";
        Text = "New Contact";
        Shown += NewContact_Form_Shown;
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        PurchasesAccountSettings_GroupBox.ResumeLayout(false);
        PurchasesAccountSettings_GroupBox.PerformLayout();
        tableLayoutPanel2.ResumeLayout(false);
        tableLayoutPanel2.PerformLayout();
        Contact_GroupBox.ResumeLayout(false);
        Contact_GroupBox.PerformLayout();
        Contact_TableLayoutPanel.ResumeLayout(false);
        Contact_TableLayoutPanel.PerformLayout();
        PrimaryPerson_GroupBox.ResumeLayout(false);
        PrimaryPerson_GroupBox.PerformLayout();
        PrimaryPerson_TableLayoutPanel.ResumeLayout(false);
        PrimaryPerson_TableLayoutPanel.PerformLayout();
        DefaultAccountSettings_GroupBox.ResumeLayout(false);
        DefaultAccountSettings_GroupBox.PerformLayout();
        SalesAccountSettings_TableLayoutPanel.ResumeLayout(false);
        SalesAccountSettings_TableLayoutPanel.PerformLayout();
        Tax_GroupBox.ResumeLayout(false);
        Tax_GroupBox.PerformLayout();
        Tax_TableLayoutPanel.ResumeLayout(false);
        Tax_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private TableLayoutPanel Main_TableLayoutPanel;
    private Button OK_Button;
    private Button Cancel_Button;
    private GroupBox Contact_GroupBox;
    private TableLayoutPanel Contact_TableLayoutPanel;
    private Label ContactName_Label;
    private Label AccountNumber_Label;
    private TextBox ContactName_TextBox;
    private TextBox AccountNumber_TextBox;
    private GroupBox PrimaryPerson_GroupBox;
    private TableLayoutPanel PrimaryPerson_TableLayoutPanel;
    private Label FirstName_Label;
    private Label Email_Label;
    private Label LastName_Label;
    private TextBox Email_TextBox;
    private TextBox LastName_TextBox;
    private TextBox FirstName_TextBox;
    private GroupBox Tax_GroupBox;
    private TableLayoutPanel Tax_TableLayoutPanel;
    private ComboBox PurchasesTaxCode_ComboBox;
    private Label TaxNumber_Label;
    private Label PurchasesTaxCode_Label;
    private Label SalesTaxCode_Label;
    private TextBox TaxNumber_TextBox;
    private ComboBox SalesTaxCode_ComboBox;
    private GroupBox DefaultAccountSettings_GroupBox;
    private TableLayoutPanel SalesAccountSettings_TableLayoutPanel;
    private ComboBox SalesDefaultAccount_ComboBox;
    private GroupBox PurchasesAccountSettings_GroupBox;
    private TableLayoutPanel tableLayoutPanel2;
    private ComboBox PurchasesDefaultAccount_ComboBox;
    private Label PurchasesDefaultAccount_Label;
    private Label SalesDefaultAccount_Label;
}
