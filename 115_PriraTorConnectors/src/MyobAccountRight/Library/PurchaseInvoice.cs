using System;
using System.Collections.Generic;
using System.Linq;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;

namespace PriraTor.Connectors.MyobAccountRight.Library
{
    /// <summary>
    /// Parameters for an invoice (aka Purchase Bill in MYOB)
    /// </summary>
    public class PurchaseInvoice
    {
        public Guid? SupplierUID { get; set; }
        public Guid? CategoryUID { get; set; }
        public string InvoiceNumber { get; set; }
        public Guid? PurchaseOrderUid { get; set; }

        public DateTime Date { get; set; }

        public string Comments { get; set; }

        public string JournalMemo { get; set; }

        /// <summary>
        /// Get-only: callers fill this list rather than replace it.
        /// </summary>
        public List<PurchaseLineItem> Items { get; } = new List<PurchaseLineItem>();

        /// <summary>
        /// Totals are copied to the bill as given. Nothing here checks them against the lines,
        /// against freight, or against each other.
        /// </summary>
        public decimal NetTotal { get; set; }

        public decimal TaxTotal { get; set; }

        public decimal GrossTotal { get; set; }

        public bool IsTaxInclusive { get; set; }

        public decimal FreightTotal { get; set; }

        public Guid? FreightTaxCodeUID { get; set; }

        public Guid? ForeignCurrencyUid { get; set; }

        /// <summary>
        /// Generates a new Bill object with the values from this Bill.
        /// </summary>
        /// <typeparam name="BillType">The type of Bill to generate</typeparam>
        /// <returns>The Bill object</returns>
        private BillType AsBill<BillType>() where BillType : Bill, new()
        {
            // Fields shared by all four bill kinds; only the line conversion differs between them.
            BillType result = new BillType();  // SDK type

            result.Date = Date;
            result.IsTaxInclusive = IsTaxInclusive;
            // Always Open, whatever the input.
            result.Status = PurchaseStatus.Open;
            result.Subtotal = NetTotal;
            result.TotalTax = TaxTotal;
            result.TotalAmount = GrossTotal;
            result.SupplierInvoiceNumber = InvoiceNumber;
            result.Order = ApiClient.GuidToLink<PurchaseOrderLink>( PurchaseOrderUid );
            result.Comment = Comments;
            result.JournalMemo = JournalMemo;
            result.Supplier = ApiClient.GuidToLink<SupplierLink>( SupplierUID );
            result.Category = ApiClient.GuidToLink<CategoryLink>( CategoryUID );
            result.Freight = FreightTotal;
            result.FreightTaxCode = ApiClient.GuidToLink<TaxCodeLink>( FreightTaxCodeUID );
            result.ForeignCurrency = ApiClient.GuidToLink<CurrencyLink>( ForeignCurrencyUid );

            return result;
        }

        /// <summary>
        /// Generates a new Item Bill object with the values from this Bill.
        /// </summary>
        /// <returns>The Item Bill object</returns>
        public ItemBill AsItemBill()
        {
            ItemBill result = AsBill<ItemBill>();
            // Lines is a deferred Select over Items, evaluated when enumerated. Items changed
            // after this call still show up, and each enumeration builds new line objects. The
            // same applies to the other bill kinds below.
            result.Lines = Items.Select( item => item.AsItemBillLine() );
            return result;
        }

        /// <summary>
        /// Generates a new Miscellaneous Bill object with the values from this Bill.
        /// </summary>
        /// <returns>The Miscellaneous Bill object</returns>
        public MiscellaneousBill AsMiscellaneousBill()
        {
            MiscellaneousBill result = AsBill<MiscellaneousBill>();
            result.Lines = Items.Select( item => item.AsMiscellaneousBillLine() );
            return result;
        }

        /// <summary>
        /// Generates a new Professional Bill object with the values from this Bill.
        /// </summary>
        /// <returns>The Professional Bill object</returns>
        public ProfessionalBill AsProfessionalBill()
        {
            ProfessionalBill result = AsBill<ProfessionalBill>();
            result.Lines = Items.Select( item => item.AsProfessionalBillLine() );
            return result;
        }

        /// <summary>
        /// Generates a new Service Bill object with the values from this Bill.
        /// </summary>
        /// <returns>The Service Bill object</returns>
        public ServiceBill AsServiceBill()
        {
            ServiceBill result = AsBill<ServiceBill>();
            result.Lines = Items.Select( item => item.AsServiceBillLine() );
            return result;
        }
    }
}
