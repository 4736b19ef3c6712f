/*
 * Holds an invoice's gross, net and GST amounts, a GST rate in percent and a rounding tolerance.
 * Computed properties derive GST, net, taxable and tax-free figures from them, each rounded to two
 * places with midpoints away from zero.
 */
using System;
namespace ValsaRo.Library.Models
{
	public class InvoiceAmount
    {
		public decimal GrossAmount { get; set; }

		public decimal NetAmount { get; set; }

		public decimal GstAmount { get; set; }

		public decimal GetGstAmountFromGross { get => CalculateGstAmountFromGross(GrossAmount, GstRate); }

		public decimal GetNetAmountFromGross { get => CalculateNetAmountFromGross(GrossAmount, GstRate); }

		public decimal GetNetAmountFromGrossMinusGst { get => CalculateNetAmountFromGrossMinusGst(GrossAmount, GstAmount); }

		/// <summary>
		/// Throws when gross minus GST does not equal net. GetTaxFreeAmount reads this property, so
		/// it throws in the same case.
		/// </summary>
		public decimal GetTaxableAmount { get => CalculateTaxableAmount(GrossAmount, GstAmount, NetAmount, GstRate, RoundingTolerance); }

		public decimal GetTaxFreeAmount { get => CalculateTaxFreeAmount(NetAmount, GetTaxableAmount); }

		public decimal GstRate { get; set; }

		public decimal RoundingTolerance { get; set; }

		public string PoNumber { get; set; }

		public string ValidationError { get; set; }


		private static decimal CalculateGstAmountFromGross(decimal gross_amount, decimal gst_rate)
		{
			decimal net_amount = CalculateNetAmountFromGross(gross_amount, gst_rate);

			return Math.Round(gross_amount - net_amount, 2, MidpointRounding.AwayFromZero);
		}

		private static decimal CalculateNetAmountFromGross(decimal gross_amount, decimal gst_rate)
		{
			// Divides out the rate: a gross of 110 at rate 10 gives 110 / 1.10 = 100.00.
			return Math.Round(gross_amount / (decimal.One + gst_rate / 100), 2, MidpointRounding.AwayFromZero);
		}

		private static decimal CalculateNetAmountFromGrossMinusGst(decimal gross_amount, decimal gst_amount)
		{
			return Math.Round(gross_amount - gst_amount, 2, MidpointRounding.AwayFromZero);
		}

		private static decimal CalculateTaxableAmount(decimal gross_amount, decimal gst_amount, decimal net_amount, decimal gst_rate, decimal rounding_tolerance)
		{
			ValsaRo.Plugin.Connection.Logger?.LogInfoNormal("Calculating taxable amount using GST rate {0}", gst_rate);

			if ((gross_amount - gst_amount) != net_amount)
				throw new Exception($"Invoice amounts do not balance (gross = {gross_amount}, gst amount = {gst_amount}, net amount = {net_amount})");

			// A zero GST amount or rate makes the whole net amount tax free. Returning here also
			// keeps the later division by the rate from ever seeing zero.
			if (gst_amount == 0 || gst_rate == 0)
				return 0;

			decimal calculated_gst_amount = decimal.Round(net_amount * (gst_rate / 100), 2, MidpointRounding.AwayFromZero);

			if (calculated_gst_amount.Equals(gst_amount))
				return net_amount;
			
			// Otherwise the charged GST is treated as covering only part of the net. For example,
			// gross 160, GST 10 and net 150 at rate 10 give a calculated GST of 15; this line
			// gives 10 x 10 = 100 taxable, and with a tolerance below 5 the method returns 100,
			// leaving 50 tax free.
			decimal calculated_net_amount = decimal.Round(gst_amount * (100 / gst_rate), 2, MidpointRounding.AwayFromZero);
			decimal calculated_tax_free_amount = net_amount - calculated_net_amount;

			decimal gst_amount_difference = Math.Abs(calculated_gst_amount - gst_amount);

			// A small gap caused by rounding, within RoundingTolerance, still counts the full net
			// as taxable.
			if (gst_amount_difference <= rounding_tolerance)
				return net_amount;

			// This difference equals calculated_net_amount, so the full net is returned when the
			// GST-derived taxable amount is negative.
			if (net_amount - calculated_tax_free_amount < 0)
				return net_amount;

			return calculated_net_amount;
		}

		private static decimal CalculateTaxFreeAmount(decimal net_total, decimal taxable_amount)
		{
			decimal tax_free_amount = net_total - taxable_amount;

			// Clamps to zero when the taxable amount exceeds the net total.
			if (tax_free_amount < 0)
				return 0;

			return tax_free_amount;
		}
	}
}
