/*
 * Holds a form's payment settings: an enabled flag, a provider instance and capability, provider
 * settings and the charge.
 */
using System;
using PriraTor.WebApps.Administration.Payments;

namespace PriraTor.WebApps.Administration.Pages.Forms;

public interface IPayments
{
    bool Enabled { get; }
    
    Guid InstanceId { get; }
    string CapabilityId { get; }
    
    ProviderSetting[] Settings { get; }
    
    ICharge Charge { get; }
}
