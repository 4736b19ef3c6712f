// Written for the build: the form the indexing stages (056) record app-credit use in, without a
// cancellation token.
namespace PriraTor.WebApps.AppCredit.Throughput;

public static class AppCreditQuotaFacadeExtensions
{
    public static Task<bool> Process(this IAppCreditQuotaFacade facade, Guid entityId, string entity, decimal creditCount, string? pageId) =>
        facade.Process(entityId, entity, creditCount, pageId, CancellationToken.None);
}
