/*
 * Registers account and profile services with Autofac, choosing the profile updater from
 * configuration. The constructor keeps the configuration it is given, and Load reads it once to
 * pick either the real or the no-op updater. The five profile services are each registered under
 * all their interfaces with Autofac's default per-dependency lifetime, as is the login service.
 */
using System.Linq;
using Autofac;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Account.UserAudit;
using PriraTor.WebApps.Web.Account.Profiles;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Web.Injection
{
    public class ProfileModule : Module
    {
        private const string InternalProfileDb = @"~/App_Data/_internal/profile/profile.db3";
        
        private readonly IConfiguration _configuration;

        public ProfileModule(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<UserLoginService>().As<IUserLoginService>();
            
            registerProfile(builder);
            
            // Negotiate must be a direct child key of Authentication:Providers, matched exactly
            // and case-sensitively. If it is present, ProfileUpdater is made per dependency.
            // Otherwise, including when the section is missing or empty, one shared
            // NoOpProfileUpdater is used.
            if (_configuration.GetSection("Authentication:Providers").GetChildren().Any(section => section.Key == "Negotiate"))
            {
                builder.RegisterType<ProfileUpdater>().As<IProfileUpdater>();
            }
            else
            {
                builder.RegisterType<NoOpProfileUpdater>().As<IProfileUpdater>().SingleInstance();
            }
        }
        
        
        
        private void registerProfile(ContainerBuilder builder)
        {
            builder.RegisterType<ProfileService>()
                .AsImplementedInterfaces();

            builder.RegisterType<ProfileUserDefinedService>()
                .AsImplementedInterfaces();

            builder.RegisterType<ProfileNotificationService>()
                .AsImplementedInterfaces();
            
            builder.RegisterType<ProfileDelegatePermissionService>()
                .AsImplementedInterfaces();

            builder.RegisterType<ProfileManagerService>()
                .AsImplementedInterfaces();
        }
    }
}
