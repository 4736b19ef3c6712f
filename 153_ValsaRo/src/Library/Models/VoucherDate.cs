/*
 * Holds candidate voucher dates: today, the period end, the invoice date, and a custom date with
 * its formula text.
 */
using System;

namespace ValsaRo.Library.Models
{
    public class VoucherDate
    {
        public DateTime Today { get; set; }

        public DateTime CurrentPeriodEndDate { get; set; }

        public DateTime InvoiceDate { get; set; }

        public DateTime Custom { get; set; }

        public string CustomFormula { get; set; }
    }
}
