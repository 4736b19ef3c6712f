/*
 * Parses the submitted digest time with the current culture's short-time pattern and truncates it
 * to the hour. It then stores the result on the caller's profile as HH:00:00. Input that fails to
 * parse is stored as null.
 */
using System.Globalization;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Util;
using MediatR;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.Account.API.Requests.Account.Handlers;

public class SetDigestTimeRequestHandler : IRequestHandler<SetDigestTimeRequest>
{
    private readonly IProfileService _profileService;
    private readonly IPrincipal _user;

    public SetDigestTimeRequestHandler(IProfileService profileService, IPrincipal user)
    {
        _profileService = profileService;
        _user = user;
    }
    
    public async Task Handle(SetDigestTimeRequest request, CancellationToken cancellationToken)
    {
        var parseDigestResult = LocalTimePattern.Create("t", CultureInfo.CurrentCulture).Parse(request.DigestTime);
        
        // The 09:00 passed here is only TryGetValue's failure value. Because the method returns
        // false on failure, null is kept instead. Example under en-US: "2:45 PM" parses to 14:45.
        LocalTime? digestTime = parseDigestResult.TryGetValue(new LocalTime(9, 0), out LocalTime result) ? result : null;

        string digestTimeNormalized = null;

        if (digestTime.HasValue)
        {
            // The HH:00:00 format drops the minutes, so 14:45 is stored as "14:00:00".
            digestTimeNormalized = digestTime.Value.ToString("HH:00:00", CultureInfo.CurrentCulture);
        }
        
        // The user id comes from the injected IPrincipal, not from the request.
        await _profileService.SetDigestTime(_user.GetUserId(), digestTimeNormalized);
    }
}
