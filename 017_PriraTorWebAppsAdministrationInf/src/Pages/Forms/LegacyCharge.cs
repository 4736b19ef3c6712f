/*
 * Adapts a PaymentsCharge to ICharge by copying its amount, currency and credit flag once, so
 * later changes to the source are not seen.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Payments;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms;

public class LegacyCharge : ICharge
{
    public LegacyCharge(PaymentsCharge charge)
    {
        Amount = charge.Amount;
        Currency = charge.Currency;
        Credit = charge.Credit;
    }

    public string Amount { get; }
    public string Currency { get; }
    public bool Credit { get; }
}
