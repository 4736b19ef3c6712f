/*
 * Converts MYOB AccountRight purchase orders of four layouts (item, miscellaneous, professional
 * and service) into bills of the matching layout. Each public conversion creates an empty bill and
 * calls CopyPurchaseOrderToBill for the header fields that all layouts share. It then sets the
 * bill type and the header fields specific to that layout, and maps every order line to a new bill
 * line. All entity links pass through CloneToEntityUidLink, so the bill holds new link objects
 * that carry only the UID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MYOB.AccountRight.SDK.Contracts.Version2;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Library.Extensions
{
    internal static class PurchaseBillExtensions
    {
        /// <summary>
        /// Besides the shared header, this copies the delivery status, comment, promised date and
        /// shipping method. Its lines keep the quantities, discount percent and unit price.
        /// </summary>
        public static ItemBill ToItemBill(this ItemPurchaseOrder purchase_order)
        {
            var bill = new ItemBill();
            CopyPurchaseOrderToBill(purchase_order, bill);

            bill.BillType = BillType.Item;
            bill.BillDeliveryStatus = purchase_order.OrderDeliveryStatus;
            bill.Comment = purchase_order.Comment;
            bill.PromisedDate = purchase_order.PromisedDate;
            bill.ShippingMethod = purchase_order.ShippingMethod;

            // Lines can be null on the order, in which case the bill gets an empty list instead.
            // Null links on a line stay null, because CloneToEntityUidLink is an extension method
            // and checks its receiver.
            bill.Lines = purchase_order.Lines?.Select(order_line => new ItemBillLine
            {
                Description = order_line.Description,
                BillQuantity = order_line.BillQuantity,
                DiscountPercent = order_line.DiscountPercent,
                Item = order_line.Item.CloneToEntityUidLink(),
                Job = order_line.Job.CloneToEntityUidLink(),
                ReceivedQuantity = order_line.ReceivedQuantity,
                TaxCode = order_line.TaxCode.CloneToEntityUidLink(),
                Total = order_line.Total,
                Type = order_line.Type,
                UnitPrice = order_line.UnitPrice
            }).ToList() ?? new List<global::MYOB.AccountRight.SDK.Contracts.Version2.Purchase.ItemBillLine>();

            return bill;
        }

        /// <summary>
        /// Only the shared header and the bill type are set here. No delivery status, comment,
        /// promised date or shipping method is copied for this layout.
        /// </summary>
        public static MiscellaneousBill ToMiscellaneousBill(this MiscellaneousPurchaseOrder purchase_order)
        {
            var bill = new MiscellaneousBill();
            CopyPurchaseOrderToBill(purchase_order, bill);

            bill.BillType = BillType.Miscellaneous;

            // Miscellaneous lines link to a general ledger account instead of an item and carry no
            // quantities or prices, only a total.
            bill.Lines = purchase_order.Lines?.Select(order_line => new MiscellaneousBillLine
            {
                Description = order_line.Description,
                Account = order_line.Account.CloneToEntityUidLink(),
                Job = order_line.Job.CloneToEntityUidLink(),
                TaxCode = order_line.TaxCode.CloneToEntityUidLink(),
                Total = order_line.Total,
                Type = order_line.Type
            }).ToList() ?? new List<global::MYOB.AccountRight.SDK.Contracts.Version2.Purchase.MiscellaneousBillLine>();

            return bill;
        }

        /// <summary>
        /// This layout copies the delivery status, comment and promised date, but not a shipping
        /// method.
        /// </summary>
        public static ProfessionalBill ToProfessionalBill(this ProfessionalPurchaseOrder purchase_order)
        {
            var bill = new ProfessionalBill();
            CopyPurchaseOrderToBill(purchase_order, bill);

            bill.BillType = BillType.Professional;
            bill.BillDeliveryStatus = purchase_order.OrderDeliveryStatus;
            bill.Comment = purchase_order.Comment;
            bill.PromisedDate = purchase_order.PromisedDate;

            // Each professional line keeps its own Date in addition to the account, job and tax
            // code links.
            bill.Lines = purchase_order.Lines?.Select(order_line => new ProfessionalBillLine
            {
                Description = order_line.Description,
                Account = order_line.Account.CloneToEntityUidLink(),
                Date = order_line.Date,
                Job = order_line.Job.CloneToEntityUidLink(),
                TaxCode = order_line.TaxCode.CloneToEntityUidLink(),
                Total = order_line.Total,
                Type = order_line.Type
            }).ToList() ?? new List<global::MYOB.AccountRight.SDK.Contracts.Version2.Purchase.ProfessionalBillLine>();

            return bill;
        }

        /// <summary>
        /// This copies the same extra header fields as the item conversion, but its lines map an
        /// account and a total instead of an item, quantities and prices.
        /// </summary>
        public static ServiceBill ToServiceBill(this ServicePurchaseOrder purchase_order)
        {
            var bill = new ServiceBill();
            CopyPurchaseOrderToBill(purchase_order, bill);

            bill.BillType = BillType.Service;
            bill.BillDeliveryStatus = purchase_order.OrderDeliveryStatus;
            bill.Comment = purchase_order.Comment;
            bill.PromisedDate = purchase_order.PromisedDate;
            bill.ShippingMethod = purchase_order.ShippingMethod;

            bill.Lines = purchase_order.Lines?.Select(order_line => new ServiceBillLine
            {
                Description = order_line.Description,
                Account = order_line.Account.CloneToEntityUidLink(),
                Job = order_line.Job.CloneToEntityUidLink(),
                TaxCode = order_line.TaxCode.CloneToEntityUidLink(),
                Total = order_line.Total,
                Type = order_line.Type
            }).ToList() ?? new List<global::MYOB.AccountRight.SDK.Contracts.Version2.Purchase.ServiceBillLine>();

            return bill;
        }

        /// <summary>
        /// The generic constraints let one method serve all four layouts. It writes only header
        /// fields, and the callers fill Lines themselves.
        /// </summary>
        private static void CopyPurchaseOrderToBill<OrderLineType, BillLineType>(
            PurchaseOrderWithLines<OrderLineType> purchase_order,
            BillWithLines<BillLineType> purchase_bill)
            where OrderLineType : OrderLine, new()
            where BillLineType : BillLine, new()
        {
            // Amounts such as the balance due, subtotal, totals and tax are copied as they are and
            // are not recalculated from the lines.
            purchase_bill.AppliedToDate = purchase_order.AppliedToDate;
            purchase_bill.BalanceDueAmount = purchase_order.BalanceDueAmount;
            purchase_bill.Category = purchase_order.Category.CloneToEntityUidLink();
            purchase_bill.Date = purchase_order.Date;
            purchase_bill.Freight = purchase_order.Freight;
            purchase_bill.FreightTaxCode = purchase_order.FreightTaxCode.CloneToEntityUidLink();
            purchase_bill.IsReportable = purchase_order.IsReportable;
            purchase_bill.IsTaxInclusive = purchase_order.IsTaxInclusive;
            purchase_bill.JournalMemo = purchase_order.JournalMemo;
            purchase_bill.Number = purchase_order.Number;
            // The bill refers back to its source order through a link that holds only the order's
            // UID.
            purchase_bill.Order = new PurchaseOrderLink
            {
                UID = purchase_order.UID
            };
            purchase_bill.ShipToAddress = purchase_order.ShipToAddress;
            // Status is always set to Open, whatever state the order is in.
            purchase_bill.Status = PurchaseStatus.Open;
            purchase_bill.Subtotal = purchase_order.Subtotal;
            purchase_bill.Supplier = purchase_order.Supplier.CloneToEntityUidLink();
            purchase_bill.SupplierInvoiceNumber = purchase_order.SupplierInvoiceNumber;
            // Terms are rebuilt field by field into a new InvoiceTerms. purchase_order.Terms must
            // therefore be non-null, since each field is read from it directly.
            purchase_bill.Terms = new InvoiceTerms
            {
                BalanceDueDate = purchase_order.Terms.BalanceDueDate,
                Discount = purchase_order.Terms.Discount,
                DiscountDate = purchase_order.Terms.DiscountDate,
                DiscountExpiryDate = purchase_order.Terms.DiscountExpiryDate,
                DiscountForEarlyPayment = purchase_order.Terms.DiscountForEarlyPayment,
                DueDate = purchase_order.Terms.DueDate,
                PaymentIsDue = purchase_order.Terms.PaymentIsDue
            };
            purchase_bill.TotalAmount = purchase_order.TotalAmount;
            purchase_bill.TotalTax = purchase_order.TotalTax;
        }

        /// <summary>
        /// For a null link this returns null. Otherwise it returns a new instance of the same link
        /// type with only UID set, and any other property of the source link is left at its
        /// default. The new() constraint is what allows the instance to be constructed.
        /// </summary>
        private static LinkType CloneToEntityUidLink<LinkType>(this LinkType entity_link)
            where LinkType : BaseLink, new()
        {
            if (entity_link == null)
            {
                return default(LinkType);
            }

            return new LinkType
            {
                UID = entity_link.UID
            };
        }
    }
}
