/*
 * Carries the values for creating an accounts payable invoice as settable properties, with no
 * behaviour of its own.
 */
using System;


namespace PriraTor.Connectors.TalnoRel.Common
{
    internal class CreateAccountsPayableInvoiceOptions
    {
        public string InvoiceNumber { get; set; }

        public string JobId { get; set; }

        public string AccountsPayableInvoiceStatus { get; set; }

        public string WorkOrderId { get; set; }

        /// <summary>
        /// The amount, the dates and the tax flag are nullable, so an unset value can be told apart
        /// from zero, the default date or false.
        /// </summary>
        public decimal? Amount { get; set; }

        public DateTime? DueDate { get; set; }

        public bool? NoTax { get; set; }

        public DateTime? InvoicedDate { get; set; }
        
        public string AttachementType { get; set; }

        public string AccountNumber {  get; set; }

        public string AttachmentName { get; set; }

        public string ApprovalStatus { get; set; }

        public string ApprovalNote { get; set; }
    }
}
