/*
 * Builds the lookups CsvDatabase on the chosen backing store in a new temp file and registers the
 * local cache folder as a source. A remote source named "Remote", backed by an authority server
 * with its own local cache, can be added or removed afterwards.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Data.CsvDb;
using PriraTor.Core.IO;
using PriraTor.Data.CsvDb;
using PriraTor.Data.CsvDb.Access;
using PriraTor.Data.CsvDb.Sqlite;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Common;

public class LookupsFactory
{
	private readonly ILogger _logger;

	public LookupsFactory(ILogger logger) => _logger = logger;

	public CsvDatabase Create(LookupsBackingDatabase lookups_backing_database, string lookups_cache_folder)
	{
		var lookups = CreateLookupsDatabase(lookups_backing_database);
		lookups.IgnoreRefreshPeriod = 5;
		lookups.RegisterSource(new CsvDbTablesFolderSource("Local", lookups_cache_folder, ".txt"));

		return lookups;
	}

	private CsvDatabase CreateLookupsDatabase(LookupsBackingDatabase lookups_backing_database)
	{
		// Each backing store gets a new temp file. Access uses the accdb extension in a 64-bit
		// process and mdb otherwise. Any unknown enum value throws NotImplementedException.
		return lookups_backing_database switch
		{
			LookupsBackingDatabase.SqliteAccess2Sqlite => new CsvDatabase(new CsvDatabaseTranslatedSqliteBacking(FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("db", _logger), new AccessToSqliteQueryTranslator(_logger), _logger), _logger),
			LookupsBackingDatabase.Sqlite => new CsvDatabase(new CsvDatabaseSqliteBacking(FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("db", _logger), _logger), _logger),
			LookupsBackingDatabase.Access2007 => new CsvDatabase(new CsvDatabaseAccessBacking(FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(System.Environment.Is64BitProcess ? "accdb" : "mdb", _logger), _logger), _logger),
			_ => throw new NotImplementedException($"No factory for lookups database type {lookups_backing_database}"),
		};
	}

	/// <summary>
	/// If the server cannot create a tables manager, a warning is logged and any "Remote" source
	/// registered earlier is removed.
	/// </summary>
	public void RegisterAuthorityServerSource(CsvDatabase lookups, AuthorityServerContext authority_server, TimeSpan cache_expiration_time)
	{
		if (authority_server.CanCreateTablesManager)
		{
			var remote_tables_manager = authority_server.CreateTablesManager(cache_expiration_time);

			lookups.RegisterSource(new CsvDbTablesAuthoritySource("Remote", remote_tables_manager, new CsvDbTablesTransientFolderSource("RemoteCache", remote_tables_manager.TableCachePath, _logger), new CsvDbAuthorityServerTableLockFactory(authority_server)));
		}
		else
		{
			_logger.LogWarning("Cannot use data tables on Authority Server, no server is configured");

			RemoveAuthorityServerSource(lookups);
		}
	}

	public void RemoveAuthorityServerSource(CsvDatabase lookups)
	{
		// Must match the source name used in RegisterAuthorityServerSource.
		var name = "Remote";

		// The ContainsSource check makes removal a no-op when no remote source is present.
		if (lookups.ContainsSource(name))
			lookups.RemoveSource(name);
	}
}
