/*
 * Carries a PO number, a vendor code and a net amount, plus three boolean options for a purchase
 * order check.
 */
namespace ValsaRo.Library.Models
{
	public class PurchaseOrderValidation
    {
		public string PoNumber { get; set; }

		public string VendorCode { get; set; }

		public decimal NetAmount { get; set; }

		public bool AllowNonIssued { get; set; }

		public bool DenyNonJobPo { get; set; }

		public bool IgnorePoVendor { get; set; }
	}
}
