/*
 * Stores the reorganise schedule and today flag in the cached settings, saves them, and returns a
 * mapped copy. An explicit RunToday wins. Otherwise today's weekday is checked against the
 * schedule, and a match sets the flag.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Database;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using MediatR;
using NodaTime;
using NodaTime.Extensions;

namespace PriraTor.WebApps.Administration.API.Requests.Database.Handler;

public class ScheduleRebuildDatabaseIndexesHandler : IRequestHandler<ScheduleRebuildDatabaseIndexesRequest, DatabaseSettingsModel>
{
    private readonly SettingsManager _settings;
    private readonly IMapper _mapper = new MapperConfiguration(cfg => { cfg.CreateMap<DatabaseSettings, DatabaseSettingsModel>(); }).CreateMapper();

    public ScheduleRebuildDatabaseIndexesHandler(SettingsManager settings)
    {
        _settings = settings;
    }
        
    public async Task<DatabaseSettingsModel> Handle(ScheduleRebuildDatabaseIndexesRequest request, CancellationToken cancellationToken)
    {
        // A null RunToday leaves the current flag as it is, unless the schedule check below sets
        // it.
        if (request.RunToday != null)
        {
            _settings.Cached.DatabaseSettings.ReorganiseToday = request.RunToday.Value;
        }

        // Overwritten unconditionally, so a null or empty schedule clears it.
        _settings.Cached.DatabaseSettings.ReorganiseSchedule = request.ReorganiseSchedule;


        //
        // Check to see if we are re-organising this morning.
        //
        if (request.RunToday == null && !string.IsNullOrEmpty(_settings.Cached.DatabaseSettings.ReorganiseSchedule))
        {
            var daysOfTheWeek = _settings.Cached.DatabaseSettings.ReorganiseSchedule.Split(";").ToList();
            // NodaTime IsoDayOfWeek as an int, in the system default zone: Monday is 1 and Sunday
            // is 7. A schedule of "1;3;5" therefore matches Monday, Wednesday and Friday. Entries
            // are compared as exact strings, so " 3" does not match.
            var today = (int) SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime().DayOfWeek;
            
            if (daysOfTheWeek.Contains(today.ToString()))
            {
                _settings.Cached.DatabaseSettings.ReorganiseToday = true;
            }
        }

        await _settings.Save(true);

        var settings = _mapper.Map<DatabaseSettingsModel>(_settings.Cached.DatabaseSettings);

        if (settings.ReorganiseToday)
        {
            // Next local midnight, computed the same way as in GetDatabaseInfoHandler.
            settings.MidnightDateTimeOffset = new DateTimeOffset(DateTimeOffset.Now.Date.AddDays(1));
        }


        return settings;

    }
}
