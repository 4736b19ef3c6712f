/*
 * Registers the key manager service as a single shared IKeyManagerService.
 */
using Autofac;
using PriraTor.WebApps.Account.Keys;

namespace PriraTor.WebApps.Web.Injection;

public class KeyModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<KeyManagerService>().As<IKeyManagerService>().SingleInstance();
    }
}
