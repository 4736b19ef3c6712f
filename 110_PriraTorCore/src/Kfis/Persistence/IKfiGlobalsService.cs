// Written for the build (not shipped): the KFI global variables (read and written by number) and their store.
namespace PriraTor.Core.Kfis.Persistence;

public interface IKfiGlobalsService
{
    Task<string> ReadGlobal(int id);

    Task WriteGlobal(int id, string value);
}

public interface IKfiGlobalsRepository
{
    Task AddOrUpdateAsync(KfiGlobal global_variable);

    Task<KfiGlobal?> FindByIdAsync(int id);
}
