/*
 * A payment field carrying one provider styling string, declared as a public field rather than a
 * property.
 */
namespace PriraTor.WebApps.Administration.Fields;

public class PaymentField : Field
{
    public string ProviderStyling;
}
