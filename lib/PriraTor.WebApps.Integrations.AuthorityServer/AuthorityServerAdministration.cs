// The authority-server calls of the administration API (016's authority-server handlers and their AutoMapper
// profile), part of the same integration (see AuthorityServerService.cs); no part declares them. Written from
// their callers over the server's API: api/v1/tables (the lookup tables), api/v1/counters (the ID counters) and
// api/v1/licensing/status, whose Server part is the server's identity.
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.WebApps.Integrations.AuthorityServer.Dto
{
    /// <summary>A lookup table of the server as the administration lists it.</summary>
    public class Table
    {
        public int ID { get; set; }
        public string TableName { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
        /// <summary>
        /// Columns starts empty, so a table built in code converts to TableMetadata without a null
        /// column list.
        /// </summary>
        public List<Column> Columns { get; set; } = [];

        /// <summary>The same table as the lookup calls take it.</summary>
        public static implicit operator TableMetadata(Table table) => table == null
            ? null
            : new TableMetadata
            {
                ID = table.ID, TableName = table.TableName, Created = table.Created, LastModified = table.LastModified,
                Columns = table.Columns.Select(c => new TableColumn
                {
                    ColumnName = c.ColumnName, ColumnType = c.ColumnType, DefaultValue = c.DefaultValue, Required = c.Required, Unique = c.Unique
                }).ToList()
            };
    }

    /// <summary>
    /// One column definition; the implicit conversion above copies it field by field into a
    /// TableColumn.
    /// </summary>
    public class Column
    {
        public string ColumnName { get; set; }
        public string ColumnType { get; set; }
        public string DefaultValue { get; set; }
        public bool Required { get; set; }
        public bool Unique { get; set; }
    }

    /// <summary>
    /// One entry of api/v1/counters, filled by JSON property name in GetIDCounters.
    /// </summary>
    public class IDCounter
    {
        public int ID { get; set; }
        public string CounterName { get; set; }
        public int CounterType { get; set; }
        public string Prefix { get; set; }
        public int PaddingWidth { get; set; }
        public int Step { get; set; }
        public int CurrentValue { get; set; }
        public string OutputValue { get; set; }
        public DateTime Created { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>A table's local copy: when it was written, its columns and its rows by column name.</summary>
    public class TableData
    {
        /// <summary>
        /// This is the CSV file's last write time in local time, while the freshness check in
        /// EnsureTableCsvUpdated compares UTC times.
        /// </summary>
        public DateTime LocalFileCreated { get; set; }
        public List<string> Columns { get; set; } = [];
        /// <summary>
        /// Each row maps a header name to that row's cell; when a name repeats, the first
        /// occurrence's cell is kept.
        /// </summary>
        public List<Dictionary<string, string>> Rows { get; set; } = [];
    }

    public class ServerInfo
    {
        public string ServerName { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string TenantId { get; set; }
    }
}

namespace PriraTor.WebApps.Integrations.AuthorityServer
{
    public partial class AuthorityServerService
    {
        /// <summary>
        /// The client is disposed when the method returns, so one client serves exactly one
        /// request.
        /// </summary>
        public async Task<IEnumerable<Dto.Table>> GetTables()
        {
            using var http = client();
            return await read<List<Dto.Table>>(await http.GetAsync("api/v1/tables"));
        }

        public async Task<Dto.Table> GetTable(int tableId)
        {
            using var http = client();
            // Any InvalidOperationException raised while the response is read makes this return
            // null instead; other exceptions propagate.
            try
            {
                return await read<Dto.Table>(await http.GetAsync($"api/v1/tables/{tableId}"));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public async Task<IEnumerable<Dto.IDCounter>> GetIDCounters()
        {
            using var http = client();
            // The body is read before the status is checked, so the error message can carry the
            // status code and the server's text.
            var response = await http.GetAsync("api/v1/counters");
            var text = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"Authority server answered {(int)response.StatusCode}: {text}");
            return JsonConvert.DeserializeObject<List<Dto.IDCounter>>(text);
        }

        public async Task<Dto.ServerInfo> GetServerInfo(string url, string clientId, string apiKey)
        {
            // A non-empty url argument wins over the configured url; when both are empty the
            // method returns null without making a request.
            var settings = _settingsManager.Cached.AuthorityServerSettings;
            var address = string.IsNullOrEmpty(url) ? settings.Url : url;
            if (string.IsNullOrEmpty(address))
                return null;

            using var http = new HttpClient { BaseAddress = new Uri(address.TrimEnd('/') + "/") };
            if (!string.IsNullOrEmpty(apiKey))
                http.DefaultRequestHeaders.Add("X-Api-Key", apiKey);
            http.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                var response = await http.GetAsync("api/v1/licensing/status");
                if (!response.IsSuccessStatusCode)
                    return null;
                var status = JObject.Parse(await response.Content.ReadAsStringAsync());
                // The property is matched ignoring case; a missing value, or one that is not a
                // JSON object, gives null.
                var server = status.Property("server", StringComparison.OrdinalIgnoreCase)?.Value;
                return server is JObject ? server.ToObject<Dto.ServerInfo>() : null;
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException)
            {
                // Connection failures, timeouts and bad JSON are logged only at debug level and
                // read as "no server"; other exceptions still propagate.
                _logger.LogDebug(e, "No answer from the authority server at {url}", address);
                return null;
            }
        }

        public async Task EnsureTableCsvUpdated(Dto.Table table)
        {
            // The cache folder is created when missing, which is a no-op when it already exists.
            Directory.CreateDirectory(CacheFolder);
            var path = csvPath(table.TableName);
            // Both times are compared in UTC. For example, a file written at 10:05 UTC for a table
            // last modified at 10:00 UTC is reused and no download is made.
            if (File.Exists(path) && File.GetLastWriteTimeUtc(path) >= table.LastModified.ToUniversalTime())
                return;

            using var http = client();
            var response = await http.GetAsync($"api/v1/tables/{table.ID}/csv");
            // A failed status throws before anything is written, so an existing local copy is left
            // in place.
            response.EnsureSuccessStatusCode();
            // A leading byte-order mark is stripped, so the first header name does not begin with
            // it.
            await File.WriteAllTextAsync(path, (await response.Content.ReadAsStringAsync()).TrimStart('\uFEFF'));
        }

        public async Task<Dto.TableData> GetLocalTableData(Dto.Table table)
        {
            // The local copy is refreshed first, so the parse always reads a file at least as new
            // as the table.
            await EnsureTableCsvUpdated(table);
            var path = csvPath(table.TableName);
            var rows = parseCsv(await File.ReadAllTextAsync(path));
            // The first parsed row is the header; an empty file gives no columns and no rows.
            var columns = rows.FirstOrDefault() ?? [];
            // Rows are keyed by header. With header a,b,a and row 1,2,3, the cells pair as (a,1),
            // (b,2), (a,3) and grouping keeps a=1, b=2. A short row 1 gives a=1, b=null, and cells
            // beyond the header are dropped.
            return new Dto.TableData
            {
                LocalFileCreated = File.GetLastWriteTime(path),
                Columns = columns.ToList(),
                Rows = rows.Skip(1)
                    .Select(row => columns.Select((column, i) => (column, value: i < row.Length ? row[i] : null))
                        .GroupBy(cell => cell.column).ToDictionary(cell => cell.Key, cell => cell.First().value))
                    .ToList()
            };
        }
    }
}
