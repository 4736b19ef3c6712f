// Written for the build: the browser model of a form's payment field (VueHelper makes it from 015's PaymentField),
// and the factory the form handlers use to give it the page's payment provider settings, which 075's
// IPaymentProviderService.GetFieldConfiguration builds for the page's provider instance and capability.
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VuePaymentFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "payment";

    public VuePaymentFieldModel(PaymentField field) : base(field)
    {
        ProviderStyling = field.ProviderStyling;
    }

    [DataMember(Name = "providerStyling")] public string ProviderStyling { get; set; }

    [DataMember(Name = "provider")] public JObject Provider { get; set; }
}

public class VuePaymentProviderFactory
{
    private readonly IPaymentProviderService _payments;

    public VuePaymentProviderFactory(IPaymentProviderService payments)
    {
        _payments = payments;
    }

    public JObject For(IPayments payments, IFilterContext filter) => _payments.GetFieldConfiguration(payments, filter);
}
