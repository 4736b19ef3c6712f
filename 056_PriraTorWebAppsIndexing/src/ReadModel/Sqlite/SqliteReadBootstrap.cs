// Written for the build: the SQLite read model's bootstrap, which Bootstrap.Run calls through
// IReadBootstrap and which was not shipped. No SQLite migrations were shipped either, so the
// schema comes from IndexingSqliteReadContext's model; LastEvent, where SqliteProjector keeps its
// replay position, is not in that model and is created here.
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Indexing.ReadModel.Sqlite
{
    public class SqliteReadBootstrap : IReadBootstrap
    {
        private readonly IndexingReadContext _context;

        public SqliteReadBootstrap(IndexingReadContext context)
        {
            _context = context;
        }

        public async Task Bootstrap()
        {
            await _context.Database.EnsureCreatedAsync();
            await _context.Database.ExecuteSqlRawAsync(
                "CREATE TABLE IF NOT EXISTS LastEvent (Key TEXT NOT NULL PRIMARY KEY, EventId TEXT NOT NULL, Timestamp TEXT NOT NULL)");
        }
    }
}
