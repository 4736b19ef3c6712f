/*
 * Works out a page's payment state once, at construction, from its fields and its stored payment
 * settings; nothing is read from the page afterwards.
 */
using System;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Payments;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    public class LegacyPayments : IPayments
    {
        public LegacyPayments(DFAPage page)
        {
            // Any PaymentField that is not disabled counts; disabled payment fields are ignored.
            var hasEnabledPaymentField = page.Fields
                .Where(f => f is PaymentField && !f.Disabled)
                .Any();

            // Both conditions must hold. A missing Payments block or InstanceId, or no enabled
            // payment field, leaves Enabled false and the other properties at their defaults:
            // Guid.Empty and nulls.
            if (page.Payments?.InstanceId == null || !hasEnabledPaymentField)
            {
                Enabled = false;
                return;
            }

            Enabled = true;
            // An InstanceId that is not a valid Guid string, for example "abc", becomes Guid.Empty
            // while Enabled stays true.
            InstanceId = Guid.TryParse(page.Payments.InstanceId, out var instanceId) ? instanceId : Guid.Empty;
            CapabilityId = page.Payments.CapabilityId;
            Charge = page.Payments.Charge == null ? null : new LegacyCharge(page.Payments.Charge);
            Settings = page.Payments.Settings.ToArray();
        }

        public bool Enabled { get; }

        public Guid InstanceId { get; }

        public string CapabilityId { get; }
        
        public ProviderSetting[] Settings { get; set; }
        public ICharge? Charge { get; set; }
    }
}
