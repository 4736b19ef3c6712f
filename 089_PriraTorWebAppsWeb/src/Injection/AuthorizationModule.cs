// Written for the build: the permission service that pages, caches and the profile service ask. Its
// executors (one per page kind and operation, with their per-check instances) and the legacy permission providers
// behind the permission repository live in the authorization parts of the apps (017, 022, 025, 027) and in this
// assembly; they are found there by their interfaces. The answers are cached briefly (CachedPermissionService).
using System.Reflection;
using Autofac;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Web.Injection;

public class AuthorizationModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        var assemblies = new[]
        {
            ThisAssembly,
            typeof(PriraTor.WebApps.Administration.Infrastructure.Services.AppPageOwnerPermissionExecutor).Assembly,
            typeof(PriraTor.WebApps.App.Forms.Authorization.Providers.FormsPageProvider).Assembly,
            typeof(PriraTor.WebApps.App.Indexing.Authorization.Providers.QueueProvider).Assembly,
            Assembly.Load("PriraTor.WebApps.App.Monitoring.Authorization")
        };

        builder.RegisterAssemblyTypes(assemblies).Where(t => typeof(IPermissionExecutor).IsAssignableFrom(t))
            .As<IPermissionExecutor>().InstancePerDependency();
        builder.RegisterAssemblyTypes(assemblies).Where(t => typeof(IPermissionExecutorInstance).IsAssignableFrom(t))
            .AsSelf().InstancePerDependency();
        builder.RegisterAssemblyTypes(assemblies).Where(t => typeof(ILegacyPermissionProvider).IsAssignableFrom(t))
            .As<ILegacyPermissionProvider>().InstancePerDependency();
        builder.RegisterType<LegacyPermissionsRepository>().As<IPermissionsRepository>().InstancePerDependency();

        // The policies' requirement handlers beside the one Startup adds: administrators pass the "administrator" policy
        // unless UserInOtherAdminsRequirementHandler fails a restricted one, and service keys the "AdminAccessKey" policy.
        builder.RegisterType<PriraTor.WebApps.Web.Authorization.Requirements.UserHasAdministratorRoleHandler>()
            .As<Microsoft.AspNetCore.Authorization.IAuthorizationHandler>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Web.Authorization.Requirements.AdminServiceKeyRequirementHandler>()
            .As<Microsoft.AspNetCore.Authorization.IAuthorizationHandler>().InstancePerDependency();

        // Which pages the caller may view (the page API's handlers ask it).
        builder.RegisterType<PriraTor.WebApps.Web.Authorization.PagePermissionFacade>().AsSelf().InstancePerDependency();
        builder.RegisterType<IntrospectivePermissionsService>().AsSelf().InstancePerDependency();
        // One cache for the app: its answers last ten seconds.
        builder.Register(context => new CachedPermissionService(context.Resolve<IntrospectivePermissionsService>()))
            .As<IPermissionsService>().SingleInstance();
    }
}
