/*
 * Lets a user pick a MYOB AccountRight record for one static purchase bill upload field through a
 * modal search dialog, and returns the pick as text. Each Browse method tests the field name and
 * opens the matching search form with a delegate that queries the ApiClient. When the dialog
 * closes with OK, it writes the chosen record's UID, or a purchase order's Number, into the ref
 * argument. The nested constant classes hold the exact field-name strings that those tests compare
 * against. Exceptions are logged and returned as ActionResult.Error.
 */
using System;
using System.Windows.Forms;
using PriraTor.Connectors.MyobAccountRight.Forms;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.OData;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;

namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
    internal abstract class PurchaseBillUploadProviderBase
    {
        protected const string BILL_TYPE = "BillType";
        protected const string PAY_BILL = "PayBill";

        /// <summary>
        /// Header-level lookup that returns OK only after a dialog closed with OK and field_value
        /// was overwritten. It returns Cancel both when the user dismisses the dialog and when
        /// field_name has no case; field_value then stays as passed in. For example, "Invoice Date"
        /// hits no case and yields Cancel without showing any dialog.
        /// </summary>
        protected static ActionResult BrowseHeaderStaticFieldValue(IContext context, ApiClient connection, string field_name, ref string field_value)
        {
            try
            {
                // Matching is exact and case-sensitive against the HeaderFieldNames values, so
                // "supplier" falls through to Cancel.
                switch (field_name)
                {
                    case HeaderFieldNames.Category:
                        using (var form = new CategorySearch_Form())
                        {
                            Category? category = null;
                            context.Logger.LogInformation("Displaying search form for category lookup");
                            // The lambda is what the form calls to run a search: it forwards the
                            // query's Text and the refresh flag to the connection. The form hands
                            // the chosen record back through the out parameter, and the using
                            // block disposes the form however the dialog closes.
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Category",
                                (query, refresh) => connection.GetCategories(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out category) == DialogResult.OK)
                            {
                                // The null-forgiving operator relies on an OK result meaning the
                                // form has set category. The UID is stored in its string form.
                                field_value = category!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case HeaderFieldNames.Supplier:
                        using (var form = new SupplierSearch_Form())
                        {
                            Supplier? supplier = null;
                            context.Logger.LogInformation("Displaying search form for supplier lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Supplier",
                                (query, refresh) => connection.GetSuppliers(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out supplier) == DialogResult.OK)
                            {
                                field_value = supplier!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case HeaderFieldNames.PurchaseOrder:
                    // Both purchase order fields share one dialog, so the value for converting an
                    // order to a bill is chosen with the same lookup as a plain order reference.
                    case HeaderFieldNames.ConvertPurchaseOrderToBill:
                        using (var form = new PurchaseOrderSearch_Form())
                        {
                            PurchaseOrder? purchase_order = null;
                            context.Logger.LogInformation("Displaying search form for purchase order lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Purchase Order",
                                (query, refresh) => connection.GetPurchaseOrders(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out purchase_order) == DialogResult.OK)
                            {
                                // Unlike the other cases, this stores the order's Number rather
                                // than its UID, so whatever reads this field must find the order
                                // by number.
                                field_value = purchase_order!.Number;
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case HeaderFieldNames.FreightTaxCode:
                        using (var form = new TaxCodeSearch_Form())
                        {
                            TaxCode? tax_code = null;
                            context.Logger.LogInformation("Displaying search form for tax code lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Tax Code",
                                (query, refresh) => connection.GetTaxCodes(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out tax_code) == DialogResult.OK)
                            {
                                field_value = tax_code!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case HeaderFieldNames.ForeignCurrency:
                        using (var form = new CurrencySearch_Form())
                        {
                            Currency? currency = null;
                            context.Logger.LogInformation("Displaying search form for currency lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Currency",
                                (query, refresh) => connection.GetCurrencies(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out currency) == DialogResult.OK)
                            {
                                field_value = currency!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;
                }
                // Reached after a break, meaning either the dialog was not confirmed or the field
                // name matched no case.
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // The full exception, with its stack trace, goes to the log as a warning. The user
                // sees only the message, prefixed with the method name so the failing lookup is
                // identifiable.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseHeaderStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Line-level counterpart of the header lookup, with the same OK/Cancel/Error contract. It
        /// matches names against LineFieldNames, so only account, inventory item, job and tax code
        /// open a dialog; the other seven line names return Cancel.
        /// </summary>
        protected static ActionResult BrowseLineItemStaticFieldValue(IContext context, ApiClient connection, string field_name, ref string field_value)
        {
            try
            {
                switch (field_name)
                {
                    case LineFieldNames.Account:
                        using (var form = new AccountSearch_Form())
                        {
                            Account? account = null;
                            context.Logger.LogInformation("Displaying search form for account lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Account",
                                (query, refresh) => connection.GetAccounts(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out account) == DialogResult.OK)
                            {
                                field_value = account!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case LineFieldNames.InventoryItem:
                        using (var form = new ItemSearch_Form())
                        {
                            // The Item type is written out in full. As in the other cases, its UID
                            // is what gets stored.
                            MYOB.AccountRight.SDK.Contracts.Version2.Inventory.Item? item = null;
                            context.Logger.LogInformation("Displaying search form for inventory item lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Inventory Item",
                                (query, refresh) => connection.GetItems(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out item) == DialogResult.OK)
                            {
                                field_value = item!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case LineFieldNames.Job:
                        using (var form = new JobSearch_Form())
                        {
                            Job? job = null;
                            context.Logger.LogInformation("Displaying search form for job lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Job",
                                (query, refresh) => connection.GetJobs(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out job) == DialogResult.OK)
                            {
                                field_value = job!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;

                    case LineFieldNames.TaxCode:
                        using (var form = new TaxCodeSearch_Form())
                        {
                            TaxCode? tax_code = null;
                            context.Logger.LogInformation("Displaying search form for tax code lookup");
                            if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Tax Code",
                                (query, refresh) => connection.GetTaxCodes(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out tax_code) == DialogResult.OK)
                            {
                                field_value = tax_code!.UID.ToString();
                                return ActionResult.OK;
                            }
                        }
                        break;
                }
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseLineItemStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Payment lookup has a single browsable field, so an if takes the place of a switch. Any
        /// other payment field name, such as "Memo", returns Cancel at once.
        /// </summary>
        protected static ActionResult BrowsePaymentStaticFieldValue(IContext context, ApiClient connection, string field_name, ref string field_value)
        {
            try
            {
                // PaymentFieldNames.Account has the same text as LineFieldNames.Account, which
                // causes no clash because each is tested only in its own method.
                if (field_name == PaymentFieldNames.Account)
                {
                    using (var form = new AccountSearch_Form())
                    {
                        Account? account = null;
                        context.Logger.LogInformation("Displaying search form for account lookup");
                        if (form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Account",
                            (query, refresh) => connection.GetAccounts(query.Text, false, refresh), false, connection.ServerAllowsToLowerMethod, null, out account) == DialogResult.OK)
                        {
                            field_value = account!.UID.ToString();
                            return ActionResult.OK;
                        }
                    }
                }

                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowsePaymentStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Purchase bill kinds as text values, used where a bill type is given as a string.
        /// </summary>
        protected static class PurchaseBillTypes
        {
            #region Const

            public const string Service = "Service";
            public const string Item = "Item";
            public const string Professional = "Professional";
            public const string Miscellaneous = "Miscellaneous";
            // The names the service-side upload (Service/Actions/PurchaseBillUploadProvider) switches on.
            public const string ITEM = Item;
            public const string SERVICE = Service;
            public const string PROFESSIONAL = Professional;
            public const string MISCELLANEOUS = Miscellaneous;

            #endregion

            /// <summary>
            /// Builds a fresh four-element array on every read, listing only the mixed-case names.
            /// A caller that changes the array therefore cannot alter what later callers get.
            /// </summary>
            public static string[] All => new[] { Service, Item, Professional, Miscellaneous };
        }

        /// <summary>
        /// Header field names. Matching uses these string values, not the member names, so changing
        /// a value changes which field the header lookup recognises. Six of the fifteen have a
        /// lookup dialog: supplier, category, both purchase order fields, freight tax code and
        /// foreign currency.
        /// </summary>
        protected static class HeaderFieldNames
        {
            #region Const

            public const string Supplier = "Supplier";

            public const string Category = "Category";

            public const string InvoiceNumber = "Invoice Number";

            public const string InvoiceDate = "Invoice Date";

            public const string PurchaseOrder = "Purchase Order";

            public const string ConvertPurchaseOrderToBill = "Convert Purchase Order To Bill";

            public const string Comments = "Comments";

            public const string NetTotal = "Net Total";

            public const string TaxTotal = "Tax Total";

            public const string GrossTotal = "Gross Total";

            public const string IsTaxInclusive = "Is Tax Inclusive";

            public const string JournalMemo = "Journal Memo";

            public const string FreightTotal = "Freight Total";

            public const string FreightTaxCode = "Freight Tax Code";

            public const string ForeignCurrency = "Foreign Currency";

            #endregion
        }

        /// <summary>
        /// Line field names. They are what remains of a label such as "Line[2]: Unit Price" once
        /// LineUploadField strips the line prefix; only four of the eleven have a lookup dialog.
        /// </summary>
        protected static class LineFieldNames
        {
            #region Const

            public const string Description = "Description";

            public const string Job = "Job";

            public const string TaxCode = "Tax Code";

            public const string Total = "Total";

            public const string Account = "Account";

            public const string Date = "Date";

            /// <summary>
            /// Member name and value differ: the text matched is "Bill Quantity", which keeps it
            /// distinct from ReceivedQuantity's "Received Quantity".
            /// </summary>
            public const string Quantity = "Bill Quantity";

            /// <summary>
            /// The lower-case "percent" is part of the exact text, so "Discount Percent" would not
            /// match it.
            /// </summary>
            public const string DiscountPercent = "Discount percent";

            public const string InventoryItem = "Inventory Item";

            public const string ReceivedQuantity = "Received Quantity";

            public const string UnitPrice = "Unit Price";

            #endregion
        }

        /// <summary>
        /// Payment field names. Account, Date and Total repeat line field texts, which works
        /// because each set is checked only in its own method.
        /// </summary>
        protected static class PaymentFieldNames
        {
            #region Const

            public const string Account = "Account";

            public const string Date = "Date";

            public const string Total = "Total";

            public const string Memo = "Memo";

            #endregion
        }
    }
}
