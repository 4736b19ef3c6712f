// Written for the build: the request handlers of the account API (012) that its controllers send to.
using Autofac;

namespace PriraTor.WebApps.Web.Injection;

public class AccountModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterMediatrHandlers(typeof(PriraTor.WebApps.Account.API.Controllers.AccountController).Assembly);
    }
}
