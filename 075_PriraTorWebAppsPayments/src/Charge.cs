namespace PriraTor.WebApps.Payments
{
	public class Charge
	{
		public enum ChargeType
		{
			Debit = 0,
			Credit = 1,
			// The forms payment handlers' (051) names: a credit, a debit, and the debit they make
			// for a page's recurring charge.
			Plus = Credit,
			Minus = Debit,
			Recurring = Debit,
		}

		public Charge()
		{
		}

		public Charge(decimal amount, string currency, ChargeType type = ChargeType.Debit)
		{
			Amount = amount;
			Currency = currency;
			Type = type;
		}

		public decimal Amount { get; internal set; }
		public ChargeType Type { get; internal set; }
		public string Currency { get; internal set; }

		/// <summary>
		/// A credit of zero in an empty currency; used where no money moved, such as a skipped
		/// charge or a non-charge provider response.
		/// </summary>
		public static Charge Zero => new Charge(0M, "", ChargeType.Credit);
	}
}
