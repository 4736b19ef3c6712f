/*
 * Exercises a token store kept in a SQLite file inside a temporary folder. Each test opens
 * TokenManager objects or bare repositories on the same database path, so whatever one writes and
 * disposes is read back by another opened later. Every manager carries the same consumer identity
 * and integration id, which the save log must record. A counting locker stands in for the real one
 * so that lock calls can be observed. Dispose clears the SQLite pools before it deletes the
 * folder.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Integrations.TokenServices;
using PriraTor.Integrations.TokenServices.Persistence;
using PriraTor.Integrations.TokenServices.Persistence.Sqlite;

namespace Integrations.Tests._098_PriraTorIntegrationsTokenService;

public sealed class TokenStoreTests : IDisposable
{
    /// <summary>Counts lock calls; the named-event locker of the product works on Windows only.</summary>
    private sealed class CountingLocker : ITokenLocker
    {
        /// <summary>
        /// Acquire adds one and Release takes one away, ignoring the timeout, so balanced calls
        /// leave 0.
        /// </summary>
        public int Held;
        public void Acquire(TimeSpan timeout) => Held++;
        public void Release() => Held--;
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty folder and
    /// database.
    /// </summary>
    private readonly DirectoryInfo _folder = Directory.CreateTempSubdirectory();
    private string DatabasePath => Path.Combine(_folder.FullName, "tokens.db");

    private static readonly ConsumerIdentity Identity = new()
    {
        ApplicationName = "tests", ComputerName = "pc", ProcessId = 42, UserName = "alice"
    };

    public void Dispose()
    {
        // Pooled connections can keep the database file open, which would make the recursive
        // delete below fail.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        _folder.Delete(true);
    }

    /// <summary>
    /// Each manager gets its own factory and repository on the shared file. "integration-1" is the
    /// integration id the log test expects, and a fresh counting locker is used when none is given.
    /// </summary>
    private TokenManager Manager(string id, CountingLocker? locker = null)
    {
        ITokenRepositoryFactory factory = new SqliteTokenRepositoryFactory(NullLogger.Instance, DatabasePath);
        return new TokenManager(NullLogger.Instance, id, "integration-1", factory.Create(), locker ?? new CountingLocker(), Identity);
    }

    [Fact]
    public async Task Token_value_set_by_one_manager_is_read_by_another()
    {
        TokenValue written;
        // The writer is disposed before the reader is made, so the value must come back from the
        // file rather than from the same object.
        using (var manager = Manager("Token-A"))
        {
            written = await manager.SetTokenValueAsync("{\"access\":\"abc\"}", CancellationToken.None);
        }

        // Ids compare without case.
        using var reader = Manager("token-a");
        var read = await reader.GetTokenValueAsync(CancellationToken.None);

        Assert.NotNull(read);
        Assert.Equal("{\"access\":\"abc\"}", read!.Value);
        Assert.Equal(1, read.SchemaVersion);
        Assert.False(string.IsNullOrEmpty(written.RowVersion));
        // The row version returned by the save is the one stored with the value.
        Assert.Equal(written.RowVersion, read.RowVersion);
    }

    [Fact]
    public async Task Unknown_token_reads_as_null()
    {
        using var manager = Manager("none");
        // An id with no row reads as null rather than throwing.
        Assert.Null(await manager.GetTokenValueAsync(CancellationToken.None));
    }

    [Fact]
    public async Task Every_save_is_logged_with_the_consumer_and_gets_a_new_row_version()
    {
        using var manager = Manager("t");
        var first = await manager.SetTokenValueAsync("one", CancellationToken.None);
        var second = await manager.SetTokenValueAsync("two", CancellationToken.None);

        using var repository = new SqliteTokenRepositoryFactory(NullLogger.Instance, DatabasePath).Create();
        var log = (await repository.GetTokenLogEntriesAsync("t", CancellationToken.None)).ToList();
        var tokens = (await repository.ListAsync(CancellationToken.None)).ToList();

        Assert.NotEqual(first.RowVersion, second.RowVersion);
        // The log keeps one entry per save, in order, while the token table keeps only the latest
        // value, as checked below.
        Assert.Equal(["one", "two"], log.Select(e => e.TokenData));
        Assert.All(log, e => Assert.Equal(("tests", "pc", 42, "alice", "integration-1"), (e.ApplicationName, e.ComputerName, e.ProcessId, e.UserName, e.IntegrationId)));
        Assert.Equal("two", Assert.Single(tokens).TokenData);
    }

    [Fact]
    public async Task Delete_removes_the_token_and_its_history()
    {
        using (var manager = Manager("gone"))
        {
            await manager.SetTokenValueAsync("x", CancellationToken.None);
        }

        using var repository = new SqliteTokenRepositoryFactory(NullLogger.Instance, DatabasePath).Create();
        // Deleting by id removes both the token row and its log entries.
        await repository.DeleteAsync("gone", CancellationToken.None);

        Assert.Null(await repository.GetByIdAsync("gone", CancellationToken.None));
        Assert.Empty(await repository.GetTokenLogEntriesAsync("gone", CancellationToken.None));
    }

    [Fact]
    public async Task Old_history_is_pruned_by_date_and_the_token_stays()
    {
        using (var manager = Manager("p"))
        {
            await manager.SetTokenValueAsync("x", CancellationToken.None);
        }

        using var repository = new SqliteTokenRepositoryFactory(NullLogger.Instance, DatabasePath).Create();
        // A cutoff one day back keeps the entry written moments ago. A cutoff one day ahead
        // removes it, yet the token row itself stays.
        await repository.DeleteTokenLogsBeforeDateAsync(DateTimeOffset.Now.AddDays(-1), CancellationToken.None);
        Assert.Single(await repository.GetTokenLogEntriesAsync("p", CancellationToken.None));

        await repository.DeleteTokenLogsBeforeDateAsync(DateTimeOffset.Now.AddDays(1), CancellationToken.None);
        Assert.Empty(await repository.GetTokenLogEntriesAsync("p", CancellationToken.None));
        Assert.NotNull(await repository.GetByIdAsync("p", CancellationToken.None));
    }

    [Fact]
    public void Lock_calls_go_to_the_locker()
    {
        var locker = new CountingLocker();
        using var manager = Manager("l", locker);

        // AcquireLock and ReleaseLock each forward exactly one call, moving Held from 0 to 1 and
        // back.
        manager.AcquireLock(TimeSpan.FromSeconds(1));
        Assert.Equal(1, locker.Held);
        manager.ReleaseLock();
        Assert.Equal(0, locker.Held);
    }
}
