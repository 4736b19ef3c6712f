// Written for the build: the registrations that the administrator policy's handler (UserInOtherAdminsRequirementHandler,
// which Startup adds) depends on and that no module made: the admin permission service (017) over the cached
// admin permission settings, and the handler that checks an other-administrator's permission for a route.
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Web.Authorization.Requirements;

namespace PriraTor.WebApps.Web.Injection;

public class AdminPermissionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<AdminPermissionService>().As<IAdminPermissionService>().SingleInstance();
        builder.RegisterType<AuthorizeAdminPermissionHandler>().AsSelf().InstancePerDependency();
    }
}
