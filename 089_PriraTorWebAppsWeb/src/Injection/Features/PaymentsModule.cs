/*
 * Registers payment handling: the provider modules from four provider assemblies, a shared
 * provider service and payment model strategy, the provider instance repository, the transaction
 * handlers and repository, and the payments bootstrap. The repositories are created per resolve,
 * while the services and the bootstrap are singletons.
 */
using System.Reflection;
using Autofac;
using PriraTor.WebApps.Administration.API.Requests.Features.Payments;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Payments.Modules;
using PriraTor.WebApps.Payments.Providers.CalbeTra;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Web.Bootstrap;

namespace PriraTor.WebApps.Web.Injection.Features;

public class PaymentsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        loadProviderModules(builder);

        builder.RegisterType<PaymentProviderService>()
               .AsImplementedInterfaces()
               .SingleInstance();

        // The provider instances kept in the settings (077), which the administration API lists and edits.
        builder.RegisterType<PriraTor.WebApps.Payments.Legacy.PaymentProviderInstanceRepository>()
               .As<PriraTor.WebApps.Administration.Payments.IPaymentProviderInstanceRepository>()
               .InstancePerDependency();

        builder.RegisterType<PaymentModelStrategy>()
               .AsImplementedInterfaces()
               .SingleInstance();

        registerTransactions(builder);

        builder.RegisterType<PaymentsBootstrap>()
               .AsSelf()
               .SingleInstance();
    }

    /// <summary>
    /// Passes the assembly holding TransactionRepository to RegisterMediatrHandlers, then registers
    /// the repository itself, so the handlers are taken from the same assembly as the repository.
    /// </summary>
    private static void registerTransactions(ContainerBuilder builder)
    {
        var assembly = typeof(TransactionRepository).Assembly;
        builder.RegisterMediatrHandlers(assembly);

        builder.RegisterType<TransactionRepository>()
               .AsImplementedInterfaces()
               .InstancePerDependency();
    }

    private void loadProviderModules(ContainerBuilder builder)
    {
        loadProviderModule<CalbeTraProvider>(builder);
        loadProviderModule<WebApps.Payments.Providers.MerchantWarrior.MerchantWarriorProvider>(builder);
        loadProviderModule<WebApps.Payments.Providers.Stripe.StripeProvider>(builder);
        loadProviderModule<WebApps.Payments.Providers.Blackbaud.BlackbaudProvider>(builder);
    }

    /// <summary>
    /// Only the assembly of TProvider matters: every concrete IProviderModule type in it is
    /// registered as a singleton under its interfaces.
    /// </summary>
    private void loadProviderModule<TProvider>(ContainerBuilder builder) where TProvider : IProvider
    {
        builder.RegisterAssemblyTypes(typeof(TProvider).Assembly)
               .Where(type => type.IsAssignableTo<IProviderModule>())
               .AsImplementedInterfaces()
               .SingleInstance();
    }
}
