/*
 * Collects a new contact's details in a modal dialog, creates the contact through the Xero client
 * and hands the created contact back to the caller. ShowDialog stores the context and client in
 * fields before the window manager shows the form. The Shown handler then disables the form and
 * fills the four combo boxes from the client's accounts and tax rates. The OK handler builds a
 * Contact from the controls and sends it with CreateContactAsync, and it closes with OK only when
 * that call succeeds. ShowDialog must be the entry point, because both handlers read the fields it
 * sets.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Service;
// The desktop SDK's types, where the service SDK's namespace is imported too.
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;
using ISetting = PriraTor.Connectors.Sdk.Client.ISetting;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Integrations.Authentication.Abstractions.Clients;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Api;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Forms;

internal partial class Contact_Form : Form
{
    /// <summary>
    /// Assigned only in ShowDialog; the Shown and Click handlers dereference these, so the form
    /// must not be shown any other way.
    /// </summary>
    private IContext    _context;
    private XeroClient? _client;
    /// <summary>
    /// Filled only by a successful OK click. ShowDialog resets it before each showing, so a contact
    /// from an earlier run is never returned.
    /// </summary>
    private Contact?    _newContact;

    public Contact_Form()
    {
        InitializeComponent();
    }

    #region Public members

    /// <summary>
    ///     Displays this form as a modal dialog.
    /// </summary>
    /// <param name="context">The PriraTor connector context.</param>
    /// <param name="position_setting">The setting used to store/retrieve the modal's size and position between sessions.</param>
    /// <param name="owner_handle">A window to which the modal is assigned. Useful when multiple windows are being displayed.</param>
    /// <param name="contact_info">
    ///     After the modal has returned, this will contain either the value(s)/object(s) created using the contents of the form.
    ///     If the modal is cancelled, this will be <see langword="null"/>.
    /// </param>
    /// <returns>A <see cref="DialogResult"/> indicating whether the form modal was cancelled or dismissed successfully.</returns>
    public DialogResult ShowDialog(IContext context, ISetting position_setting, nint owner_handle, XeroClient? client, out Contact? contact_info)
    {
        _context = context;
        _client = client;

        contact_info = null;
        _newContact = null;

        DialogResult modal_result = _context.GetService<IWindowManager>().ShowDialog(this, position_setting, owner_handle);

        if (modal_result == DialogResult.OK)
        {
            contact_info = _newContact;
        }

        return modal_result;
    }

    #endregion

    #region Private members

    /// <summary>
    ///     Loads the accounts and tax rates into the combo boxes.
    /// </summary>
    private void SetupForm()
    {
        try
        {
            // Blocks the UI thread while the call runs; the Shown handler has already disabled the
            // form. If this or the tax-rate call throws, the warning is logged and any boxes not
            // yet bound stay empty.
            var accounts = _client!.GetAccountsAsync()
                                   .GetAwaiter()
                                   .GetResult();

            // "(None)" comes first with a null value, so choosing it sends no code. The query is
            // lazy, and each bind call builds its own list, so the sales and purchases boxes get
            // separate lists and select independently.
            var account_combo_items  = CreateNoneComboItems().Concat(accounts.Select(AccountToComboItem));

            BindComboBoxItemList(account_combo_items, SalesDefaultAccount_ComboBox);
            BindComboBoxItemList(account_combo_items, PurchasesDefaultAccount_ComboBox);

            var tax_rates = _client!.GetTaxRatesAsync()
                                    .GetAwaiter()
                                    .GetResult();

            var tax_rate_combo_items = CreateNoneComboItems().Concat(tax_rates.Select(TaxRateToComboItem));

            BindComboBoxItemList(tax_rate_combo_items, SalesTaxCode_ComboBox);
            BindComboBoxItemList(tax_rate_combo_items, PurchasesTaxCode_ComboBox);
        }
        catch (Exception ex)
        {
            _context.Logger
                    .LogWarning(ex, ex.ToString());
        }
    }

    private static void BindComboBoxItemList(IEnumerable<ComboBoxItem> source, ComboBox target)
    {
        // These strings must match ComboBoxItem's property names, and they are set before
        // DataSource.
        target.DisplayMember = "Name";
        target.ValueMember = "Value";
        target.DataSource = source.ToList();
    }

    private static IEnumerable<ComboBoxItem> CreateNoneComboItems()
    {
        yield return new() { Name = "(None)", Value = null };
    }

    private static ComboBoxItem AccountToComboItem(Account account)
    {
        // For example, code "200" named "Sales" displays as "200 - Sales" and stores "200".
        return new() { Name = $"{account.Code} - {account.Name}", Value = account.Code };
    }

    private static ComboBoxItem TaxRateToComboItem(TaxRate tax_rate)
    {
        // The stored TaxType is what OK_Button_Click sends as the receivable or payable tax type.
        return new() { Name = tax_rate.Name, Value = tax_rate.TaxType };
    }

    #endregion

    private async void OK_Button_Click(object sender, EventArgs e)
    {
        // Disabled while the request is in flight so a second click cannot send a duplicate
        // create; finally re-enables it on every outcome.
        OK_Button.Enabled = false;
        try
        {
            var contact = new Contact
            {
                Name                       = ContactName_TextBox.Text,
                AccountNumber              = AccountNumber_TextBox.Text,
                FirstName                  = FirstName_TextBox.Text,
                LastName                   = LastName_TextBox.Text,
                EmailAddress               = Email_TextBox.Text,
                SalesDefaultAccountCode    = (string?)SalesDefaultAccount_ComboBox.SelectedValue,
                PurchasesDefaultAccountCode = (string?)PurchasesDefaultAccount_ComboBox.SelectedValue,
                TaxNumber                  = TaxNumber_TextBox.Text,
                AccountsReceivableTaxType  = (string?)SalesTaxCode_ComboBox.SelectedValue,
                AccountsPayableTaxType     = (string?)PurchasesTaxCode_ComboBox.SelectedValue,
            };

            ApiResult<Contact?> result = await _client!.CreateContactAsync(contact);
            if (result.Succeeded)
            {
                _newContact = result.Value;
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // The dialog stays open with its inputs intact, so the user can correct them and
                // retry.
                MessageBox.Show(result.ErrorMessage, "Create Contact Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            _context.Logger
                    .LogWarning(ex, ex.ToString());

            MessageBox.Show(ex.Message, "Create Contact Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            OK_Button.Enabled = true;
        }
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void NewContact_Form_Shown(object sender, EventArgs e)
    {
        try
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            // Disabling the form and refreshing before the blocking load shows the wait state;
            // finally restores the form even if SetupForm throws.
            Enabled = false;
            Refresh();

            SetupForm();
        }
        finally
        {
            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
            Enabled = true;
            Refresh();
        }
    }

    /// <summary>
    /// Binding reads Name and Value as properties by the names given in BindComboBoxItemList, so
    /// renaming them breaks the combo boxes.
    /// </summary>
    private struct ComboBoxItem
    {
        public string? Name { get; set; }
        public string? Value { get; set; }
    }
}
