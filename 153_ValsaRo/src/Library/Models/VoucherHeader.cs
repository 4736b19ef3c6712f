/*
 * Flat voucher header with identifiers, dates and totals, single-line ETS, GL and job columns, and
 * lists of PO and GL expense lines.
 */
using System.Collections.Generic;

namespace ValsaRo.Library.Models
{
    public class VoucherHeader
    {
        public string BatchId { get; set; }

        public string VendorCode { get; set; }

        public string InvNo { get; set; }

        /// <summary>
        /// Dates are stored as strings, not as DateTime values.
        /// </summary>
        public string VchDate { get; set; }

        public string InvDate { get; set; }

        public string InvRecDate { get; set; }

        /// <summary>
        /// Totals are strings too; GstPercent is the only decimal in the header.
        /// </summary>
        public string NetTotal { get; set; }

        public string GrossTotal { get; set; }

        public string TaxTotal { get; set; }

        public string TaxableAmount { get; set; }

        public string TaxFreeAmount { get; set; }

        public decimal GstPercent { get; set; }

        public string Desc1 { get; set; }

        public string Desc2 { get; set; }

        public string InvStatus { get; set; }

        public string PoNumber { get; set; }

        //Voucher ETS Columns
        public string ETSCode { get; set; }
        public string ETSAmount { get; set; }
        public string ETSDescription { get; set; }
        public string ETSDescription2 { get; set; }
        public string ETSPerson { get; set; }

        //Voucher Format Type
        public string FormatType { get; set; }

        public string DocComment { get; set; }

        //Voucher GL Columns
        public string GLAccount { get; set; }
        public string GLComment1 { get; set; }
        public string GLComment2 { get; set; }
        public string GLExpenseAmount { get; set; }
        public string GLGSTCode { get; set; }

        //Voucher Job Columns
        public string JobNumber { get; set; }
        public string JobSection { get; set; }
        public string JobDepartment { get; set; }
        public string JobCostCentre { get; set; }
        public string JobCostType { get; set; }
        public string JobCostCode { get; set; }
        public string JobDescription { get; set; }
        public string JobExpenseAmount { get; set; }
        public string JobGSTCode { get; set; }

        /// <summary>
        /// Neither list is created here, so both read as null until they are assigned.
        /// </summary>
        public IList<POExpenseLine> PoExpenseLines { get; set; }

        public IList<GLExpenseLine> GLExpenseLines { get; set; }

    }
}
