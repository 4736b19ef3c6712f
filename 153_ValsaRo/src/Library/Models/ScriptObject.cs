/*
 * Holds voucher and invoice dates, invoice totals and a vendor code, alongside period dates taken
 * from a BcSession. The vendor itself is looked up through that session on demand.
 */
using System;
namespace ValsaRo.Library.Models
{
	public class ScriptObject
    {
		private readonly BcSession _session;

		public ScriptObject(BcSession session)
		{
			// The period dates are read only once, here, so later changes to the session config
			// are not reflected.
			CurrentPeriodEndDate = session.Config.CurrentPeriodEndDate;
			CurrentPeriodStartDate = session.Config.CurrentPeriodStartDate;

			_session = session;
		}

		public DateTime VoucherDate { get; set; }

		public DateTime InvoiceDate { get; set; }

		public DateTime Today { get => DateTime.Today; }

		public DateTime CurrentPeriodEndDate { get; }

		public DateTime CurrentPeriodStartDate { get; }

        public string ValidationError { get; set; }

		public string VendorCode { get; set; }

		public decimal GrossTotal { get; set; }

		public decimal TaxTotal { get; set; }

		public decimal NetTotal { get; set; }

		public decimal TaxableAmount { get; set; }

		public decimal TaxFreeAmount { get; set; }

		public string UserName { get => Environment.UserName; }

		/// <summary>
		/// Calls GetVendor on every read, including each read of VendorSortCode.
		/// </summary>
		public Vendor Vendor => _session.GetVendor(VendorCode);

		public string VendorSortCode => Vendor.VendorSortCode;
	}
}
