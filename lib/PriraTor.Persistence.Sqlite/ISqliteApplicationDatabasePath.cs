// Written for the build (not shipped): where the application database file lives (110's
// SqliteApplicationDatabasePathAccessor answers it from the common data folder).
namespace PriraTor.Persistence.Sqlite;

public interface ISqliteApplicationDatabasePath
{
    string Value { get; }
}
