/*
 * Stores named counters in a SQLite GlobalCounters table and hands out the next number for each.
 * Every write runs in a serializable transaction on the injected context. On any failure that
 * transaction is rolled back, a rollback error is only logged, and the original exception is
 * rethrown. GetNextNumberAsync first tries to seed the row at 1 and returns 1 when that insert
 * took effect. Otherwise it reads the row, lets CalculateNextNumber pick the value, and writes it
 * back with a timestamp from the TimeProvider's local clock.
 */
using PriraTor.Persistence.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Persistence;

internal sealed class GlobalCountersRepository(SqliteApplicationDbContext db_context, TimeProvider time_provider, ILogger logger) : IGlobalCountersRepository
{
    /// <summary>
    /// Value used when GetNextNumberAsync seeds a counter, after a daily reset, and after the
    /// counter reaches long.MaxValue, so the first number handed out is 1.
    /// </summary>
    private const int INITIAL_VALUE = 1;

    private readonly SqliteApplicationDbContext _dbContext = db_context;

    private readonly TimeProvider _timeProvider = time_provider;

    private readonly ILogger _logger = logger;

    /// <summary>
    /// Primary-key lookup that yields null when no row has this Id.
    /// </summary>
    public async Task<GlobalCounterDto?> GetCounterAsync(string counter_id)
    {
        return await _dbContext.GlobalCounters.FindAsync([counter_id]).ConfigureAwait(false);
    }

    /// <summary>
    /// INSERT OR IGNORE skips the insert when the Id already exists, so a later call with a
    /// different initial_value leaves the stored value untouched.
    /// </summary>
    public async Task CreateCounterIfNotExistsAsync(string counter_id, long initial_value)
    {
        using IDbContextTransaction transaction = await _dbContext.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable).ConfigureAwait(false);

        try
        {
            // One-time initialization of counter
            DateTimeOffset now = _timeProvider.GetLocalNow();

            int affected = await _dbContext.Database.ExecuteSqlInterpolatedAsync($"""
                INSERT OR IGNORE INTO GlobalCounters (Id, CurrentValue, LastUpdated)
                VALUES ({counter_id}, {initial_value}, {now})
                """).ConfigureAwait(false);

            // affected is 1 only when a row was actually inserted; 0 means the counter already
            // existed and nothing is logged.
            if (affected == 1)
            {
                _logger.LogInformation("Global counter {CounterId} created with initial value {InitialValue}", counter_id, initial_value);
            }

            await transaction.CommitAsync().ConfigureAwait(false);
        }
        catch
        {
            // A failing rollback is swallowed after logging so that throw still surfaces the
            // exception that caused it.
            try { await transaction.RollbackAsync().ConfigureAwait(false); }
            catch (Exception rb_ex) { _logger.LogError("Rollback transaction failed. Ex={ex}", rb_ex); }
            throw;
        }
    }

    /// <summary>
    /// Overwrites any existing value and timestamp unconditionally; the stored value counts as
    /// already issued, so resetting to 1 makes the next GetNextNumberAsync return 2.
    /// </summary>
    public async Task ResetCounterAsync(string counter_id, long initial_value)
    {
        using IDbContextTransaction transaction = await _dbContext.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable).ConfigureAwait(false);

        try
        {
            DateTimeOffset now = _timeProvider.GetLocalNow();

            // SQLite’s REPLACE INTO is an UPSERT: it deletes any row with the same primary key (Id) and inserts the new one
            await _dbContext.Database.ExecuteSqlInterpolatedAsync($"""
                REPLACE INTO GlobalCounters (Id, CurrentValue, LastUpdated)
                VALUES ({counter_id}, {initial_value}, {now})
                """).ConfigureAwait(false);

            // Log reset
            _logger.LogInformation("Reset global counter {CounterId} to {InitialValue}", counter_id, initial_value);

            await transaction.CommitAsync().ConfigureAwait(false);
        }
        catch
        {
            try { await transaction.RollbackAsync().ConfigureAwait(false); }
            catch (Exception rb_ex) { _logger.LogError("Rollback transaction failed. Ex={ex}", rb_ex); }
            throw;
        }
    }

    public async Task<long> GetNextNumberAsync(string counter_id, GlobalCounterOptions options)
    {
        // Use serializable transaction to prevent concurrent updates
        using IDbContextTransaction transaction = await _dbContext.Database.BeginTransactionAsync(System.Data.IsolationLevel.Serializable).ConfigureAwait(false);

        try
        {
            DateTimeOffset now = _timeProvider.GetLocalNow();

            // One-time initialization of counter
            int affected = await _dbContext.Database.ExecuteSqlInterpolatedAsync($"""
                INSERT OR IGNORE INTO GlobalCounters (Id, CurrentValue, LastUpdated)
                VALUES ({counter_id}, {INITIAL_VALUE}, {now})
                """).ConfigureAwait(false);

            // On a fresh insert, 1 is both stored and returned, so the first caller gets 1 and the
            // following call gets 2.
            if (affected == 1)
            {
                _logger.LogInformation("Created global counter {CounterId} with initial value {NextNumber}", counter_id, INITIAL_VALUE);
                await transaction.CommitAsync().ConfigureAwait(false);
                return INITIAL_VALUE;
            }

            // Counter already exists, get current value and calculate next number
            GlobalCounterDto counter = await _dbContext.GlobalCounters.AsNoTracking().FirstAsync(x => x.Id == counter_id);

            long next_number = CalculateNextNumber(counter_id, options, now, counter);

            // Update the counter
            _dbContext.GlobalCounters.Update(new GlobalCounterDto { Id = counter.Id, LastUpdated = now, CurrentValue = next_number });

            await _dbContext.SaveChangesAsync().ConfigureAwait(false);
            await transaction.CommitAsync().ConfigureAwait(false);

            return next_number;
        }
        catch
        {
            try { await transaction.RollbackAsync().ConfigureAwait(false); }
            catch (Exception rb_ex) { _logger.LogError("Rollback transaction failed. Ex={ex}", rb_ex); }
            throw;
        }
    }

    /// <summary>
    /// Checks run in order: daily reset first, then overflow, then plain increment. Example: with
    /// ResetDaily, LastUpdated on one date and now on a later date gives 1; on the same date, a
    /// stored 41 gives 42; a stored long.MaxValue gives 1 instead of overflowing.
    /// </summary>
    private long CalculateNextNumber(string counter_id, GlobalCounterOptions options, DateTimeOffset timestamp, GlobalCounterDto counter)
    {
        long next_number;

        // Compares only calendar dates, so a counter last updated at 23:59 resets at 00:01 the
        // next day, while a LastUpdated dated later than now never triggers a reset.
        if (options is GlobalCounterOptions.ResetDaily && counter.LastUpdated.Date < timestamp.Date) // A calendar day has elapsed since the last update
        {
            next_number = INITIAL_VALUE;
            _logger.LogInformation("Resetting global counter {CounterId} to {NextNumber}. Day has elapsed since last increment on {LastUpdated}", counter_id, next_number, counter.LastUpdated.ToString("O"));
        }
        else if (counter.CurrentValue == long.MaxValue)
        {
            next_number = INITIAL_VALUE;
            _logger.LogWarning("Incrementing global counter {CounterId} would result in overflow. Resetting to {NextNumber}", counter_id, next_number);
        }
        else
        {
            next_number = counter.CurrentValue + 1;
            _logger.LogInformation("Incrementing global counter {CounterId} to {NextNumber}", counter_id, next_number);
        }

        return next_number;
    }
}
