// Written for the build: prepares the file-storage database at start (the Sqlite, SqlServer and SqlSchema
// bootstraps implement it; the indexing bootstrap calls it).
namespace PriraTor.WebApps.FileManagement;

public interface IFileDbBootstrap
{
    Task Bootstrap();
}
