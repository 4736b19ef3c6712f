/*
 * Registers MicrosoftQueryService under its own class only, created anew for each resolve.
 */
using Autofac;
using PriraTor.WebApps.Integrations.Microsoft;

namespace PriraTor.WebApps.Web.Injection.Integrations;

public class MicrosoftModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<MicrosoftQueryService>()
               .AsSelf();
    }
}
