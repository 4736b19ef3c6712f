/*
 * Storage contract for counters, counter types, timed reset settings and request history. The
 * controller, IdCounterManager and the cleanup job all read and write through it.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;

namespace PriraTor.AuthorityServer.IdCounters.Database;

public interface ICountersRepository
{
    IList<IDCounter> GetAllIDCounters();
    IList<IDCounterType> GetAllIDCounterTypes();
    IDCounter GetIDCounter(int id);
    IDCounter IncrementIDCounter(IDCounterIncrementRequest request);
    IDCounter AddIDCounter(IDCounter counter);
    IDCounter EditIDCounter(IDCounter counter);
    bool DeleteIDCounter(int id);
    /// <summary>
    /// IdCounterManager calls this before changing a counter's value, passing an archive name of
    /// the form yyyy-MM-dd_CounterName.
    /// </summary>
    IDCounter ArchiveCopyThenClearRequestHistory(IDCounter counter, string archive_name);

    IList<TimedResetIDCounter> GetAllTimedResetIDCounters();
    TimedResetIDCounter GetTimedResetIDCounter(int id_counter_id);
    TimedResetIDCounter AddTimedResetIDCounter(TimedResetIDCounter timed_reset_id_counter);
    TimedResetIDCounter EditTimedResetIDCounter(TimedResetIDCounter timed_reset_id_counter);
    bool DeleteTimedResetIDCounter(int timed_reset_id_counter);

    Task DeleteRequestHistoryBeforeDate(string counter_name, DateTimeOffset date);
}
