// Missing from the shipped part: the payment process manager store (the Sqlite/SqlServer/SqlSchema
// repositories and PaymentProcessManagerContext implement it; the receiver uses it).
using PriraTor.WebApps.Common.Application.ProcessManagers;

namespace PriraTor.WebApps.Forms.Process_Managers;

public interface IPaymentProcessManagerRepository : IManagerRepository<PaymentProcessManager, PaymentProcessManagerMomento>
{
}

/// <summary>
/// The standalone payment store over its own SQLite file, which creates its table on start.
/// </summary>
public interface IPaymentProcessManagerContext : IPaymentProcessManagerRepository
{
    Task Bootstrap(CancellationToken cancellationToken);
}
