using System.IO.Abstractions;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Encryption;

namespace WebApps.Integrations.Tests;

/// <summary>
/// A web-app site folder for one test: the settings file, the encryption key and the administration
/// storage (a SQLite file), as the web app keeps them.
/// </summary>
public sealed class TestSite : IDisposable
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), $"webapps-integrations-{Guid.NewGuid():N}");

    public SettingsManager Settings { get; }

    public IEncryptionHelper Encryption { get; }

    private readonly DbContextOptions _storageOptions;

    public TestSite()
    {
        Directory.CreateDirectory(Root);
        Settings = new SettingsManager(Path.Combine(Root, "settings.xml"), Path.Combine(Root, "backups"), new FileSystem(), null!);
        Encryption = new LegacyEncryptionHelper(new FileSystem(), Path.Combine(Root, "key.bin"));
        _storageOptions = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(Root, "storage.db")};pooling=false;").Options;
        using var storage = Storage();
        storage.Database.EnsureCreated();
    }

    public StorageContext Storage() => new SqliteStorageContext(_storageOptions);

    public void Dispose()
    {
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
