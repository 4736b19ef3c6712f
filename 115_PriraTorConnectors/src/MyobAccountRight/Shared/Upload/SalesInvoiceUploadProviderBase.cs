/*
 * Lets a user pick a value for an upload field by searching AccountRight data through the
 * ApiClient in a modal dialog. Three static helpers cover header, line and payment fields. Each
 * maps a field name to a search form and hands it a callback that queries the connection with the
 * user's text and a refresh flag. On OK it writes the chosen record's UID into the ref argument as
 * text. All three return Success when a value was chosen, Noop when the field has no lookup or the
 * dialog is not confirmed, and Fail after any exception, which is logged and shown to the user.
 */
using PriraTor.Connectors.MyobAccountRight.Forms;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Forms;
using System.Windows.Interop;

namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	abstract partial class SalesInvoiceUploadProviderBase
	{

		protected const string INVOICE_TYPE = "InvoiceType";
		protected const string PAY_INVOICE = "PayInvoice";

		/// <summary>
		/// field_value is written only on Success, so on Noop or Fail the caller keeps whatever
		/// value it passed in. Example: "Customer" with the dialog confirmed returns Success and
		/// the customer's UID string, the same name with Cancel returns Noop, and "Comments"
		/// returns Noop without showing any form.
		/// </summary>
		protected static ActionResult BrowseHeaderStaticFieldValue( IContext context, ApiClient connection, string field_name, ref string field_value )
		{
			try
			{
				// Cases are the HeaderFieldNames constants, so field_name must equal one of them
				// exactly; no trimming or case folding is done.
				switch ( field_name )
				{
					case HeaderFieldNames.Category:
						
						// The using block disposes the form on every exit, including the early
						// return after a confirmed choice.
						using( CategorySearch_Form form = new CategorySearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for category lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.Category category;
							// The dialog is modal and parented to context.OwnerWindowHandle. The
							// form calls the lambda with its query and a refresh flag, so each
							// search goes through connection.GetCategories with the typed text;
							// the chosen record comes back only through the out argument.
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Category", (query,refresh) => connection.GetCategories( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out category ) == DialogResult.OK )
							{
								// Only the UID is kept, as text; every other field of the chosen
								// category is dropped.
								field_value = category.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						// A dialog closed without OK falls through to the Noop return below.
						break;
						
					case HeaderFieldNames.Customer:
						
						// Customers and sales people share ContactSearch_Form; only the fetch
						// callback and the out type differ.
						using( ContactSearch_Form form = new ContactSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for customer lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.Contact.Customer customer;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Customer", (query,refresh) => connection.GetCustomers( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out customer ) == DialogResult.OK )
							{
								field_value = customer.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case HeaderFieldNames.SalesOrder:
						
						using( SaleOrderSearch_Form form = new SaleOrderSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for sales order lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.Sale.Order saleOrder;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Sales Order", (query,refresh) => connection.GetSaleOrders( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out saleOrder ) == DialogResult.OK )
							{
								field_value = saleOrder.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case HeaderFieldNames.SalesPerson:
						
						using( ContactSearch_Form form = new ContactSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for employee lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.Contact.Employee employee;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Sales Person", (query,refresh) => connection.GetEmployees( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out employee ) == DialogResult.OK )
							{
								field_value = employee.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case HeaderFieldNames.FreightTaxCode:
						
						using( TaxCodeSearch_Form form = new TaxCodeSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for tax code lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.TaxCode taxcode;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Tax Code", (query,refresh) => connection.GetTaxCodes( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out taxcode ) == DialogResult.OK )
							{
								field_value = taxcode.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
				} //end switch
				
				// Reached both for field names with no lookup and for dialogs that were not
				// confirmed; the two cases are not told apart.
				return ActionResult.Noop;
			}
			catch( Exception ex )
			{
				// Exceptions from building the form, the fetch callback or reading the UID all
				// land here: the full exception goes to the logger and a short message to the
				// user.
				context.Logger.LogWarning( ex, ex.ToString() );
				context.LogUserErrorMessage( $"BrowseHeaderStaticFieldValue Ex: {ex.Message}" );
				return ActionResult.Fail;
			}
		}
		
		/// <summary>
		/// Line-field counterpart of the header browser, with the same Success, Noop and Fail
		/// results, and field_value again changes only on Success. Tax Code here and Freight Tax
		/// Code in the header open the same tax code search.
		/// </summary>
		protected static ActionResult BrowseLineItemStaticFieldValue( IContext context, ApiClient connection, string field_name, ref string field_value )
		{
			try
			{
				switch ( field_name )
				{
					case LineFieldNames.Activity:
						
						using( ActivitySearch_Form form = new ActivitySearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for activity lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling.Activity account;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Activity", (query,refresh) => connection.GetActivities( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out account ) == DialogResult.OK )
							{
								field_value = account.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case LineFieldNames.Account:
						
						using( AccountSearch_Form form = new AccountSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for account lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.Account account;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Account", (query,refresh) => connection.GetAccounts( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out account ) == DialogResult.OK )
							{
								field_value = account.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case LineFieldNames.InventoryItem:
						
						using( ItemSearch_Form form = new ItemSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for inventory item lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.Inventory.Item inventory;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Inventory Item", (query,refresh) => connection.GetItems( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out inventory ) == DialogResult.OK )
							{
								field_value = inventory.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case LineFieldNames.Job:
						
						using( JobSearch_Form form = new JobSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for job lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.Job job;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Job", (query,refresh) => connection.GetJobs( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out job ) == DialogResult.OK )
							{
								field_value = job.UID.ToString();
								return ActionResult.Success;
							}
						}
						
						break;
						
					case LineFieldNames.TaxCode:
						
						using( TaxCodeSearch_Form form = new TaxCodeSearch_Form() )
						{
							context.Logger.LogInformation( "Displaying search form for tax code lookup" );
							MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.TaxCode taxcode;
							if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Tax Code", (query,refresh) => connection.GetTaxCodes( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out taxcode ) == DialogResult.OK )
							{
								field_value = taxcode.UID.ToString();
								return ActionResult.Success;
							}
						}
						break;
				} //end switch
				
				// Same Noop path as the header browser: an unknown field or a cancelled dialog.
				return ActionResult.Noop;
			}
			catch( Exception ex )
			{
				// Error handling matches the header browser; the user message names this method,
				// so a failure can be traced to line fields.
				context.Logger.LogWarning( ex, ex.ToString() );
				context.LogUserErrorMessage( $"BrowseLineItemStaticFieldValue Ex: {ex.Message}" );
				return ActionResult.Fail;
			}
		}	
	
		/// <summary>
		/// Only Account opens a dialog, the same account search used for line accounts; every other
		/// payment field returns Noop. Because the Account text is shared with
		/// LineFieldNames.Account, calling this method rather than the line browser is what routes
		/// the lookup here.
		/// </summary>
		protected static ActionResult BrowsePaymentStaticFieldValue( IContext context, ApiClient connection, string field_name, ref string field_value )
		{
			try
			{
				// Plain string equality, ordinal and case-sensitive, like the switch matching
				// above.
				if( field_name == PaymentFieldNames.Account )
				{	
					using( AccountSearch_Form form = new AccountSearch_Form() )
					{
						context.Logger.LogInformation( "Displaying search form for account lookup" );
						MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger.Account account;
						if ( form.ShowDialog( context, null, context.OwnerWindowHandle, "Search for Account", (query,refresh) => connection.GetAccounts( query.Text, false, refresh, false ), false, connection.ServerAllowsToLowerMethod, null, out account ) == DialogResult.OK )
						{
							field_value = account.UID.ToString();
							return ActionResult.Success;
						}
					}				 
				} //end if
				
				// Noop covers both a field other than Account and a cancelled account dialog.
				return ActionResult.Noop;
			}
			catch( Exception ex )
			{
				// Any exception yields Fail after the same logging to the developer log and to the
				// user.
				context.Logger.LogWarning( ex, ex.ToString() );
				context.LogUserErrorMessage( $"BrowsePaymentStaticFieldValue Ex: {ex.Message}" );
				return ActionResult.Fail;
			}		
		}

	}
}
