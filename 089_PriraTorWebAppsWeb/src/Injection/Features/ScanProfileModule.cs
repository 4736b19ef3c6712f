/*
 * Registers the legacy scan profile service as the one shared implementation of
 * IScanProfileService.
 */
using Autofac;
using PriraTor.WebApps.Feature.ScanProfiles;

namespace PriraTor.WebApps.Web.Injection.Features;

public class ScanProfileModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<LegacyScanProfileService>()
               .As<IScanProfileService>()
               .SingleInstance();
    }
}
