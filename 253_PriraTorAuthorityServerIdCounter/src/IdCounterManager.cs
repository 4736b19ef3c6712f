using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.IdCounters.Database;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.IdCounters;

/// <summary>
/// Manages the ID Counters database, such as controlling the resetting of id counters.
/// </summary>
public class IdCounterManager
(
    ICountersRepository counters_db,
    ILogger<IdCounterManager> logger
)
{
    private readonly ILogger _logger = logger;
    private readonly ICountersRepository _countersDb = counters_db;

    /// <summary>
    /// Load all the Timed Reset ID Counters, and check if they're due for
    /// a time-based reset.
    /// </summary>
    public void UpdateExpiredTimedResetIDCounters()
    {
        // Each due counter is reset at most once per run. A reset failure is logged and the loop
        // moves on to the next counter.
        foreach (var id_counter in _countersDb.GetAllTimedResetIDCounters())
        {
            // Compared against local time. Once ResetDate has passed, the counter is due on every
            // run until its reset succeeds.
            if (id_counter.ResetDate < DateTime.Now)
            {
                try
                {
                    ResetCounter(id_counter.IDCounterID);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Reset counter {Id} failed. Ex={Exception}", id_counter.IDCounterID, ex);
                }
            }
        }
    }

    /// <summary>
    /// Resets the ID Counter to its starting value and stores the Counter's request History
    /// in the archive table
    /// </summary>
    /// <param name="id">The ID Counter's id</param>
    public Ardalis.Result.Result<IDCounter> ResetCounter(int id)
    {
        var counter = _countersDb.GetIDCounter(id);

        if (counter == null)
        {
            _logger.LogWarning("Could not find counter with id {Id}", id);
            return Ardalis.Result.Result<IDCounter>.NotFound($"Could not find counter with id {id}");
        }

        // Two resets of the same counter on the same day produce the same archive name.
        var date = DateTime.Now.ToString("yyyy-MM-dd");
        var archive_name = $"{date}_{counter.CounterName}";

        // History is archived and cleared before the counter value changes.
        _countersDb.ArchiveCopyThenClearRequestHistory(counter, archive_name);

        if (counter.CounterType == (int)IDCounter.CounterTypes.TIMED)
        {
            return ResetTimedCounter(counter);
        }

        return ResetStandardCounter(counter);
    }

    /// <summary>
    /// Standard counters always restart at 1, whatever value they were created with.
    /// </summary>
    private IDCounter ResetStandardCounter(IDCounter counter)
    {
        counter.CurrentValue = 1;
        return _countersDb.EditIDCounter(counter);
    }

    private IDCounter ResetTimedCounter(IDCounter counter)
    {
        var timed = _countersDb.GetTimedResetIDCounter(counter.ID);

        counter.CurrentValue = timed.OriginalValue;
        timed.ResetCount++;
        // The next date is counted from the previous ResetDate, not from now. If several periods
        // were missed, it advances by one period per run. AddMonths clamps to the end of shorter
        // months, so a date on the 31st moves to the 30th or earlier and stays there. Any other
        // period leaves the date unchanged.
        timed.ResetDate = timed.ResetPeriod switch
        {
            "yearly" => timed.ResetDate.AddYears(1),
            "monthly" => timed.ResetDate.AddMonths(1),
            _ => timed.ResetDate,
        };

        // The counter value is saved before the timed record.
        counter = _countersDb.EditIDCounter(counter);
        _countersDb.EditTimedResetIDCounter(timed);

        return counter;
    }
}
