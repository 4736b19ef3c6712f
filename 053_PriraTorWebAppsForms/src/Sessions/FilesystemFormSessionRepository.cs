/*
 * Tracks form sessions in a concurrent map keyed by session id. Create puts a new session into the
 * map, and Get returns it, or a null result for an id that is not tracked. Rollback empties the
 * map and deletes this instance's temporary directory, and Dispose runs Rollback. That directory
 * lies under baseDir/temp and is named by a Guid drawn once at construction, so each repository
 * instance gets its own folder.
 */
using System.Collections.Concurrent;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Forms.Sessions;

public partial class FilesystemFormSessionRepository : IFormSessionRepository, IDisposable
{
	private readonly IFileSystem _filesystem;
	private readonly string _baseDir;
	private readonly Guid _tempId = Guid.NewGuid();
	private readonly ConcurrentDictionary<Guid, FormSession> _tracked = new();

	public FilesystemFormSessionRepository(IFileSystem filesystem, string baseDir)
	{
		_filesystem = filesystem;
		_baseDir = baseDir;
	}

	/// <inheritdoc />
	public Task<FormSession> Create()
	{
		var session = new FormSession();
		_tracked.TryAdd(session.Id, session);

		return Task.FromResult(session);
	}

	public Task<FormSession?> Get(Guid id, CancellationToken cancellationToken)
	{
		// An untracked id yields a task holding null.
		if (!_tracked.ContainsKey(id))
			return Task.FromResult<FormSession?>(null);

		return _tracked.TryGetValue(id, out var session) ? Task.FromResult<FormSession?>(session) : Task.FromResult<FormSession?>(null);
	}

	/// <inheritdoc />
	public async Task Rollback(CancellationToken ct)
	{
		await clearTracking();
	}

	private Task clearTracking()
	{
		return Task.Run(() =>
		{
			_tracked.Clear();
			if (TempDir.Exists)
				TempDir.Delete(true);
		});
	}

	private IDirectoryInfo TempDir => _filesystem.DirectoryInfo.FromDirectoryName(TempPath);
	private string TempPath => _filesystem.Path.Combine(_baseDir, "temp", _tempId.ToString());

	/// <inheritdoc />
	public void Dispose()
	{
		// Dispose cannot be awaited, so it blocks until the asynchronous rollback finishes.
		Rollback(CancellationToken.None).GetAwaiter().GetResult();
	}
}
