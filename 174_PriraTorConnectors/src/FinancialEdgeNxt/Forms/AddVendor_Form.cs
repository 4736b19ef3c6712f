/*
 * A modal WinForms dialog collects a vendor's name, customer number, type, status and payment
 * defaults, then creates the vendor through the accounts payable client. Callers open it with
 * ShowDialog, which stores the context and client, resets the new id and has the window manager
 * show the form with SetupForm as its init callback to fill the combo boxes. Save runs
 * ValidateFields, then CreateVendor builds the request from the controls, awaits the API, keeps
 * the returned record id and closes with OK. After the modal call returns, ShowDialog hands that
 * id out; Cancel closes with Cancel and leaves it at zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms;

public class AddVendor_Form : Form {
  /// <summary>
  /// Pairs display text with an enum value: the combo boxes show Name through DisplayMember, and
  /// CreateVendor casts Value back to the matching enum type.
  /// </summary>
  [System.Reflection.Obfuscation]
  private class ComboBoxItem {
    public ComboBoxItem(string name, object value) {
      this.Name = name;
      this.Value = value;
    }

    public string Name {
      get;
    }

    public object Value {
      get;
    }
  }

  #region Instance Fields

  /// <summary>
  /// Set by ShowDialog; CreateVendor needs it for its logger, so the form has to be opened through
  /// ShowDialog.
  /// </summary>
  IContext _context;

  AccountsPayableClient _accountsPayableApi;

  /// <summary>
  /// Reset to 0 on every ShowDialog call and set only after a successful create, so it stays 0 on
  /// cancel or failure.
  /// </summary>
  int _newVendorId;

  #endregion Instance Fields

  #region Constructors

  public AddVendor_Form() {
    InitializeComponent();
  }

  #endregion Constructors

  #region Event Handlers

  void Save_Button_Click(object sender, EventArgs e) {
    if (ValidateFields()) {
      CreateVendor();
    }
  }

  void Cancel_Button_Click(object sender, EventArgs e) {
    this.DialogResult = DialogResult.Cancel;

    this.Close();
  }

  #endregion Event Handlers

  #region Methods

  /// <summary>
  /// The owner handle and CenterParent place the dialog over its parent window, and SetupForm runs
  /// as the window_init callback instead of in the constructor.
  /// </summary>
  internal DialogResult ShowDialog(IContext context, AccountsPayableClient accounts_payable_api, nint owner_handle, out int vendor_id) {
    _context = context;
    _accountsPayableApi = accounts_payable_api;
    _newVendorId = 0;

    var window_manager = context.GetService<IWindowManager>();

    var result = window_manager.ShowDialog(
      this,
      owner_handle,
      WindowStartupLocation.CenterParent,
      window_init: SetupForm);

    // Read only after the modal call has returned, so it holds whatever CreateVendor stored before
    // closing.
    vendor_id = _newVendorId;

    return result;
  }

  /// <summary>
  /// Defaults are Organization, Active, Check and the second payment option, one payment for all
  /// invoices. Each SelectedItem is set after its DataSource, because the items only exist in the
  /// box once the list is bound.
  /// </summary>
  public bool SetupForm() {
    Individual_RadioButton.Checked = false;
    Organization_RadioButton.Checked = true;

    var vendor_status_items = new List<ComboBoxItem>();
    vendor_status_items.Add(new ComboBoxItem("Active", CreateVendorVendorStatus.Active));
    vendor_status_items.Add(new ComboBoxItem("Inactive", CreateVendorVendorStatus.Inactive));
    vendor_status_items.Add(new ComboBoxItem("On hold", CreateVendorVendorStatus.OnHold));
    Status_ComboBox.DisplayMember = "Name";
    Status_ComboBox.DataSource = vendor_status_items;
    Status_ComboBox.SelectedItem = vendor_status_items[0];

    var payment_method_items = new List<ComboBoxItem>();
    payment_method_items.Add(new ComboBoxItem("Check", VendorPaymentDefaultPaymentMethod.CHECK));
    payment_method_items.Add(new ComboBoxItem("Electronic funds transfer", VendorPaymentDefaultPaymentMethod.EFT));
    payment_method_items.Add(new ComboBoxItem("Bank draft", VendorPaymentDefaultPaymentMethod.BANKDRAFT));
    PaymentMethod_ComboBox.DisplayMember = "Name";
    PaymentMethod_ComboBox.DataSource = payment_method_items;
    PaymentMethod_ComboBox.SelectedItem = payment_method_items[0];

    var payment_option_items = new List<ComboBoxItem>();
    payment_option_items.Add(new ComboBoxItem("One payment per invoice", VendorPaymentDefaultPaymentOption.ONEPERINVOICE));
    payment_option_items.Add(new ComboBoxItem("One payment for all invoices", VendorPaymentDefaultPaymentOption.ONEFORALL));
    PaymentOption_ComboBox.DisplayMember = "Name";
    PaymentOption_ComboBox.DataSource = payment_option_items;
    PaymentOption_ComboBox.SelectedItem = payment_option_items[1];

    return true;
  }

  /// <summary>
  /// Hides the warning first, so a name corrected since the last Save clears it. Only an empty
  /// string fails; a name made of spaces passes.
  /// </summary>
  public bool ValidateFields() {
    VendorNameRequired_Label.Visible = false;
    if (string.IsNullOrEmpty(VendorName_TextBox.Text)) {
      VendorNameRequired_Label.Visible = true;
      VendorName_TextBox.Focus();
      return false;
    }

    return true;
  }

  /// <summary>
  /// The whole body is wrapped in try/catch because async void gives the click handler nothing to
  /// await or catch. The form is disabled while the request runs, which blocks a second Save.
  /// </summary>
  public async void CreateVendor() {
    this.Enabled = false;
    this.UseWaitCursor = true;
    Cursor.Current = Cursors.WaitCursor;

    try {
      var create_vendor = new CreateVendor();
      create_vendor.VendorName = this.VendorName_TextBox.Text;
      create_vendor.CustomerNumber = this.CustomerNumber_TextBox.Text;
      create_vendor.VendorType = this.Individual_RadioButton.Checked ? CreateVendorVendorType.INDIVIDUAL : CreateVendorVendorType.ORGANIZATION;
      // These casts rely on SetupForm having bound ComboBoxItem lists with values of exactly these
      // enum types.
      create_vendor.VendorStatus = (CreateVendorVendorStatus)((ComboBoxItem)this.Status_ComboBox.SelectedItem).Value;

      create_vendor.VendorPaymentDefault = new VendorPaymentDefault();
      create_vendor.VendorPaymentDefault.PaymentMethod = (VendorPaymentDefaultPaymentMethod)((ComboBoxItem)this.PaymentMethod_ComboBox.SelectedItem).Value;
      create_vendor.VendorPaymentDefault.PaymentOption = (VendorPaymentDefaultPaymentOption)((ComboBoxItem)this.PaymentOption_ComboBox.SelectedItem).Value;

      _context.Logger.LogInformation("Creating vendor: VendorName=" + create_vendor.VendorName + " CustomerNumber=" + create_vendor.CustomerNumber);

      var result = await _accountsPayableApi.CreateVendorAsync(create_vendor);

      _context.Logger.LogInformation($"Successfully created vendor. Id={result.RecordId}");

      // RecordId is read through Value, so a response without an id throws and is handled by the
      // catch with the dialog still open.
      _newVendorId = result.RecordId.Value;

      this.DialogResult = DialogResult.OK;
      this.Close();
    }
    catch (Exception ex) {
      _context.Logger.LogWarning(ex, ex.ToString());
      MessageBox.Show("Create vendor failed - " + ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    finally {
      // Runs on both paths and restores the form and cursor; after success this happens once Close
      // has already been requested.
      this.Enabled = true;
      this.UseWaitCursor = false;
      Cursor.Current = Cursors.Default;
    }
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing) {
    if (disposing && (components != null)) {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Windows Form Designer generated code

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  void InitializeComponent() {
    components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddVendor_Form));
    Main_TableLayoutPanel = new TableLayoutPanel();
    General_GroupBox = new GroupBox();
    General_TableLayoutPanel = new TableLayoutPanel();
    VendorName_Label = new Label();
    VendorType_Label = new Label();
    VendorName_TextBox = new TextBox();
    Individual_RadioButton = new RadioButton();
    Organization_RadioButton = new RadioButton();
    Status_Label = new Label();
    Status_ComboBox = new ComboBox();
    VendorNameRequired_Label = new Label();
    CustomerNumber_Label = new Label();
    CustomerNumber_TextBox = new TextBox();
    PaymentDefaults_GroupBox = new GroupBox();
    PaymentDefaults_TableLayoutPanel = new TableLayoutPanel();
    PaymentMethod_Label = new Label();
    PaymentOption_Label = new Label();
    PaymentMethod_ComboBox = new ComboBox();
    PaymentOption_ComboBox = new ComboBox();
    Buttons_TableLayoutPanel = new TableLayoutPanel();
    Save_Button = new Button();
    Cancel_Button = new Button();
    toolTip1 = new ToolTip(components);
    Main_TableLayoutPanel.SuspendLayout();
    General_GroupBox.SuspendLayout();
    General_TableLayoutPanel.SuspendLayout();
    PaymentDefaults_GroupBox.SuspendLayout();
    PaymentDefaults_TableLayoutPanel.SuspendLayout();
    Buttons_TableLayoutPanel.SuspendLayout();
    SuspendLayout();
    // 
    // Main_TableLayoutPanel
    // 
    Main_TableLayoutPanel.ColumnCount = 1;
    Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
    Main_TableLayoutPanel.Controls.Add(General_GroupBox, 0, 0);
    Main_TableLayoutPanel.Controls.Add(PaymentDefaults_GroupBox, 0, 1);
    Main_TableLayoutPanel.Controls.Add(Buttons_TableLayoutPanel, 0, 2);
    Main_TableLayoutPanel.Dock = DockStyle.Fill;
    Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
    Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
    Main_TableLayoutPanel.RowCount = 3;
    Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
    Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
    Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
    Main_TableLayoutPanel.Size = new System.Drawing.Size(634, 468);
    Main_TableLayoutPanel.TabIndex = 0;
    // 
    // General_GroupBox
    // 
    General_GroupBox.AutoSize = true;
    General_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    General_GroupBox.Controls.Add(General_TableLayoutPanel);
    General_GroupBox.Dock = DockStyle.Top;
    General_GroupBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
    General_GroupBox.Location = new System.Drawing.Point(3, 3);
    General_GroupBox.Name = "General_GroupBox";
    General_GroupBox.Size = new System.Drawing.Size(628, 258);
    General_GroupBox.TabIndex = 0;
    General_GroupBox.TabStop = false;
    General_GroupBox.Text = "General";
    // 
    // General_TableLayoutPanel
    // 
    General_TableLayoutPanel.AutoSize = true;
    General_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    General_TableLayoutPanel.ColumnCount = 2;
    General_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
    General_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
    General_TableLayoutPanel.Controls.Add(VendorName_Label, 0, 0);
    General_TableLayoutPanel.Controls.Add(VendorType_Label, 0, 3);
    General_TableLayoutPanel.Controls.Add(VendorName_TextBox, 0, 1);
    General_TableLayoutPanel.Controls.Add(Individual_RadioButton, 0, 4);
    General_TableLayoutPanel.Controls.Add(Organization_RadioButton, 0, 5);
    General_TableLayoutPanel.Controls.Add(Status_Label, 0, 8);
    General_TableLayoutPanel.Controls.Add(Status_ComboBox, 0, 9);
    General_TableLayoutPanel.Controls.Add(VendorNameRequired_Label, 0, 2);
    General_TableLayoutPanel.Controls.Add(CustomerNumber_Label, 0, 6);
    General_TableLayoutPanel.Controls.Add(CustomerNumber_TextBox, 0, 7);
    General_TableLayoutPanel.Dock = DockStyle.Top;
    General_TableLayoutPanel.Location = new System.Drawing.Point(3, 19);
    General_TableLayoutPanel.Name = "General_TableLayoutPanel";
    General_TableLayoutPanel.RowCount = 10;
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.RowStyles.Add(new RowStyle());
    General_TableLayoutPanel.Size = new System.Drawing.Size(622, 236);
    General_TableLayoutPanel.TabIndex = 0;
    // 
    // VendorName_Label
    // 
    VendorName_Label.Anchor = AnchorStyles.Left;
    VendorName_Label.AutoSize = true;
    VendorName_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    VendorName_Label.Location = new System.Drawing.Point(3, 3);
    VendorName_Label.Margin = new Padding(3, 3, 3, 0);
    VendorName_Label.Name = "VendorName_Label";
    VendorName_Label.Size = new System.Drawing.Size(85, 15);
    VendorName_Label.TabIndex = 0;
    VendorName_Label.Text = "Vendor name *";
    // 
    // VendorType_Label
    // 
    VendorType_Label.Anchor = AnchorStyles.Left;
    VendorType_Label.AutoSize = true;
    VendorType_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    VendorType_Label.Location = new System.Drawing.Point(3, 69);
    VendorType_Label.Margin = new Padding(3, 7, 3, 0);
    VendorType_Label.Name = "VendorType_Label";
    VendorType_Label.Size = new System.Drawing.Size(70, 15);
    VendorType_Label.TabIndex = 3;
    VendorType_Label.Text = "Vendor type";
    // 
    // VendorName_TextBox
    // 
    General_TableLayoutPanel.SetColumnSpan(VendorName_TextBox, 2);
    VendorName_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    VendorName_TextBox.Location = new System.Drawing.Point(3, 21);
    VendorName_TextBox.MaximumSize = new System.Drawing.Size(349, 50);
    VendorName_TextBox.MaxLength = 50;
    VendorName_TextBox.Name = "VendorName_TextBox";
    VendorName_TextBox.Size = new System.Drawing.Size(349, 23);
    VendorName_TextBox.TabIndex = 1;
    toolTip1.SetToolTip(VendorName_TextBox, "Vendor legal name");
    // 
    // Individual_RadioButton
    // 
    Individual_RadioButton.AutoSize = true;
    Individual_RadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    Individual_RadioButton.Location = new System.Drawing.Point(3, 87);
    Individual_RadioButton.Name = "Individual_RadioButton";
    Individual_RadioButton.Size = new System.Drawing.Size(77, 19);
    Individual_RadioButton.TabIndex = 4;
    Individual_RadioButton.TabStop = true;
    Individual_RadioButton.Text = "Individual";
    Individual_RadioButton.UseVisualStyleBackColor = true;
    // 
    // Organization_RadioButton
    // 
    Organization_RadioButton.AutoSize = true;
    Organization_RadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    Organization_RadioButton.Location = new System.Drawing.Point(3, 112);
    Organization_RadioButton.Name = "Organization_RadioButton";
    Organization_RadioButton.Size = new System.Drawing.Size(93, 19);
    Organization_RadioButton.TabIndex = 5;
    Organization_RadioButton.TabStop = true;
    Organization_RadioButton.Text = "Organization";
    Organization_RadioButton.UseVisualStyleBackColor = true;
    // 
    // Status_Label
    // 
    Status_Label.Anchor = AnchorStyles.Left;
    Status_Label.AutoSize = true;
    Status_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    Status_Label.Location = new System.Drawing.Point(3, 192);
    Status_Label.Margin = new Padding(3, 7, 3, 0);
    Status_Label.Name = "Status_Label";
    Status_Label.Size = new System.Drawing.Size(47, 15);
    Status_Label.TabIndex = 8;
    Status_Label.Text = "Status *";
    // 
    // Status_ComboBox
    // 
    Status_ComboBox.BackColor = System.Drawing.SystemColors.Window;
    Status_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
    Status_ComboBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    Status_ComboBox.FormattingEnabled = true;
    Status_ComboBox.Location = new System.Drawing.Point(3, 210);
    Status_ComboBox.MaximumSize = new System.Drawing.Size(291, 0);
    Status_ComboBox.Name = "Status_ComboBox";
    Status_ComboBox.Size = new System.Drawing.Size(273, 23);
    Status_ComboBox.TabIndex = 9;
    // 
    // VendorNameRequired_Label
    // 
    VendorNameRequired_Label.AutoSize = true;
    VendorNameRequired_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    VendorNameRequired_Label.ForeColor = System.Drawing.Color.Red;
    VendorNameRequired_Label.Location = new System.Drawing.Point(3, 47);
    VendorNameRequired_Label.Name = "VendorNameRequired_Label";
    VendorNameRequired_Label.Size = new System.Drawing.Size(90, 15);
    VendorNameRequired_Label.TabIndex = 2;
    VendorNameRequired_Label.Text = "Field is required";
    VendorNameRequired_Label.Visible = false;
    // 
    // CustomerNumber_Label
    // 
    CustomerNumber_Label.Anchor = AnchorStyles.Left;
    CustomerNumber_Label.AutoSize = true;
    CustomerNumber_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    CustomerNumber_Label.Location = new System.Drawing.Point(3, 141);
    CustomerNumber_Label.Margin = new Padding(3, 7, 3, 0);
    CustomerNumber_Label.Name = "CustomerNumber_Label";
    CustomerNumber_Label.Size = new System.Drawing.Size(104, 15);
    CustomerNumber_Label.TabIndex = 6;
    CustomerNumber_Label.Text = "Customer number";
    // 
    // CustomerNumber_TextBox
    // 
    CustomerNumber_TextBox.Dock = DockStyle.Fill;
    CustomerNumber_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    CustomerNumber_TextBox.Location = new System.Drawing.Point(3, 159);
    CustomerNumber_TextBox.MaximumSize = new System.Drawing.Size(291, 30);
    CustomerNumber_TextBox.MaxLength = 20;
    CustomerNumber_TextBox.Name = "CustomerNumber_TextBox";
    CustomerNumber_TextBox.Size = new System.Drawing.Size(291, 23);
    CustomerNumber_TextBox.TabIndex = 7;
    toolTip1.SetToolTip(CustomerNumber_TextBox, "Your customer number");
    // 
    // PaymentDefaults_GroupBox
    // 
    PaymentDefaults_GroupBox.AutoSize = true;
    PaymentDefaults_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    PaymentDefaults_GroupBox.Controls.Add(PaymentDefaults_TableLayoutPanel);
    PaymentDefaults_GroupBox.Dock = DockStyle.Top;
    PaymentDefaults_GroupBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
    PaymentDefaults_GroupBox.Location = new System.Drawing.Point(3, 267);
    PaymentDefaults_GroupBox.Name = "PaymentDefaults_GroupBox";
    PaymentDefaults_GroupBox.Size = new System.Drawing.Size(628, 119);
    PaymentDefaults_GroupBox.TabIndex = 1;
    PaymentDefaults_GroupBox.TabStop = false;
    PaymentDefaults_GroupBox.Text = "Payment Defaults";
    // 
    // PaymentDefaults_TableLayoutPanel
    // 
    PaymentDefaults_TableLayoutPanel.AutoSize = true;
    PaymentDefaults_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    PaymentDefaults_TableLayoutPanel.ColumnCount = 2;
    PaymentDefaults_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
    PaymentDefaults_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
    PaymentDefaults_TableLayoutPanel.Controls.Add(PaymentMethod_Label, 0, 0);
    PaymentDefaults_TableLayoutPanel.Controls.Add(PaymentOption_Label, 0, 2);
    PaymentDefaults_TableLayoutPanel.Controls.Add(PaymentMethod_ComboBox, 0, 1);
    PaymentDefaults_TableLayoutPanel.Controls.Add(PaymentOption_ComboBox, 0, 3);
    PaymentDefaults_TableLayoutPanel.Dock = DockStyle.Top;
    PaymentDefaults_TableLayoutPanel.Location = new System.Drawing.Point(3, 19);
    PaymentDefaults_TableLayoutPanel.Name = "PaymentDefaults_TableLayoutPanel";
    PaymentDefaults_TableLayoutPanel.RowCount = 4;
    PaymentDefaults_TableLayoutPanel.RowStyles.Add(new RowStyle());
    PaymentDefaults_TableLayoutPanel.RowStyles.Add(new RowStyle());
    PaymentDefaults_TableLayoutPanel.RowStyles.Add(new RowStyle());
    PaymentDefaults_TableLayoutPanel.RowStyles.Add(new RowStyle());
    PaymentDefaults_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
    PaymentDefaults_TableLayoutPanel.Size = new System.Drawing.Size(622, 97);
    PaymentDefaults_TableLayoutPanel.TabIndex = 0;
    // 
    // PaymentMethod_Label
    // 
    PaymentMethod_Label.Anchor = AnchorStyles.Left;
    PaymentMethod_Label.AutoSize = true;
    PaymentMethod_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    PaymentMethod_Label.Location = new System.Drawing.Point(3, 3);
    PaymentMethod_Label.Margin = new Padding(3, 3, 3, 0);
    PaymentMethod_Label.Name = "PaymentMethod_Label";
    PaymentMethod_Label.Size = new System.Drawing.Size(107, 15);
    PaymentMethod_Label.TabIndex = 0;
    PaymentMethod_Label.Text = "Payment method *";
    // 
    // PaymentOption_Label
    // 
    PaymentOption_Label.Anchor = AnchorStyles.Left;
    PaymentOption_Label.AutoSize = true;
    PaymentOption_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    PaymentOption_Label.Location = new System.Drawing.Point(3, 53);
    PaymentOption_Label.Margin = new Padding(3, 6, 3, 0);
    PaymentOption_Label.Name = "PaymentOption_Label";
    PaymentOption_Label.Size = new System.Drawing.Size(100, 15);
    PaymentOption_Label.TabIndex = 2;
    PaymentOption_Label.Text = "Payment option *";
    // 
    // PaymentMethod_ComboBox
    // 
    PaymentMethod_ComboBox.BackColor = System.Drawing.SystemColors.Window;
    PaymentMethod_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
    PaymentMethod_ComboBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    PaymentMethod_ComboBox.FormattingEnabled = true;
    PaymentMethod_ComboBox.Location = new System.Drawing.Point(3, 21);
    PaymentMethod_ComboBox.MaximumSize = new System.Drawing.Size(291, 0);
    PaymentMethod_ComboBox.Name = "PaymentMethod_ComboBox";
    PaymentMethod_ComboBox.Size = new System.Drawing.Size(273, 23);
    PaymentMethod_ComboBox.TabIndex = 1;
    // 
    // PaymentOption_ComboBox
    // 
    PaymentOption_ComboBox.BackColor = System.Drawing.SystemColors.Window;
    PaymentOption_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
    PaymentOption_ComboBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    PaymentOption_ComboBox.FormattingEnabled = true;
    PaymentOption_ComboBox.Location = new System.Drawing.Point(3, 71);
    PaymentOption_ComboBox.MaximumSize = new System.Drawing.Size(291, 0);
    PaymentOption_ComboBox.Name = "PaymentOption_ComboBox";
    PaymentOption_ComboBox.Size = new System.Drawing.Size(273, 23);
    PaymentOption_ComboBox.TabIndex = 3;
    // 
    // Buttons_TableLayoutPanel
    // 
    Buttons_TableLayoutPanel.AutoSize = true;
    Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    Buttons_TableLayoutPanel.ColumnCount = 3;
    Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
    Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
    Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
    Buttons_TableLayoutPanel.Controls.Add(Save_Button, 1, 0);
    Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 2, 0);
    Buttons_TableLayoutPanel.Dock = DockStyle.Bottom;
    Buttons_TableLayoutPanel.Location = new System.Drawing.Point(3, 424);
    Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
    Buttons_TableLayoutPanel.RowCount = 1;
    Buttons_TableLayoutPanel.RowStyles.Add(new RowStyle());
    Buttons_TableLayoutPanel.Size = new System.Drawing.Size(628, 41);
    Buttons_TableLayoutPanel.TabIndex = 2;
    // 
    // Save_Button
    // 
    Save_Button.Anchor = AnchorStyles.None;
    Save_Button.AutoSize = true;
    Save_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    Save_Button.Location = new System.Drawing.Point(433, 3);
    Save_Button.MinimumSize = new System.Drawing.Size(93, 35);
    Save_Button.Name = "Save_Button";
    Save_Button.Size = new System.Drawing.Size(93, 35);
    Save_Button.TabIndex = 0;
    Save_Button.Text = "&Save";
    Save_Button.UseVisualStyleBackColor = true;
    Save_Button.Click += Save_Button_Click;
    // 
    // Cancel_Button
    // 
    Cancel_Button.Anchor = AnchorStyles.None;
    Cancel_Button.AutoSize = true;
    Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    Cancel_Button.Location = new System.Drawing.Point(532, 3);
    Cancel_Button.MinimumSize = new System.Drawing.Size(93, 35);
    Cancel_Button.Name = "Cancel_Button";
    Cancel_Button.Size = new System.Drawing.Size(93, 35);
    Cancel_Button.TabIndex = 1;
    Cancel_Button.Text = "&Cancel";
    Cancel_Button.UseVisualStyleBackColor = true;
    Cancel_Button.Click += Cancel_Button_Click;
    // 
    // AddVendor_Form
    // 
    AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    AutoSize = true;
    ClientSize = new System.Drawing.Size(634, 468);
    Controls.Add(Main_TableLayoutPanel);
    Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
    Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
    Name = "AddVendor_Form";
    Text = "Add Vendor";
    Main_TableLayoutPanel.ResumeLayout(false);
    Main_TableLayoutPanel.PerformLayout();
    General_GroupBox.ResumeLayout(false);
    General_GroupBox.PerformLayout();
    General_TableLayoutPanel.ResumeLayout(false);
    General_TableLayoutPanel.PerformLayout();
    PaymentDefaults_GroupBox.ResumeLayout(false);
    PaymentDefaults_GroupBox.PerformLayout();
    PaymentDefaults_TableLayoutPanel.ResumeLayout(false);
    PaymentDefaults_TableLayoutPanel.PerformLayout();
    Buttons_TableLayoutPanel.ResumeLayout(false);
    Buttons_TableLayoutPanel.PerformLayout();
    ResumeLayout(false);
  }

  System.ComponentModel.IContainer components;
  TableLayoutPanel Main_TableLayoutPanel;
  GroupBox General_GroupBox;
  TableLayoutPanel General_TableLayoutPanel;
  Label VendorName_Label;
  Label VendorType_Label;
  TextBox VendorName_TextBox;
  ToolTip toolTip1;
  Label CustomerNumber_Label;
  RadioButton Individual_RadioButton;
  RadioButton Organization_RadioButton;
  Label Status_Label;
  TextBox CustomerNumber_TextBox;
  ComboBox Status_ComboBox;
  GroupBox PaymentDefaults_GroupBox;
  TableLayoutPanel PaymentDefaults_TableLayoutPanel;
  TableLayoutPanel Buttons_TableLayoutPanel;
  Button Save_Button;
  Button Cancel_Button;
  Label PaymentMethod_Label;
  Label PaymentOption_Label;
  ComboBox PaymentMethod_ComboBox;
  ComboBox PaymentOption_ComboBox;
  Label VendorNameRequired_Label;

  #endregion Windows Form Designer generated code

  #endregion Methods
}
