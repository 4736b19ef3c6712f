/*
 * Stores the configured payment provider instances in PaymentSettings.Instances, a list that
 * starts empty rather than null. Each instance names its provider by the ProviderId string,
 * carries its own ProviderSetting list, and has Enabled and Deleted flags.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Payments;

namespace PriraTor.WebApps.Administration.Infrastructure.Models;

public class PaymentProviderInstance
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Enabled { get; set; }
    public string ProviderId { get; set; }
    public List<ProviderSetting> Settings { get; set; }
    public bool Deleted { get; set; }
}

public class PaymentSettings
{
    public List<PaymentProviderInstance> Instances { get; set; } = new();
}
