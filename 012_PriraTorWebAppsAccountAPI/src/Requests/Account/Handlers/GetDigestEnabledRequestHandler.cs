/*
 * Reports digests as enabled only when the cached notification settings list at least one digest
 * day. A null or empty DigestDays gives false.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests.Account.Handlers;

public class GetDigestEnabledRequestHandler : IRequestHandler<GetDigestEnabledRequest, bool>
{
    private readonly SettingsManager _settingsManager;

    public GetDigestEnabledRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }
    
    public async Task<bool> Handle(GetDigestEnabledRequest request, CancellationToken cancellationToken) =>
        _settingsManager.Cached.NotificationSettings.DigestDays is not null && _settingsManager.Cached.NotificationSettings.DigestDays.Length > 0;
}
