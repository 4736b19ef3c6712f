/*
 * Stores the caller's intray summary schedule on their profile. The time is parsed with the
 * current culture's short-time pattern and truncated to the hour as HH:00:00. The days are joined
 * with ';'. An unparseable time is saved as null, while the days are still saved.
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

public class SetIntraySummaryDayTimeRequestHandler : IRequestHandler<SetIntraySummaryDayTimeRequest>
{
    private readonly IProfileService _profileService;
    private readonly IPrincipal _user;

    public SetIntraySummaryDayTimeRequestHandler(IProfileService profileService, IPrincipal user)
    {
        _profileService = profileService;
        _user = user;
    }
    
    public async Task Handle(SetIntraySummaryDayTimeRequest request, CancellationToken cancellationToken)
    {
        var parseIntrayResult = LocalTimePattern.Create("t", CultureInfo.CurrentCulture).Parse(request.IntrayTime);
        
        // As in the digest handler, 09:00 is only the failure value; a failed parse leaves null.
        LocalTime? intrayTime = parseIntrayResult.TryGetValue(new LocalTime(9, 0), out LocalTime result) ? result : null;

        string intrayTimeNormalized = null;

        if (intrayTime.HasValue)
        {
            // Minutes are discarded, so an input of 8:30 AM is stored as "08:00:00".
            intrayTimeNormalized = intrayTime.Value.ToString("HH:00:00", CultureInfo.CurrentCulture);
        }

        // Uses ';', the separator GetCurrentUserHandler splits on when it reads IntrayDays back.
        string intrayDaysNormalized = string.Join(";", request.IntrayDays);
        
        // Time and days are written in one call, and a null time is passed through as is.
        await _profileService.SetIntrayDayTime(_user.GetUserId(), intrayTimeNormalized, intrayDaysNormalized);
    }
}
