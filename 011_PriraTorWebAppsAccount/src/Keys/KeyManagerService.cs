/*
 * Keeps users' application keys in one JSON file, accessed through IFileSystem so that the storage
 * behind the path can be swapped. The list is loaded lazily by keys() on first use and then held
 * in _keys. Every public method takes _sync before touching the list. Create and Delete write the
 * whole list back with save() while still holding that lock.
 */
using System.IO.Abstractions;
using System.Security.Cryptography;
using System.Text.Json;

namespace PriraTor.WebApps.Account.Keys;

/// <summary>
/// Issues, lists, finds and deletes users' application keys. Keys are kept in a JSON file under
/// App_Data, read once and written back on every change; a key is 32 random bytes in hex.
/// </summary>
public class KeyManagerService : IKeyManagerService
{
	public const string KeysPath = "~/App_Data/_internal/keys/keys.json";

	private readonly IFileSystem _fileSystem;
	private readonly string _path;
	/// <summary>
	/// Guards both _keys and the file, so two callers never load the list twice or interleave their
	/// writes.
	/// </summary>
	private readonly object _sync = new();
	/// <summary>
	/// Null until keys() first runs, then the single in-memory copy; later changes to the file on
	/// disk are never read back.
	/// </summary>
	private List<ApplicationKey> _keys;

	public KeyManagerService(IFileSystem fileSystem) : this(fileSystem, KeysPath)
	{
	}

	public KeyManagerService(IFileSystem fileSystem, string path)
	{
		_fileSystem = fileSystem;
		_path = path;
	}

	public Task<IApplicationKey> Create(IProfile user)
	{
		if (user == null)
		{
			throw new ArgumentNullException(nameof(user));
		}

		var key = new ApplicationKey
		{
			Id = Guid.NewGuid(),
			Key = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant(),
			User = user.IdentityId,
			Name = user.Name,
			Enabled = true,
			Created = DateTimeOffset.Now
		};

		lock (_sync)
		{
			keys().Add(key);
			save();
		}

		return Task.FromResult<IApplicationKey>(key);
	}

	public Task Delete(Guid Id)
	{
		lock (_sync)
		{
			// The file is rewritten only when a key with that id was actually removed, so an
			// unknown id leaves the file untouched.
			if (keys().RemoveAll(k => k.Id == Id) > 0)
			{
				save();
			}
		}

		return Task.CompletedTask;
	}

	public List<IApplicationKey> ApplicationKeys(IProfile user)
	{
		lock (_sync)
		{
			return keys().Where(k => k.User == user.IdentityId).Cast<IApplicationKey>().ToList();
		}
	}

	/// <summary>
	/// The key with exactly this value, or null; the caller checks Enabled.
	/// </summary>
	public IApplicationKey? GetApplicationKey(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}

		lock (_sync)
		{
			// FixedTimeEquals returns false for different lengths and otherwise checks every byte,
			// so the time taken does not depend on how many leading characters of the candidate
			// match a stored key.
			return keys().FirstOrDefault(k => CryptographicOperations.FixedTimeEquals(
				System.Text.Encoding.UTF8.GetBytes(k.Key), System.Text.Encoding.UTF8.GetBytes(key)));
		}
	}

	private List<ApplicationKey> keys()
	{
		if (_keys != null)
		{
			return _keys;
		}

		_keys = _fileSystem.File.Exists(_path)
			? JsonSerializer.Deserialize<List<ApplicationKey>>(_fileSystem.File.ReadAllText(_path)) ?? new List<ApplicationKey>()
			: new List<ApplicationKey>();
		return _keys;
	}

	private void save()
	{
		var directory = _fileSystem.Path.GetDirectoryName(_path);
		if (!string.IsNullOrEmpty(directory) && !_fileSystem.Directory.Exists(directory))
		{
			_fileSystem.Directory.CreateDirectory(directory);
		}

		_fileSystem.File.WriteAllText(_path, JsonSerializer.Serialize(_keys));
	}

	private class ApplicationKey : IApplicationKey
	{
		public Guid Id { get; set; }
		public string Key { get; set; }
		public string User { get; set; }
		public string Name { get; set; }
		public bool Enabled { get; set; }
		public DateTimeOffset Created { get; set; }
	}
}
