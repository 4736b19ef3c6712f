// Stand-in for the MYOB AccountRight API .NET SDK's entity services (not served here): one class per route the
// connector (115) reads or posts to; the HTTP work is in ReadableService/ReadableRangeService/MutableService (Api.cs).

namespace MYOB.AccountRight.SDK.Services.GeneralLedger
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

    /// <summary>
    /// Binds each contract type to one AccountRight API route. Every class only passes its
    /// constructor arguments on to ReadableRangeService or MutableService and names the route that
    /// those bases send their requests to.
    /// </summary>
    public class AccountService : ReadableRangeService<Account>
    {
        public AccountService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "GeneralLedger/Account";
    }

    public class TaxCodeService : ReadableRangeService<TaxCode>
    {
        public TaxCodeService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "GeneralLedger/TaxCode";
    }

    /// <summary>
    /// JobService and CategoryService, like AccountService above, can only read here. In the SDK
    /// they derive from MutableService and can also insert, update and delete records.
    /// </summary>
    public class JobService : ReadableRangeService<Job>
    {
        public JobService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "GeneralLedger/Job";
    }

    public class CategoryService : ReadableRangeService<Category>
    {
        public CategoryService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "GeneralLedger/Category";
    }

    public class CurrencyService : ReadableRangeService<Currency>
    {
        public CurrencyService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "GeneralLedger/Currency";
    }

}

namespace MYOB.AccountRight.SDK.Services.Contact
{
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;

    /// <summary>
    /// The customer, supplier and employee services derive from ReadableRangeService in this stub,
    /// so they can only read cards. In the SDK they are MutableService classes that can also
    /// insert, update and delete them.
    /// </summary>
    public class CustomerService : ReadableRangeService<Customer>
    {
        public CustomerService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Contact/Customer";
    }

    public class SupplierService : ReadableRangeService<Supplier>
    {
        public SupplierService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Contact/Supplier";
    }

    public class EmployeeService : ReadableRangeService<Employee>
    {
        public EmployeeService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Contact/Employee";
    }

}

namespace MYOB.AccountRight.SDK.Services.Inventory
{
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;

    /// <summary>
    /// ItemService and, below, ActivityService can only read in this stub. The SDK's ItemService
    /// and ActivityService derive from MutableService and can also write.
    /// </summary>
    public class ItemService : ReadableRangeService<Item>
    {
        public ItemService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Inventory/Item";
    }

}

namespace MYOB.AccountRight.SDK.Services.TimeBilling
{
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;

    public class ActivityService : ReadableRangeService<Activity>
    {
        public ActivityService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "TimeBilling/Activity";
    }

}

namespace MYOB.AccountRight.SDK.Services.Purchase
{
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;

    public class BillService : ReadableRangeService<Bill>
    {
        public BillService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Bill";
    }

    public class ItemBillService : MutableService<ItemBill>
    {
        public ItemBillService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Bill/Item";
    }

    public class MiscellaneousBillService : MutableService<MiscellaneousBill>
    {
        public MiscellaneousBillService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Bill/Miscellaneous";
    }

    public class ProfessionalBillService : MutableService<ProfessionalBill>
    {
        public ProfessionalBillService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Bill/Professional";
    }

    public class ServiceBillService : MutableService<ServiceBill>
    {
        public ServiceBillService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Bill/Service";
    }

    public class PurchaseOrderService : ReadableRangeService<PurchaseOrder>
    {
        public PurchaseOrderService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Order";
    }

    public class ItemPurchaseOrderService : MutableService<ItemPurchaseOrder>
    {
        public ItemPurchaseOrderService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Order/Item";
    }

    public class MiscellaneousPurchaseOrderService : MutableService<MiscellaneousPurchaseOrder>
    {
        public MiscellaneousPurchaseOrderService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Order/Miscellaneous";
    }

    public class ProfessionalPurchaseOrderService : MutableService<ProfessionalPurchaseOrder>
    {
        public ProfessionalPurchaseOrderService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Order/Professional";
    }

    public class ServicePurchaseOrderService : MutableService<ServicePurchaseOrder>
    {
        public ServicePurchaseOrderService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/Order/Service";
    }

    public class SupplierPaymentService : MutableService<SupplierPayment>
    {
        public SupplierPaymentService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Purchase/SupplierPayment";
    }

}

namespace MYOB.AccountRight.SDK.Services.Sale
{
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

    public class InvoiceService : ReadableRangeService<Invoice>
    {
        public InvoiceService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Invoice";
    }

    public class ItemInvoiceService : MutableService<ItemInvoice>
    {
        public ItemInvoiceService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Invoice/Item";
    }

    public class MiscellaneousInvoiceService : MutableService<MiscellaneousInvoice>
    {
        public MiscellaneousInvoiceService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Invoice/Miscellaneous";
    }

    public class ProfessionalInvoiceService : MutableService<ProfessionalInvoice>
    {
        public ProfessionalInvoiceService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Invoice/Professional";
    }

    public class ServiceInvoiceService : MutableService<ServiceInvoice>
    {
        public ServiceInvoiceService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Invoice/Service";
    }

    public class TimeBillingInvoiceService : MutableService<TimeBillingInvoice>
    {
        public TimeBillingInvoiceService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Invoice/TimeBilling";
    }

    public class OrderService : ReadableRangeService<Order>
    {
        public OrderService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/Order";
    }

    public class CustomerPaymentService : MutableService<CustomerPayment>
    {
        public CustomerPaymentService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Sale/CustomerPayment";
    }

}

namespace MYOB.AccountRight.SDK.Services.Banking
{
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;

    public class ReceiveMoneyTxnService : MutableService<ReceiveMoneyTxn>
    {
        public ReceiveMoneyTxnService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Banking/ReceiveMoneyTxn";
    }

    public class SpendMoneyTxnService : MutableService<SpendMoneyTxn>
    {
        public SpendMoneyTxnService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "Banking/SpendMoneyTxn";
    }

}
