/*
 * Connects payment domain events to persisted payment process managers through the base class,
 * registering one static handler per event type. A PaymentCreated event builds a fresh manager and
 * creates it in the repository. Started, failed and successful events load the manager by the
 * event's AggregateId, apply the event and save it back.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events.Payments;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Forms.Process_Managers;

public class PaymentProcessManagerReceiver : ProcessManagerBase<IPaymentProcessManagerRepository, PaymentProcessManager, PaymentProcessManagerMomento>
{
    /// <summary>
    /// Runs once for the type before first use, so the registrations are shared by all instances.
    /// </summary>
    static PaymentProcessManagerReceiver()
    {
        buildHandlers();
    }

    public PaymentProcessManagerReceiver(IPaymentProcessManagerRepository repository, ILogger<PaymentProcessManagerReceiver> logger)
        : base(repository, logger)
    {
    }

    private static void buildHandlers()
    {
        register<PaymentCreated>(handle);
        register<PaymentStarted>(handle);
        register<PaymentFailed>(handle);
        register<PaymentSuccessful>(handle);
    }

    private static async Task handle(IPaymentProcessManagerRepository repository, PaymentSuccessful e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager, default);
    }

    private static async Task handle(IPaymentProcessManagerRepository repository, PaymentFailed e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager, default);
    }

    private static async Task handle(IPaymentProcessManagerRepository repository, PaymentStarted e)
    {
        var manager = await repository.Find(e.AggregateId);
        await manager.Handler(e);
        await repository.Save(manager, default);
    }

    /// <summary>
    /// The only handler that creates a manager; the other three only load managers that already
    /// exist.
    /// </summary>
    private static async Task handle(IPaymentProcessManagerRepository repository, PaymentCreated e)
    {
        var manager = PaymentProcessManager.Create();
        await manager.Handler(e);
        await repository.Create(manager);
    }
}
