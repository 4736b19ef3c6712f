/*
 * Wraps an AccountRight SDK session, a company file and its credentials to read record lists, look
 * up single bills and invoices, insert bills, invoices, banking transactions and payments, and
 * turn a purchase order into a bill. Reference lists such as accounts or customers go through
 * QueryItemsWithCaching, which can keep a full copy of each list in a named in-memory cache and
 * filter it locally with an OData query. Transactional lists always go straight to the server.
 * Most SDK reads and inserts pass through GetRange, Get or Insert, which run the call in BaseCall
 * so that ProcessException can invalidate the session, back off on rate limits or retry timeouts.
 * The upload, convert, insert, pay and lookup-by-UID methods catch their own failures and report
 * them through a bool or null result plus an error message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
using MYOB.AccountRight.SDK.Services;
using MYOB.AccountRight.SDK.Services.Banking;
using MYOB.AccountRight.SDK.Services.Contact;
using MYOB.AccountRight.SDK.Services.GeneralLedger;
using MYOB.AccountRight.SDK.Services.Inventory;
using MYOB.AccountRight.SDK.Services.Purchase;
using MYOB.AccountRight.SDK.Services.Sale;
using MYOB.AccountRight.SDK.Services.TimeBilling;
using Microsoft.Extensions.Logging;
using LinqToQuerystring;
using PriraTor.Connectors.Shared.Core.Cache;
using PriraTor.Connectors.MyobAccountRight.Library.Extensions;

namespace PriraTor.Connectors.MyobAccountRight.Library
{
    internal partial class ApiClient
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Passed as CacheLifetime to every MemoryCache that QueryItemsWithCaching builds, so each
        /// cached list is judged against this many minutes.
        /// </summary>
        private const int CACHE_LIFETIME = 30;    // minutes
        /// <summary>
        /// Holds the named list caches for this client. QueryItemsWithCaching keys its entries by
        /// fixed names such as "Accounts", so each list type has at most one entry here.
        /// </summary>
        private readonly CacheManager _cacheManager;

        /// <summary>
        /// ApiSession must not be null here, because GetClientCache is called on it during
        /// construction. CompanyFile is checked only later, by ThrowIfCompanyFileNotSelected.
        /// </summary>
        public ApiClient(ILogger logger, ApiSession api_session, CompanyFile company_file, ICompanyFileCredentials credentials)
        {
            _logger = logger;
            ApiSession = api_session;
            CompanyFile = company_file;
            Credentials = credentials;
            _cacheManager = ApiSession.GetClientCache (CompanyFile, Credentials);
        }


        public ApiSession ApiSession { get; }
        public CompanyFile CompanyFile { get; }
        public ICompanyFileCredentials Credentials { get; }


        // methods delegating to ApiClient that use the ApiSessionCache for data

        public List<Activity> GetActivities (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            // Each list getter below passes a fixed cache name and its SDK service type. With
            // use_cache false, force_refresh is ignored and the query and page flag go straight to
            // FetchItems. With use_cache true the whole list is cached and fetch_all_pages has no
            // effect.
            return QueryItemsWithCaching<ActivityService, Activity> ("Activities", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Account> GetAccounts (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<AccountService, Account> ("Accounts", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Currency> GetCurrencies (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<CurrencyService, Currency> ("Currencies", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Customer> GetCustomers (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<CustomerService, Customer> ("Customers", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Employee> GetEmployees (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<EmployeeService, Employee> ("Employees", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Supplier> GetSuppliers (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<SupplierService, Supplier> ("Suppliers", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<TaxCode> GetTaxCodes (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<TaxCodeService, TaxCode> ("TaxCodes", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Job> GetJobs (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<JobService, Job> ("Jobs", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Category> GetCategories (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<CategoryService, Category> ("Categories", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        public List<Item> GetItems (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            return QueryItemsWithCaching<ItemService, Item> ("Items", odata_query, use_cache, force_refresh, fetch_all_pages);
        }

        #region AccountRight API calls

        delegate List<T> QueryItemsDelegate<T> (string odata_query, bool fetch_all_pages);

        /// <summary>
        /// Transactional lists take only the OData query. Requests for caching or for all pages are
        /// refused with a debug log, and force_refresh has no effect.
        /// </summary>
        public List<Bill> GetPurchaseBills (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            if (use_cache)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for caching. This would return too many results");
            if (fetch_all_pages)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for fetching all pages. This would return too many results");

            // Passing fetch_all_pages: false means NextPageLink is never followed, so only the
            // first page the server returns comes back and any further rows must be asked for
            // through odata_query itself.
            return FetchItems<BillService, Bill> (odata_query, fetch_all_pages: false);
        }

        public List<Invoice> GetSaleInvoices (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            if (use_cache)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for caching. This would return too many results");
            if (fetch_all_pages)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for fetching all pages. This would return too many results");

            return FetchItems<InvoiceService, Invoice> (odata_query, fetch_all_pages: false);
        }

        public List<Order> GetSaleOrders (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            if (use_cache)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for caching. This would return too many results");
            if (fetch_all_pages)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for fetching all pages. This would return too many results");

            return FetchItems<OrderService, Order> (odata_query, fetch_all_pages: false);
        }

        public List<PurchaseOrder> GetPurchaseOrders (string? odata_query = null, bool use_cache = false, bool force_refresh = false, bool fetch_all_pages = false)
        {
            if (use_cache)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for caching. This would return too many results");
            if (fetch_all_pages)
                _logger.LogDebug("GetPurchaseOrders: Ignoring request for fetching all pages. This would return too many results");

            return FetchItems<PurchaseOrderService, PurchaseOrder> (odata_query, fetch_all_pages: false);
        }

        /// <summary>
        /// Guards the SDK calls that need a company file. The plain Exception it throws is caught
        /// and turned into an error message by the public methods that wrap their work in try
        /// blocks, and it escapes from the others.
        /// </summary>
        void ThrowIfCompanyFileNotSelected()
        {
            if( CompanyFile == null)
            {
                throw new Exception("No company file selected");
            }
        }

        /// <summary>
        /// Each of these four lookups fetches one purchase order of a single layout by UID through
        /// Get, so the read gets BaseCall's retry handling. ConvertPurchaseOrderToBill picks which
        /// one to call from the order's OrderType.
        /// </summary>
        ItemPurchaseOrder GetItemPurchaseOrder(Guid purchase_order_uid)
        {
            ThrowIfCompanyFileNotSelected();

            var service = ApiSession.CreateService<ItemPurchaseOrderService>();
            return Get(service, CompanyFile, purchase_order_uid, Credentials);
        }

        MiscellaneousPurchaseOrder GetMiscellaneousPurchaseOrder(Guid purchase_order_uid)
        {
            ThrowIfCompanyFileNotSelected();

            var service = ApiSession.CreateService<MiscellaneousPurchaseOrderService>();
            return Get(service, CompanyFile, purchase_order_uid, Credentials);
        }

        ProfessionalPurchaseOrder GetProfessionalPurchaseOrder(Guid purchase_order_uid)
        {
            ThrowIfCompanyFileNotSelected();

            var service = ApiSession.CreateService<ProfessionalPurchaseOrderService>();
            return Get(service, CompanyFile, purchase_order_uid, Credentials);
        }

        ServicePurchaseOrder GetServicePurchaseOrder(Guid purchase_order_uid)
        {
            ThrowIfCompanyFileNotSelected();

            var service = ApiSession.CreateService<ServicePurchaseOrderService>();
            return Get(service, CompanyFile, purchase_order_uid, Credentials);
        }

        /// <summary>
        /// The four bill inserters share one pattern: check the company file, create the layout's
        /// service, insert through the retrying Insert wrapper, then turn the returned resource URI
        /// into the new record's UID.
        /// </summary>
        Guid InsertItemPurchaseBill (ItemBill bill)
        {
            ThrowIfCompanyFileNotSelected();

            _logger.LogInformation("Initialising ItemBillService");
            ItemBillService service = ApiSession.CreateService<ItemBillService> ();
            _logger.LogInformation("Inserting item bill entry");
            var transaction_uri = Insert(service, CompanyFile, bill, Credentials);
            _logger.LogInformation("Bill Url = " + transaction_uri);
            // new Uri throws UriFormatException on a relative or malformed string. Both that and a
            // failed Guid parse escape to the caller, which catches them in the public methods.
            return GetUidFromTransactionUri (new Uri (transaction_uri));
         }

        Guid InsertMiscellaneousPurchaseBill (MiscellaneousBill bill)
        {
            ThrowIfCompanyFileNotSelected();

            _logger.LogInformation("Initialising MiscellaneousBillService");
            MiscellaneousBillService service = ApiSession.CreateService<MiscellaneousBillService> ();
            _logger.LogInformation("Inserting miscellaneous bill entry");
            var transaction_uri = Insert(service, CompanyFile, bill, Credentials);
            _logger.LogInformation("Bill Url = " + transaction_uri);
            return GetUidFromTransactionUri (new Uri (transaction_uri));
        }

        Guid InsertProfessionalPurchaseBill (ProfessionalBill bill)
        {
            ThrowIfCompanyFileNotSelected();

            _logger.LogInformation("Initialising ProfessionalBillService");
            ProfessionalBillService service = ApiSession.CreateService<ProfessionalBillService> ();
            _logger.LogInformation("Inserting professional bill entry");
            var transaction_uri = Insert(service, CompanyFile, bill, Credentials);
            _logger.LogInformation("Bill Url = " + transaction_uri);
            return GetUidFromTransactionUri (new Uri (transaction_uri));
        }

        Guid InsertServicePurchaseBill (ServiceBill bill)
        {
            ThrowIfCompanyFileNotSelected();

            _logger.LogInformation("Initialising ServiceBillService");
            ServiceBillService service = ApiSession.CreateService<ServiceBillService> ();
            _logger.LogInformation("Inserting service bill entry");
            var transaction_uri = Insert(service, CompanyFile, bill, Credentials);
            _logger.LogInformation("Bill Url = " + transaction_uri);
            return GetUidFromTransactionUri (new Uri (transaction_uri));
        }

        /// <summary>
        /// Calls the service directly rather than through BaseCall, so a 401, rate limit or timeout
        /// is not retried and any exception reaches the caller.
        /// </summary>
        public CurrentUser GetCurrentUser ()
        {
            ThrowIfCompanyFileNotSelected();

            var service = ApiSession.CreateService<CurrentUserService> ();
            return service.Get(CompanyFile, Credentials);
        }

        /// <summary>
        /// Maps the caller's PurchaseInvoice onto the SDK bill type chosen by layout and inserts
        /// it. On success invoice_uid holds the new UID and error_message stays empty. On any
        /// failure it returns false and invoice_uid stays Guid.Empty.
        /// </summary>
        public bool UploadPurchaseInvoice (BillType layout, PurchaseInvoice invoice, out Guid invoice_uid, out string error_message)
        {
            invoice_uid = Guid.Empty;
            error_message = "";

            try
            {
                switch (layout)
                {
                    case BillType.ItemBill:
                        invoice_uid = InsertItemPurchaseBill (invoice.AsItemBill ());
                        break;
                    case BillType.MiscellaneousBill:
                        invoice_uid = InsertMiscellaneousPurchaseBill (invoice.AsMiscellaneousBill ());
                        break;
                    case BillType.ProfessionalBill:
                        invoice_uid = InsertProfessionalPurchaseBill (invoice.AsProfessionalBill ());
                        break;
                    case BillType.ServiceBill:
                        invoice_uid = InsertServicePurchaseBill (invoice.AsServiceBill ());
                        break;
                    default:
                        // An unlisted layout is thrown here only to land in the generic catch
                        // below, so the caller receives the message rather than an exception.
                        throw new ArgumentException ($"Invalid purchase bill type '{layout}'");
                }

                _logger.LogInformation ($"Bill UID = {invoice_uid}");
                return true;
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                // SDK communication failures are logged through the extension method and given a
                // user-facing message. Every other exception, including one thrown while
                // converting the invoice to a bill, falls to the generic handler and reports its
                // own Message.
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Finds an order by its Number, loads the full order of its layout, converts it to a bill,
        /// lets the caller edit the bill, then inserts it. The callback runs before the insert, so
        /// if it throws, the generic catch reports it and no bill is created.
        /// </summary>
        public bool ConvertPurchaseOrderToBill (string order_number, Action<Bill> update_bill_before_save, out Guid invoice_uid, out string error_message)
        {
            invoice_uid = Guid.Empty;
            // Unlike the other methods, error_message stays null rather than empty when the call
            // succeeds.
            error_message = null;

            try
            {
                _logger.LogInformation ("Getting purchase order '" + order_number + "' for conversion to bill");

                // Single quotes are doubled to keep the number inside the OData string literal;
                // for example PO'12 becomes 'PO''12'. A null number gives Number eq ''. The query
                // asks for one row, and no match leads to the not-found exception below.
                PurchaseOrder order = GetPurchaseOrders ("$top=1&$filter=Number eq '" + order_number?.Replace ("'", "''") + "'").FirstOrDefault ();
                if (order == null)
                {
                    throw new Exception ("Purchase order number not found: " + order_number);
                }

                _logger.LogInformation ($"Order Type = {order.OrderType}");

                // OrderType picks both the typed lookup and the converter. Each case wraps its
                // bill variable in its own block because the four variables share a name.
                switch (order.OrderType)
                {
                    case OrderLayoutType.ItemOrder:
                        {
                            var bill = GetItemPurchaseOrder(order.UID).ToItemBill();
                            // The callback receives the bill as the base Bill type and changes it
                            // in place before the insert sends that same object.
                            update_bill_before_save (bill);
                            invoice_uid = InsertItemPurchaseBill (bill);
                            break;
                        }
                    case OrderLayoutType.MiscellaneousOrder:
                        {
                            var bill = GetMiscellaneousPurchaseOrder(order.UID).ToMiscellaneousBill();
                            update_bill_before_save (bill);
                            invoice_uid = InsertMiscellaneousPurchaseBill (bill);
                            break;
                        }
                    case OrderLayoutType.ProfessionalOrder:
                        {
                            var bill = GetProfessionalPurchaseOrder(order.UID).ToProfessionalBill();
                            update_bill_before_save (bill);
                            invoice_uid = InsertProfessionalPurchaseBill (bill);
                            break;
                        }
                    case OrderLayoutType.ServiceOrder:
                        {
                            var bill = GetServicePurchaseOrder(order.UID).ToServiceBill();
                            update_bill_before_save (bill);
                            invoice_uid = InsertServicePurchaseBill (bill);
                            break;
                        }
                    default:
                        throw new ArgumentException ($"Invalid purchase order type '{order.OrderType}'");
                }

                _logger.LogInformation ($"Bill UID = {invoice_uid}");
                return true;
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Follows the same contract as UploadPurchaseInvoice, for five sales layouts. Here the
        /// insert is written out in each case and the UID is parsed once after the switch. No
        /// company-file check runs before the insert.
        /// </summary>
        public bool UploadSalesInvoice (InvoiceLayoutType layout, SalesInvoice invoice, out Guid invoice_uid, out string error_message)
        {
            invoice_uid = Guid.Empty;
            error_message = "";

            try
            {
                // Assigned in every case, and the default case throws, so the compiler treats it
                // as definitely set after the switch.
                string transaction_uri;

                switch (layout)
                {
                    case InvoiceLayoutType.ItemInvoice:
                        _logger.LogInformation ("Initialising ItemInvoiceService");
                        ItemInvoiceService item_service = ApiSession.CreateService<ItemInvoiceService> ();
                        _logger.LogInformation ("Uploading item invoice entry");
                        transaction_uri = Insert (item_service, CompanyFile, invoice.AsItemInvoice (), Credentials);
                        break;
                    case InvoiceLayoutType.MiscellaneousInvoice:
                        _logger.LogInformation ("Initialising MiscellaneousInvoiceService");
                        MiscellaneousInvoiceService misc_service = ApiSession.CreateService<MiscellaneousInvoiceService> ();
                        _logger.LogInformation ("Uploading miscellaneous invoice entry");
                        transaction_uri = Insert(misc_service, CompanyFile, invoice.AsMiscellaneousInvoice (), Credentials);
                        break;
                    case InvoiceLayoutType.ProfessionalInvoice:
                        _logger.LogInformation ("Initialising ProfessionalInvoiceService");
                        ProfessionalInvoiceService pro_service = ApiSession.CreateService<ProfessionalInvoiceService> ();
                        _logger.LogInformation ("Uploading professional invoice entry");
                        transaction_uri = Insert(pro_service, CompanyFile, invoice.AsProfessionalInvoice (), Credentials);
                        break;
                    case InvoiceLayoutType.ServiceInvoice:
                        _logger.LogInformation ("Initialising ServiceInvoiceService");
                        ServiceInvoiceService serv_service = ApiSession.CreateService<ServiceInvoiceService> ();
                        _logger.LogInformation ("Uploading service invoice entry");
                        transaction_uri = Insert(serv_service, CompanyFile, invoice.AsServiceInvoice (), Credentials);
                        break;
                    case InvoiceLayoutType.TimeBilling:
                        _logger.LogInformation ("Initialising TimeBillingInvoiceService");
                        TimeBillingInvoiceService time_service = ApiSession.CreateService<TimeBillingInvoiceService> ();
                        _logger.LogInformation ("Uploading time billing invoice entry");
                        transaction_uri = Insert(time_service, CompanyFile, invoice.AsTimeBillingInvoice (), Credentials);
                        break;
                    default:
                        throw new ArgumentException ($"Invalid sales invoice type '{layout}'");
                }

                // The URI string comes from the Insert wrapper, so a retried insert returns the
                // URI of whichever attempt succeeded.
                _logger.LogInformation ("Invoice Url = " + transaction_uri);
                invoice_uid = GetUidFromTransactionUri (new Uri (transaction_uri));

                _logger.LogInformation ($"Invoice UID = {invoice_uid}");
                return true;
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return false;
        }

        /// <summary>
        /// The receive and spend money inserts call service.Insert directly instead of the Insert
        /// wrapper. Their failures are therefore not retried and do not invalidate the session;
        /// they are only caught and reported.
        /// </summary>
        public bool InsertReceiveMoneyTransaction (ReceiveMoneyTxn transaction, out Guid transaction_uid, out string error_message)
        {
            transaction_uid = Guid.Empty;
            error_message = "";

            try
            {
                ThrowIfCompanyFileNotSelected();

                _logger.LogInformation ("Initialising ReceiveMoneyTxnService");
                ReceiveMoneyTxnService service = ApiSession.CreateService<ReceiveMoneyTxnService> ();
                _logger.LogInformation ("Inserting receive money transaction");
                var transaction_uri = service.Insert(CompanyFile, transaction, Credentials);

                // The UID is parsed before the URL is logged, so a malformed URI skips both log
                // lines and goes to the generic catch with transaction_uid still empty.
                transaction_uid = GetUidFromTransactionUri (new Uri (transaction_uri));

                _logger.LogInformation ("Transaction URL = " + transaction_uri);
                _logger.LogInformation ($"Transaction UID = {transaction_uid}");
                return true;
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return false;
        }

        public bool InsertSpendMoneyTransaction (SpendMoneyTxn transaction, out Guid transaction_uid, out string error_message)
        {
            transaction_uid = Guid.Empty;
            error_message = "";

            try
            {
                ThrowIfCompanyFileNotSelected();

                _logger.LogInformation ("Initialising SpendMoneyTxnService");
                SpendMoneyTxnService service = ApiSession.CreateService<SpendMoneyTxnService> ();
                _logger.LogInformation ("Inserting spend money transaction");
                var transaction_uri = service.Insert(CompanyFile, transaction, Credentials);

                transaction_uid = GetUidFromTransactionUri (new Uri (transaction_uri));

                _logger.LogInformation ("Transaction URL = " + transaction_uri);
                _logger.LogInformation ($"Transaction UID = {transaction_uid}");
                return true;
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Takes the last path segment of the resource URI returned by an insert; for example, a
        /// URI ending in /Bill/Item/ followed by a GUID gives that GUID. Guid.Parse throws
        /// FormatException when that segment is not a GUID.
        /// </summary>
        Guid GetUidFromTransactionUri(Uri transaction_uri)
        {
            return Guid.Parse (transaction_uri.Segments.Last ());
        }

        /// <summary>
        /// Returns the bill, or null with error_message set on any failure, so callers must check
        /// the result for null. Success leaves error_message empty. The read goes through Get and
        /// so gets BaseCall's retries.
        /// </summary>
        public Bill? GetBillByUid (Guid bill_uid, out string error_message)
        {
            Bill? bill = null;
            error_message = "";

            try
            {
                _logger.LogInformation ("Initialising bill service");
                BillService service = ApiSession.CreateService<BillService> ();
                _logger.LogInformation ("Getting bill by UID: {0}", bill_uid);
                bill = Get (service, CompanyFile, bill_uid, Credentials);
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {                
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return bill;
        }

        /// <summary>
        /// Follows the same null-plus-message contract as GetBillByUid, for sales invoices.
        /// </summary>
        public Invoice? GetInvoiceByUid (Guid invoice_uid, out string error_message)
        {
            Invoice? invoice = null;
            error_message = "";

            try
            {
                _logger.LogInformation ("Initialising invoice service");
                InvoiceService service = ApiSession.CreateService<InvoiceService> ();
                _logger.LogInformation ("Getting invoice by UID: {0}", invoice_uid);
                invoice = Get (service, CompanyFile, invoice_uid, Credentials);
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                e.Log(_logger);
                error_message = e.FormatUserErrorMessage();
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
            }
            return invoice;
        }

        /// <summary>
        /// Builds a supplier payment for the bill UID from the given fields and inserts it. result
        /// starts false and becomes true only once Insert returns without throwing.
        /// </summary>
        public bool PaySupplierBill (SupplierPaymentFields payment_fields, Guid purchase_uid, out string error_message)
        {
            bool result = false;
            error_message = "";

            try
            {
                _logger.LogInformation ("Initialising supplier payment service");
                SupplierPaymentService service = ApiSession.CreateService<SupplierPaymentService> ();
                _logger.LogInformation ("Paying supplier bill: {0}", purchase_uid);
                // Insert returns the new payment's URI string, which is only logged; no payment
                // UID is passed back to the caller.
                var headers = Insert(service, CompanyFile, payment_fields.AsSupplierPayment (purchase_uid), Credentials);
                _logger.LogInformation ("Payment Url = " + headers);
                result = true;
            }
            catch(MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                // A 500 response gets a fixed hint about the payment account instead of the
                // formatted SDK message. Other status codes use FormatUserErrorMessage. Both paths
                // log the exception first.
                if (e.StatusCode == HttpStatusCode.InternalServerError)
                {
                    e.Log(_logger);
                    _logger.LogWarning ("No error details available, check the payment account is valid");
                    error_message = "Supplier payment failed, check if the account is valid for this payment";
                    result = false;
                }
                else
                {
                    e.Log(_logger);
                    error_message = e.FormatUserErrorMessage();
                    result = false;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Mirrors PaySupplierBill for customer invoices, with its own hint for a 500 response.
        /// </summary>
        public bool PayCustomerInvoice (CustomerPaymentFields payment_fields, Guid invoice_uid, out string error_message)
        {
            bool result = false;
            error_message = "";

            try
            {
                _logger.LogInformation ("Initialising CustomerPaymentService");
                CustomerPaymentService service = ApiSession.CreateService<CustomerPaymentService> ();
                _logger.LogInformation ($"Paying supplier bill: {invoice_uid}");
                var headers = Insert(service, CompanyFile, payment_fields.AsCustomerPayment (invoice_uid), Credentials);
                _logger.LogInformation ("Payment Url = " + headers);
                result = true;
            }
            catch (MYOB.AccountRight.SDK.ApiCommunicationException e)
            {
                if (e.StatusCode == HttpStatusCode.InternalServerError)
                {
                    e.Log(_logger);
                    _logger.LogWarning ("No error details available, check the payment account is valid");
                    error_message = "Customer payment failed, check if the account is valid for this payment";
                    result = false;
                }
                else
                {
                    e.Log(_logger);
                    error_message = e.FormatUserErrorMessage();
                    result = false;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning (e, e.ToString ());
                error_message = e.Message;
                result = false;
            }
            return result;
        }


        #endregion


        /// <summary>
        /// Builds an SDK link that refers to a record only by its UID. A null Guid? gives null. A
        /// value gives a new T whose UID is that value and whose other fields keep their defaults.
        /// </summary>
        internal static T GuidToLink<T> (Guid? item_guid)
            where T : BaseLink, new()
        {
            T item = null;
            if (item_guid.HasValue)
            {
                item = new T ();
                item.UID = item_guid.Value;
            }
            return item;
        }

        #region Private methods

        /// <summary>
        /// Reads one page with the given OData query string. When fetch_all_pages is set, it keeps
        /// requesting NextPageLink until the server stops sending one, appending each page in the
        /// order received.
        /// </summary>
        List<TItem> FetchItems<TService, TItem> (string query_string, bool fetch_all_pages)
            where TService : ReadableRangeService<TItem>
            where TItem : class
        {
            ThrowIfCompanyFileNotSelected();

            _logger.LogInformation ("Initialising " + typeof (TService).Name);
            var service = ApiSession.CreateService<TService> ();
            _logger.LogInformation ("Fetching items: GET /" + service.Route + "?" + query_string);
            var items_page = GetRange (service, CompanyFile, query_string, Credentials);
            // The log labels items_page.Count as the total, while Items holds only this page, so
            // the two numbers differ when results span pages.
            _logger.LogInformation ($"Fetch returned {items_page.Items.Count ()} items. TotalCount={items_page.Count}");
            List<TItem> items = new List<TItem> (items_page.Items);

            if (fetch_all_pages)
            {
                // With fetch_all_pages false this loop never runs, even if more pages exist.
                while (items_page.NextPageLink != null)
                {
                    // The next link's query replaces the caller's query, so the original string is
                    // not re-sent. TrimStart drops the leading '?' that Uri.Query includes.
                    query_string = items_page.NextPageLink.Query.TrimStart ('?');
                    _logger.LogInformation ("Fetching more items: GET /" + service.Route + "?=" + query_string);
                    items_page = GetRange (service, CompanyFile, query_string, Credentials);
                    _logger.LogInformation ($"Fetch returned {items_page.Items.Count ()} items");
                    items.AddRange (items_page.Items);
                }
            }
            return items;
        }

        /// <summary>
        /// With use_cache, loads the whole list once under cache_name and answers each query by
        /// filtering a copy in memory. Without it, the query goes to the server and the cache is
        /// neither read nor updated.
        /// </summary>
        List<TItem> QueryItemsWithCaching<TService, TItem> (string cache_name, string odata_query, bool use_cache, bool force_refresh, bool fetch_all_pages)
            where TService : ReadableRangeService<TItem>
            where TItem : class
        {
            if (use_cache)
            {
                ICacheProvider<TItem> cache;

                // A name seen for the first time triggers a full load. Later calls reuse that
                // entry and reload it only when one of the refresh conditions below holds.
                if (!_cacheManager.Contains(cache_name))
                {
                    _logger.LogInformation ("Building new cache: {name}", cache_name);
                    // The cache always holds every page fetched with an empty query, so the
                    // caller's filter is applied locally afterwards and never on the server.
                    var items = FetchItems<TService, TItem> (string.Empty, fetch_all_pages: true);

                    _logger.LogDebug ("Adding cache: {0}", cache_name);
                    cache = new MemoryCache<TItem>
                    {
                        CacheLifetime = TimeSpan.FromMinutes (CACHE_LIFETIME),
                        Items = items
                    };
                    _cacheManager.Add (cache_name, cache);
                }
                else
                {
                    cache = _cacheManager.GetCache<TItem>(cache_name);

                    // Refresh conditions are checked in the order force_refresh, Invalidated,
                    // HasExpired. Whichever holds first replaces Items with a fresh full fetch. If
                    // none holds, the stored list is reused as it is.
                    if (force_refresh)
                    {
                        _logger.LogInformation ("Forcing refresh of cache: {0}", cache_name);
                        cache.Items = FetchItems<TService, TItem> (string.Empty, fetch_all_pages: true);
                    }
                    else if (cache.Invalidated)
                    {
                        _logger.LogInformation ("Refreshing invalidated cache: {0}", cache_name);
                        cache.Items = FetchItems<TService, TItem> (string.Empty, fetch_all_pages: true);
                    }
                    else if (cache.HasExpired)
                    {
                        _logger.LogInformation ("Refreshing expired cache: {0}", cache_name);
                        cache.Items = FetchItems<TService, TItem> (string.Empty, fetch_all_pages: true);
                    }
                }

                _logger.LogInformation ("Getting cache items: {0}", cache_name);
                // ToList copies the cached sequence, so the local filtering below never changes
                // the cached list.
                var list = cache.Items.ToList ();

                // A null or empty query, or a bare $filter= in any letter case, counts as no
                // filter and returns the full cached list.
                if (!string.IsNullOrEmpty (odata_query) && !odata_query.Equals ("$filter=", StringComparison.CurrentCultureIgnoreCase))
                {
                    var trimmed_odata_query = SanitiseODataQuery (odata_query);
                    _logger.LogInformation ("Filtering items: OData query = " + trimmed_odata_query);

                    // LinqToQuerystring applies the sanitised OData text to the in-memory list as
                    // a LINQ query, and the result is materialised into a new list.
                    list = list.AsQueryable ().LinqToQuerystring (trimmed_odata_query).ToList ();
                }
                return list;
            }
            else
            {
                // force_refresh is ignored on this path, and a null query is passed on unchanged.
                return FetchItems<TService, TItem> (odata_query, fetch_all_pages);
            }
        }

        /// <summary>
        /// Outside single-quoted literals, removes spaces before and after commas and collapses
        /// runs of spaces into one. For example, "$orderby=Name , Number" becomes
        /// "$orderby=Name,Number", and "a   b" becomes "a b". The literal 'a , b' is left as it is.
        /// </summary>
        public static string SanitiseODataQuery (string odata_query)
        {
            StringBuilder trimmed_odata_query = new StringBuilder (odata_query);
            bool in_qoute = false;
            for (int i = 0; i < trimmed_odata_query.Length; i++)
            {
                switch (trimmed_odata_query[i])
                {
                    case '\'':  // Start or end of quote, or escaped quote
                    {
                        // An opening quote with no closing quote leaves in_qoute set to the end,
                        // so nothing after it is trimmed.
                        if (!in_qoute)          // Start of quote
                        {                            
                            in_qoute = true;
                        }
                        else if (i + 1 < trimmed_odata_query.Length &&      // Escaped quote
                                 trimmed_odata_query[i + 1] == '\'')
                        {
                            // A doubled quote inside a literal is an escaped quote. Skipping the
                            // second quote keeps in_qoute true, so 'x''y' is read as one literal.
                            i++;   // Skip quote and following character
                        }
                        else                    // End of quote   
                        {
                            in_qoute = false;
                        }
                        break;
                    }
                    case ' ':   // Remove spaces directly before a comma and after a comma (the latter is not strictly necessary)
                    {
                        if (!in_qoute)  // Odata operands can include spaces, so don't remove if inside quotes
                        {
                            int next_index = i + 1;
                            while (next_index < trimmed_odata_query.Length && trimmed_odata_query[next_index] == ' ')
                            {
                                // Removing at next_index shifts the rest of the text left, so the
                                // loop keeps checking the same index until a non-space character
                                // or the end appears.
                                trimmed_odata_query.Remove (next_index, 1);         // Remove any space characters after the current one
                            }
                            if (next_index < trimmed_odata_query.Length && trimmed_odata_query[next_index] == ',')
                            {
                                trimmed_odata_query.Remove (i, 1);                  // Remove space characters before a comma
                                // After the space is removed the comma sits at i. The i-- cancels
                                // the loop's i++, so the comma case runs next at the same index
                                // and strips any spaces that follow it.
                                i--;                                                // Examine the comma now at this position
                                continue;
                            }
                        }
                        break;
                    }
                    case ',':   // Remove spaces directly after a comma
                    {
                        if (!in_qoute)  // Odata operands can include spaces, so don't remove if inside quotes
                        {
                            int next_index = i + 1;
                            while (next_index < trimmed_odata_query.Length && trimmed_odata_query[next_index] == ' ')
                            {
                                trimmed_odata_query.Remove (next_index, 1);         // Remove any space characters after the current one
                            }
                        }
                        break;
                    }
                }
            }
            return trimmed_odata_query.ToString ();
        }

        public bool ServerAllowsToLowerMethod
        {
            // True only when the company file's product version is below 2015 and the session is a
            // cloud server. For example, "2014.3" splits into [2014,3], which is less than [2015],
            // so it gives true on a cloud server; "2015" and "2015.1" give false. A null or empty
            // ProductVersion throws ArgumentNullException.
            get { return CompareVersions (CompanyFile.ProductVersion, "2015") < 0 && ApiSession.IsCloudServer; }
        }

        /// <summary>
        /// Compares versions numerically by splitting on runs of non-digits and comparing the parts
        /// left to right, returning a negative, zero or positive value. When all shared parts
        /// match, the version with more parts is greater, so "2015.0" is greater than "2015".
        /// </summary>
        static int CompareVersions (string version1_string, string version2_string)
        {
            if (string.IsNullOrEmpty(version1_string))
                throw new ArgumentNullException(nameof(version1_string));
            if (string.IsNullOrEmpty(version2_string))
                throw new ArgumentNullException(nameof(version2_string));

            // Empty pieces from leading or trailing separators are dropped, so "v2015.1" reads as
            // [2015,1]. A digit run beyond the int range makes int.Parse throw OverflowException.
            var version1 = System.Text.RegularExpressions.Regex.Split(version1_string, @"[^\d]+").Where(s => !string.IsNullOrEmpty(s)).Select(int.Parse).ToArray();
            var version2 = System.Text.RegularExpressions.Regex.Split(version2_string, @"[^\d]+").Where(s => !string.IsNullOrEmpty(s)).Select(int.Parse).ToArray();

            int range = Math.Min(version1.Length, version2.Length);
            for (int i = 0; i < range; i++)
            {
                int compare_result = version1[i].CompareTo(version2[i]);
                if (compare_result != 0)
                    return compare_result;
            }

            if (version1.Length > version2.Length)
                return 1;
            if (version1.Length < version2.Length)
                return -1;
            return 0;
        }
        #endregion

        #region Helpers for auto retry and session invalidation
        /// <summary>
        /// GetRange, Get and Insert wrap the matching SDK calls in BaseCall, so every read and
        /// insert routed through them shares the same retry and session-invalidation handling.
        /// </summary>
        PagedCollection<TItem> GetRange<TService, TItem>(
            TService service,
            CompanyFile cf,
            string queryString,
            ICompanyFileCredentials credentials,
            string eTag = null)
            where TService : ReadableRangeService<TItem>
            where TItem : class
        {
            return BaseCall(() => service.GetRange(cf, queryString, credentials, eTag));
        }

        TItem Get<TService, TItem>(
            TService service,
            CompanyFile cf,
            Guid uid,
            ICompanyFileCredentials credentials,
            string eTag = null)
            where TService : ReadableService<TItem>
            where TItem : class
        {
            return BaseCall(() => service.Get(cf, uid, credentials, eTag));
        }

        string Insert<TService, TItem>(
            TService service,
            CompanyFile cf,
            TItem item,
            ICompanyFileCredentials credentials)
            where TService : MutableService<TItem>
            where TItem : BaseEntity
        {
            return BaseCall(() => service.Insert(cf, item, credentials));
        }

        /// <summary>
        /// Runs func. On failure, ProcessException either rethrows at once or returns a retry
        /// limit. The limit only ever rises, and attempts continue while counter &lt;= limit. A
        /// lone 401 or 504 therefore allows one retry, and rate limits allow up to four calls in
        /// total.
        /// </summary>
        TItem BaseCall<TItem>(Func<TItem> func) where TItem : class
        {
            var limit = 0;
            var counter = 0;
            Exception e;
            do
            {
                try
                {
                    // Logged only on retries. limit shows the highest retry count any failure has
                    // asked for so far.
                    if (counter > 0)
                        _logger.LogInformation($"Retry {counter} of {limit}");
                    return func();
                }
                catch (Exception ex)
                {
                    e = ex;
                    _logger.LogWarning (ex, ex.ToString ());
                    var current_limit = ProcessException(ex, counter);
                    if (limit < current_limit)
                    {
                        limit = current_limit;
                        _logger.LogInformation ($"Setting Retry Count = {limit}");

                    }
                    // Trace for repeated rate limits: the failures at counter 0 to 3 sleep 1, 2, 4
                    // and 8 seconds and each return 3. counter then reaches 4, the loop condition
                    // fails, and the fourth failure is thrown.
                    counter++;
                }

            } while (counter <= limit);
            // Reached only after the retries are used up. Exceptions that ProcessException
            // rethrows leave from inside the catch and never get here.
            throw e;
        }
        #endregion

        #region Retry Handler for Rate Limit Errors
        /// <summary>
        /// Decides whether a failed SDK call may be retried. It returns the retry limit for the
        /// retryable cases and throws the original exception for every other case, including any
        /// exception that is not an API communication error.
        /// </summary>
        int ProcessException(Exception ex, int retry_count)
        {

            if (ex is MYOB.AccountRight.SDK.ApiCommunicationException api_exception)
            {
                switch (api_exception.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        // A 401 calls Invalidate and ClearCaches on the session before allowing
                        // one retry, so the retried call runs against the session in whatever
                        // state those calls leave it.
                        ApiSession.Invalidate();
                        ApiSession.ClearCaches();
                        return 1;
                    case HttpStatusCode.Forbidden:
                        // Only a 403 whose first listed error is named RateLimitError is retried;
                        // any other 403 is rethrown at once.
                        switch (api_exception.Errors.First()?.Name)
                        {
                            case "RateLimitError":
                                if(retry_count > 3)
                                    throw api_exception;
                                break;
                            default:
                                throw api_exception;
                        }
                        // Exponential back-off on the calling thread: 1 << retry_count gives waits
                        // of 1, 2, 4 and 8 seconds for retry counts 0 to 3, and the thread is
                        // blocked during each wait.
                        System.Threading.Thread.Sleep((1 << retry_count) * 1000);
                        return 3;
                    case HttpStatusCode.GatewayTimeout:
                        // A gateway timeout is retried once, immediately and without any wait.
                        return 1;
                    default:
                        throw api_exception;
                }
            }
            else throw ex;
        }
        
        #endregion
    }
}
