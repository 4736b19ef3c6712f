using PriraTor.Data.CsvDb;

namespace PriraTor.Core.Data.CsvDb;

/// <summary>
/// A table lock that represents a group of locks on the underlying authority server
/// </summary>
/// <param name="name">The name of the table</param>
public class CsvDbAuthorityServerTableLock(
    string name,
    CsvDbAuthorityServerSharedTableLock shared_lock) : CsvDbTableLock(name)
{
    /// <summary>
    /// State is owned by the shared lock, so every table in the group reports the same value.
    /// </summary>
    public override bool IsLocked
    {
        get => _sharedLock.IsLocked;
        // Setting is rejected because locking one table locks the whole group.
        protected set => throw new InvalidOperationException("IsLocked is read only for CsvDbAuthorityServerTableLock");
    }

    // Forward lock/unlock requests to the shared lock
    public override void Lock() => _sharedLock.Lock();
    /// <summary>
    /// Unlocking any one table releases the whole group.
    /// </summary>
    public override void Unlock() => _sharedLock.Unlock();

    private readonly CsvDbAuthorityServerSharedTableLock _sharedLock = shared_lock;
}
