/*
 * A charge given as amount and currency strings, plus a credit flag.
 */
namespace PriraTor.WebApps.Administration.Payments
{
    public interface ICharge
    {
        string Amount { get;  }
        string Currency { get; }
        bool Credit { get;  }
    }
}
