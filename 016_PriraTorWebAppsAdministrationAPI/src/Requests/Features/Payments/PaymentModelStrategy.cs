// Written for the build: the payment model strategy that 089's PaymentsModule registers and the forms page
// requests (GetFormsPageRequest, UpdateFormsPage) use to copy a forms page's payment section between the API
// model and the page's stored payment settings. Setting values are copied by id; a setting kept as a secret is
// not handed back to the model, and an empty value sent for it keeps the stored one.
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Payments;
using SettingValue = PriraTor.WebApps.Administration.API.Models.Features.Payments.SettingValue;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

public class PaymentModelStrategy : IPaymentModelStrategy
{
    public Task FromModel(Models.Apps.Forms.Payments? model, PaymentsSettings paymentSettings)
    {
        if (model == null || paymentSettings == null) return Task.CompletedTask;

        var stored = (paymentSettings.Settings ?? new()).ToDictionary(s => s.Id);
        paymentSettings.InstanceId = model.InstanceId;
        paymentSettings.CapabilityId = model.CapabilityId;
        paymentSettings.Settings = (model.Settings ?? new SettingValue[0]).Select(value =>
        {
            stored.TryGetValue(value.Id, out var previous);
            var keep = previous?.Secret == true && (value.Value == null || value.Value.All(string.IsNullOrEmpty));
            return new ProviderSetting
            {
                Id = value.Id,
                Secret = previous?.Secret ?? false,
                Encoded = previous?.Encoded ?? false,
                Values = keep ? previous!.Values : value.Value
            };
        }).ToList();
        paymentSettings.Charge = model.Charge == null
            ? null
            : new PaymentsCharge { Amount = model.Charge.Amount, Currency = model.Charge.Currency, Credit = model.Charge.Credit };
        return Task.CompletedTask;
    }

    public Task ToModel(PaymentsSettings paymentSettings, Models.Apps.Forms.Payments model)
    {
        if (paymentSettings == null || model == null) return Task.CompletedTask;

        model.InstanceId = paymentSettings.InstanceId;
        model.CapabilityId = paymentSettings.CapabilityId;
        model.Settings = (paymentSettings.Settings ?? new())
            .Select(s => new SettingValue { Id = s.Id, Value = s.Secret ? new string[0] : s.Values })
            .ToArray();
        model.Charge = paymentSettings.Charge == null
            ? null
            : new Models.Apps.Forms.Charge
            {
                Amount = paymentSettings.Charge.Amount, Currency = paymentSettings.Charge.Currency, Credit = paymentSettings.Charge.Credit
            };
        return Task.CompletedTask;
    }
}
