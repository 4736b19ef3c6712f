/*
 * Field subtype with no settings of its own, matched by the "payment" type value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class PaymentField : Field
{
    public new const string TypeId = "payment";
}
