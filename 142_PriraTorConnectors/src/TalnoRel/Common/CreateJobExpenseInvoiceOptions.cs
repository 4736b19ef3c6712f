/*
 * Holds the settable values for creating a job expense invoice; it has no logic of its own and
 * performs no checks.
 */
using System;

namespace PriraTor.Connectors.TalnoRel.Common
{
    internal class CreateJobExpenseInvoiceOptions
    {
        public string InvoiceNumber { get; set; }
        
        public string Description { get; set; }
        
        public string JobId { get; set; }
        
        public string AssignedToId { get; set; }
        
        public string JobExpenseInvoiceStatus { get; set; }
        
        public string JobExpenseInvoiceType { get; set; }
        
        /// <summary>
        /// The amount, both dates and the tax flag are nullable, so a value that was never set
        /// stays distinct from zero, the default date or false.
        /// </summary>
        public decimal? Amount { get; set; }
        
        public DateTime? IncurredDate { get; set; }
        
        public DateTime? DueDate { get; set; }
        
        public bool? NoTax { get; set; }

        public string AccountNumber { get; set; }

        public string AttachementType { get; set; }

        public string ApprovalStatus { get; set; }
    }
}
