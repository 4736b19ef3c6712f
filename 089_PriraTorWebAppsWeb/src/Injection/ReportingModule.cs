/*
 * Registers the reporting service with Autofac as one instance shared by the whole container and
 * resolved through IReportingService.
 */
using Autofac;
using PriraTor.WebApps.Reporting.Core;
using PriraTor.WebApps.Reporting.Service;
using Microsoft.Extensions.Configuration;


namespace PriraTor.WebApps.Web.Injection
{
    public class ReportingModule : Module
    {
        public IConfiguration Configuration { get; }
        
        
        public ReportingModule(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        protected override void Load(ContainerBuilder builder)
        {
            registerService(builder);
        }

        private void registerService(ContainerBuilder builder)
        {
            // Autofac builds it on first resolve and, if it is disposable, disposes it with the
            // container.
            builder.RegisterType<ReportingService>()
                .As<IReportingService>()
                .SingleInstance();
        }
    }
}
