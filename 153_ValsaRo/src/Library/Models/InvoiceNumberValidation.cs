/*
 * Pairs an invoice number with a vendor code for validation.
 */
namespace ValsaRo.Library.Models
{
	public class InvoiceNumberValidation
    {
		public string InvoiceNumber { get; set; }

		public string VendorCode { get; set; }
	}
}
