using System.Windows;

using Microsoft.Extensions.DependencyInjection;

using PriraTor.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations.Connectors.CsvLookups;
using PriraTor.Desktop.UI.Wpf.MainViewer;
using PriraTor.UI.Wpf.MainViewer.JobPage.SecondViewer;
using Application = System.Windows.Application;

namespace PriraTor.Desktop.StartupAndExit;

/// <summary>
/// Desktop-only service registrations for PriraTor
/// </summary>
internal static class PriraTorDesktopServiceExtensions
{
    /// <summary>
    /// Registers desktop-specific services (WPF, MediatR handlers)
    /// </summary>
    public static IServiceCollection AddPriraTorDesktopServices(this IServiceCollection services, ILogger logger)
    {        
        // WPF 'global' app object                
        services.AddSingleton<Application>();
        
        // UI presenters/views (Desktop-specific)
        services.AddTransient<AppView>();
        // Transient, so each resolve yields a new view and presenter, while the Application object
        // stays a single shared instance.
        services.AddTransient<AppPresenter>();

        // MediatR for Desktop (scans this assembly)
        services.AddMediatR(options =>
        {
            // Handlers are discovered only in this desktop assembly; handlers defined in other
            // assemblies are not registered by this call.
            options.RegisterServicesFromAssembly(typeof(PriraTorDesktopServiceExtensions).Assembly);
        });

        return services;
    }
}
