/*
 * Keeps a local folder of table files in step with the Authority Server's table list, and caches
 * the server's metadata for lookup by name. RefreshTableFiles fetches the list and downloads only
 * changed or missing tables. It then deletes local .txt files that match no server table, swaps in
 * the new cached list and stamps the refresh time. Calls inside the expiration window return early
 * unless a successful UpdateWholeTable has set UpdateNeedsRefresh.
 */
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Data.CsvDb;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Core.AuthorityServer
{
	public class TablesManager
	{
		/// <summary>
		/// Set only by a successful UpdateWholeTable and cleared at the start of a refresh, so it
		/// bypasses the expiration window once.
		/// </summary>
		public bool UpdateNeedsRefresh
		{ get; private set; }

		public class TableInfo : TableMetadata
		{
			[JsonIgnore]
			public string LocalFilename { get; set; } = string.Empty;
		}

		public string TableCachePath { get; set; } = string.Empty;

		public TablesManager(TableClient table_client, ILogger logger, TimeSpan cache_expiration_time)
		{
			_logger = logger;
			_http = table_client;
			_cacheExpirationTime = cache_expiration_time;
		}

		public TableInfo? this[string table_name]
		{
			get
			{
				// Returns null before the first successful refresh; names match ignoring case, and
				// the first match wins.
				return CachedTablesInfo?.FirstOrDefault((table) => String.Equals(table.TableName, table_name, StringComparison.CurrentCultureIgnoreCase));
			}
		}

		/// <summary>
		/// Refresh the locally cached table files from the table list provided by the Authority Server.
		/// </summary>
		public bool RefreshTableFiles()
		{
			bool result = false;

			// Example: with a 10-minute expiration, a call 5 minutes after the last successful
			// refresh returns true without contacting the server. LastRefreshTime of MinValue
			// means no refresh has succeeded yet.
			if (!UpdateNeedsRefresh && LastRefreshTime != DateTime.MinValue && LastRefreshTime.Add(_cacheExpirationTime) > DateTime.UtcNow)
			{
				return true;
			}

			// Cleared before the server call, so if the fetch fails a later call inside the window
			// still returns early.
			UpdateNeedsRefresh = false;

			List<TableInfo> serverTablesInfo = new List<TableInfo>();

			_logger.LogDebug("Refreshing data tables from Authority Server");

			// This call sits outside any try block, so its exceptions reach the caller.
			ApiResult<IEnumerable<TableMetadata>> tables_result = Task.Run(() => _http.GetAllTablesAsync()).GetAwaiter().GetResult();
			if (tables_result.Success)
			{
				serverTablesInfo = tables_result.Value.Select(ConvertTableMetadataToInfo).ToList();

				if (!Directory.Exists(TableCachePath))
				{
					_logger.LogWarning("Remote server tables cache folder '{TableCachePath}' has been removed by another process", TableCachePath);
					DirectoryUtil.Create(TableCachePath, _logger);
				}

				List<CsvDbTableFileInfo> localTablesInfo = new List<CsvDbTableFileInfo>();
				// Only top-level .txt files are gathered, so other files in the folder are never
				// deleted below.
				foreach (string file in Directory.EnumerateFiles(TableCachePath, "*.txt", SearchOption.TopDirectoryOnly))
				{
					CsvDbTableFileInfo info = new CsvDbTableFileInfo(file, Path.GetFileNameWithoutExtension(file), new DateTime(1900, 1, 1), true);
					info.Refresh();

					localTablesInfo.Add(info);
				}

				foreach (TableInfo table in serverTablesInfo)
				{
					table.LocalFilename = TableNameToFilename(table.TableName);
					// Skipped only when a cached list exists, its LastModified equals the
					// server's, and the local file still exists.
					if (CachedTablesInfo != null && this[table.TableName]?.LastModified == table.LastModified && File.Exists(PathUtil.Combine(TableCachePath, this[table.TableName]?.LocalFilename ?? table.LocalFilename)))
					{
						_logger.LogDebug("Skipping download of server table '{TableName}' as it hasn't changed", table.TableName);
						continue;
					}

					// A failed download clears LastModified in the cached info, so the table is
					// downloaded again on the next refresh.
					if (!DownloadTableToFile(table, TableCachePath))
					{
						table.LastModified = default;
					}
				}

				List<string> filesToDelete = new List<string>();
				foreach (CsvDbTableFileInfo file in localTablesInfo)
				{
					// Matching ignores case: table "Rates " gives "Rates.txt", which keeps a local
					// "rates.txt".
					if (!serverTablesInfo.Any((t) => String.Equals(Path.GetFileName(file.FilePath), t.LocalFilename, StringComparison.InvariantCultureIgnoreCase)))
					{
						filesToDelete.Add(file.FilePath);
						_logger.LogInformation("Removing cached server table as it no longer exists on the server: '{FileName}'", Path.GetFileName(file.FilePath));
					}
				}

				FileUtil.SafeDeleteFiles(filesToDelete, new LoggedSafeFileDeleter(_logger));

				// The cache is replaced only after downloads and deletions, so a failed fetch
				// leaves the previous list in use.
				CachedTablesInfo = serverTablesInfo;
				LastRefreshTime = DateTime.UtcNow;
				result = true;
			}
			else
			{
				_logger.LogWarning(tables_result.ErrorMessage);
			}

			return result;
		}

		/// <summary>
		/// Download a table from the Authority Server to a local file.
		/// </summary>
		private bool DownloadTableToFile(TableInfo table, string folder)
		{
			string destination_path = string.Empty;
			try
			{
				destination_path = Path.Combine(folder, table.LocalFilename);
				_logger.LogInformation("Downloading server table '{TableName}'", table.TableName);

				ApiResult result = Task.Run(() => _http.DownloadTableToFileAsync(table.ID, destination_path)).GetAwaiter().GetResult();
				if (result.Success)
				{
					return true;
				}

				_logger.LogWarning(result.ErrorMessage);
			}
			catch (Exception exception)
			{
				_logger.LogWarning("Download failed: " + exception.Message);
			}

			return false;
		}

		private string TableNameToFilename(string table_name)
		{
			return table_name.Trim() + ".txt";
		}

		/// <summary>
		/// Replace all rows of the named table on the Authority Server.
		/// </summary>
		internal bool UpdateWholeTable(string table_name, IList<TableRow> rows)
		{
			// The server ID comes from the cached metadata, so the table must be in the last
			// successful refresh.
			TableInfo? table = this[table_name];
			try
			{
				if (table != null)
				{
					ApiResult result = Task.Run(() => _http.UpdateWholeTableAsync(table.ID, rows)).GetAwaiter().GetResult();

					if (result.Success)
					{
						// Forces the next RefreshTableFiles to fetch again even inside the
						// expiration window.
						UpdateNeedsRefresh = true; 
						return true;
					}

					_logger.LogWarning(result.ErrorMessage);

					_logger.LogWarning($"UpdateWholeTable '{table.TableName}' failed to update {rows.Count} rows");
				}
				else
				{
					_logger.LogWarning("UpdateWholeTable '" + table_name + "' failed - table does not exist");
				}
			}
			catch (Exception exception)
			{
				_logger.LogWarning("UpdateWholeTable '" + (table?.TableName ?? table_name) + "' failed: " + exception.Message);
			}

			return false;
		}

		/// <summary>
		/// LocalFilename stays empty here; RefreshTableFiles assigns it afterwards.
		/// </summary>
		private static TableInfo ConvertTableMetadataToInfo(TableMetadata table)
		{
			return new TableInfo()
			{
				ID = table.ID,
				TableName = table.TableName,
				Columns = table.Columns,
				Created = table.Created,
				LastModified = table.LastModified
			};
		}

		#region Private Members
		private readonly ILogger _logger;
		private readonly TableClient _http;
		private readonly TimeSpan _cacheExpirationTime;

		private List<TableInfo>? CachedTablesInfo { get; set; } = null;
		private DateTime LastRefreshTime { get; set; } = DateTime.MinValue;
		#endregion
	}
}
