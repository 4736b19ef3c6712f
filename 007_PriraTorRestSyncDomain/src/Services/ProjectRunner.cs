/*
 * Runs a project's enabled jobs one after another and reports each outcome on the SignalR hub, so
 * one failing job does not stop the rest. A REST job signs in with Basic or a cached OAuth bearer
 * token, follows its paging strategy until no next page remains, and flattens every JSON item into
 * a property-to-string dictionary; a file job builds the same dictionaries from CSV or XML.
 * WriteAsync puts all the items into the job's table in one transaction. Only after that does
 * RunJobAsync store the continuation point that the next incremental run starts from.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Enums;
using PriraTor.RestSync.Domain.Repositories;
using PriraTor.RestSync.SignalR;

namespace PriraTor.RestSync.Domain.Services;

/// <summary>
/// Runs a project's enabled jobs (the Run Jobs button and the daily schedules): reads each job's
/// items from its REST API or file, writes their mapped properties into the job's table and
/// reports on the hub. The destination is SQL Server (SqlBulkCopy), or SQLite when use_sqlite.
/// </summary>
public class ProjectRunner(
    IContinuationPointRepository continuation_points,
    IOAuthAccessTokenRepository access_tokens,
    IConnectionProfileRepository connection_profiles,
    IFileDataSourceFactory<SftpConnectionProfile, SftpFileDataSource> sftp_sources,
    IHubContext<NotificationHub> hub,
    bool use_sqlite)
{
    /// <summary>
    /// One HttpClient is shared by every runner and every run, so headers and authorization go on
    /// each request message and never on the client.
    /// </summary>
    private static readonly HttpClient Http = new();

    public async Task RunAsync(Project project)
    {
        await NotificationHub.SendAsync(hub, Severity.Info, $"Project '{project.Name}' run started");
        // Jobs run in sequence. The catch turns any failure, whether HTTP, parsing or database,
        // into an error message, and the loop moves on to the next job.
        foreach (var job in project.Jobs.Where(j => j.Enabled))
        {
            try
            {
                var count = await RunJobAsync(project, job);
                await NotificationHub.SendAsync(hub, Severity.Success, $"Job '{job.Name}': {count} items written to {job.TableName}");
            }
            catch (Exception e)
            {
                await NotificationHub.SendAsync(hub, Severity.Error, $"Job '{job.Name}' failed: {e.Message}");
            }
        }
        await NotificationHub.SendAsync(hub, Severity.Info, $"Project '{project.Name}' run finished");
    }

    private async Task<int> RunJobAsync(Project project, Job job)
    {
        // Every non-REST source is read as a file and always written as a full refresh; no
        // continuation point is read or saved for it.
        if (job.SourceType != JobSourceTypes.RestApi)
        {
            var file_items = await ReadFileAsync(job);
            await WriteAsync(project, job, file_items, false);
            return file_items.Count;
        }

        // An incremental run sends the job's continuation point; without one the run is a full refresh.
        var refresh = job.RefreshOptions;
        var point = refresh.Strategy == RefreshStrategy.None ? null : await continuation_points.GetByJobIdAsync(job.Id);
        // The Delta strategy sends the stored delta text. Any other strategy sends the stored
        // timestamp, formatted with TimestampFormat in the invariant culture; for example, a
        // format of yyyyMMdd gives eight digits.
        var since = refresh.Strategy == RefreshStrategy.Delta ? point?.Delta : point?.Timestamp?.ToString(refresh.TimestampFormat, CultureInfo.InvariantCulture);
        // Taken before the first request, so items that change while the pages are being read fall
        // inside the next run's window instead of being skipped.
        var started = DateTimeOffset.UtcNow;
        var (items, delta) = await ReadApiAsync(project, job, since);
        await WriteAsync(project, job, items, since != null);
        // Reached only after WriteAsync has committed, so if reading or writing throws, the old
        // point stays and the next run asks for the same window again. For a timestamp strategy
        // the delta is saved as well, and it is null when no page carried one.
        if (refresh.Strategy != RefreshStrategy.None)
        {
            var next = ContinuationPoint.CreateNew(job.Id);
            next.Delta = delta;
            next.Timestamp = started;
            await continuation_points.AddOrUpdateAsync(next);
        }
        return items.Count;
    }

    private async Task<(List<Dictionary<string, string>>, string)> ReadApiAsync(Project project, Job job, string since)
    {
        var authorization = await SignInAsync(project);
        var query = job.QueryParameters.Where(p => p.Enabled).Select(p => KeyValuePair.Create(p.Name, p.Value)).ToList();
        if (since != null)
            query.Add(KeyValuePair.Create(job.RefreshOptions.QueryParameter, since));
        // Exactly one slash joins the two parts: "base/" with "/items", or "base" with "items",
        // both give base/items.
        var address = project.BaseAddress.TrimEnd('/') + "/" + job.ApiPath.TrimStart('/');
        // Append returns a new sequence, so query itself never grows. Each page address is the
        // base query plus at most one paging pair, and a new page number or token replaces the
        // previous one instead of piling up.
        string Page(string name, string value) => QueryHelpers.AddQueryString(address, name == null ? query : query.Append(KeyValuePair.Create(name, value)));

        var items = new List<Dictionary<string, string>>();
        string delta = null;
        var page = 1;
        // Page numbering starts by sending 1; the other strategies send their first request
        // without a paging parameter.
        var url = job.PagingStrategy == PagingStrategies.IncrementingPageNumber ? Page(job.RequestPageQueryParameter, "1") : Page(null, null);
        while (url != null)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var header in project.RequestHeaders.Concat<IRequestHeader>(job.RequestHeaders).Where(h => h.Enabled))
                request.Headers.TryAddWithoutValidation(header.Name, header.Value);
            request.Headers.Authorization = authorization;
            using var response = await Http.SendAsync(request);
            // A non-success status throws before anything is written, because all pages are
            // gathered in memory first; RunAsync then reports the job as failed.
            response.EnsureSuccessStatusCode();
            using var document = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            var root = document.RootElement;
            // With no ResponseValuesProperty the body itself must be the array; otherwise
            // GetProperty throws when that property is absent. Each array element must be a JSON
            // object, and a duplicate property name within one item makes ToDictionary throw.
            var values = string.IsNullOrEmpty(job.ResponseValuesProperty) ? root : root.GetProperty(job.ResponseValuesProperty);
            var page_items = values.EnumerateArray().Select(i => i.EnumerateObject().ToDictionary(p => p.Name, p => Text(p.Value))).ToList();
            items.AddRange(page_items);
            // The last page that carries the delta property wins; a page without it keeps the
            // earlier value.
            delta = Property(root, job.RefreshOptions.DeltaResponseProperty) ?? delta;
            // Paging ends when its marker is missing: no next-page link, no offset token, or, for
            // page numbers, a page with zero items. For example, if pages 1 and 2 hold items and
            // page 3 is empty, three requests are made. A link is resolved against the current
            // page's address and followed as given, without the job's query parameters being added
            // again. Any other strategy makes a single request.
            url = job.PagingStrategy switch
            {
                PagingStrategies.ResponsePageLink => Property(root, job.ResponseNextPageLinkProperty) is { } link ? new Uri(new Uri(url), link).ToString() : null,
                PagingStrategies.RequestParameters => Property(root, job.ResponseOffsetTokenProperty) is { } token ? Page(job.RequestOffsetQueryParameter, token) : null,
                PagingStrategies.IncrementingPageNumber => page_items.Count > 0 ? Page(job.RequestPageQueryParameter, (++page).ToString()) : null,
                _ => null,
            };
        }
        return (items, delta);
    }

    /// <summary>
    /// Flattens a JSON value to text: a string without its quotes, null as null, and anything else
    /// as raw JSON. So 42 gives "42", true gives "true", and a nested object gives its whole JSON
    /// text.
    /// </summary>
    private static string Text(JsonElement value) =>
        value.ValueKind switch { JsonValueKind.String => value.GetString(), JsonValueKind.Null => null, _ => value.GetRawText() };

    /// <summary>
    /// Returns null for an empty property name as well as for an absent property, so every optional
    /// response field is handled the same way.
    /// </summary>
    private static string Property(JsonElement element, string name) =>
        !string.IsNullOrEmpty(name) && element.TryGetProperty(name, out var value) ? Text(value) : null;

    private async Task<AuthenticationHeaderValue> SignInAsync(Project project)
    {
        switch (project.Authentication)
        {
            case BasicAuthenticationProfile basic:
                return Basic(basic.Username, basic.Password);
            case OAuthAuthenticationProfile oauth:
                // A stored token that has an access token is reused until ExpiresAt has passed;
                // otherwise a new one is requested. Sign-in happens once per job, and all of that
                // job's pages share the header.
                var token = await access_tokens.GetAsync(project.Id);
                if (token?.AccessToken == null || token.ExpiresAt <= DateTimeOffset.UtcNow)
                    token = await RequestTokenAsync(project.Id, oauth);
                return new AuthenticationHeaderValue("Bearer", token.AccessToken);
            case JobPacAuthenticationProfile:
                throw new NotSupportedException("JobPac sign-in: the project keeps its settings, but nothing in the code says how JobPac signs in with them");
            // A project whose authentication profile is none of these kinds sends its requests
            // with no Authorization header.
            default:
                return null;
        }
    }

    /// <summary>
    /// Joins user and password with a colon, encodes the result as UTF-8 and then as Base64, which
    /// is the form the Basic scheme expects.
    /// </summary>
    private static AuthenticationHeaderValue Basic(string user, string password) =>
        new("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{password}")));

    /// <summary>
    /// Client credentials grant at the token endpoint; the answer, token or error, is kept for the project.
    /// </summary>
    private async Task<OAuthAccessToken> RequestTokenAsync(Guid project_id, OAuthAuthenticationProfile oauth)
    {
        if (oauth.GrantType != OAuthGrantTypes.ClientCredentials)
            throw new NotSupportedException("The authorization code grant needs a user's sign-in in a browser, which a run has not");
        var form = new Dictionary<string, string> { ["grant_type"] = "client_credentials" };
        if (!string.IsNullOrEmpty(oauth.Scope))
            form["scope"] = oauth.Scope;
        using var request = new HttpRequestMessage(HttpMethod.Post, oauth.TokenEndpoint);
        // Client credentials go either in a Basic header or as client_id and client_secret in the
        // form body, never in both.
        if (oauth.OAuthClientAuthenticationType == OAuthClientAuthenticationTypes.BasicAuthorizationHeader)
            request.Headers.Authorization = Basic(oauth.ClientId, oauth.ClientSecret);
        else
        {
            form["client_id"] = oauth.ClientId;
            form["client_secret"] = oauth.ClientSecret;
        }
        request.Content = new FormUrlEncodedContent(form);
        // The status code is not checked: an error body is parsed like a success, its error and
        // error_description are stored, and the throw below reports them.
        using var response = await Http.SendAsync(request);
        using var document = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        var root = document.RootElement;
        var token = OAuthAccessToken.Create(project_id);
        token.AccessToken = Property(root, "access_token");
        token.RefreshToken = Property(root, "refresh_token");
        token.Scope = Property(root, "scope");
        token.ErrorCode = Property(root, "error");
        token.ErrorDescription = Property(root, "error_description");
        // expires_in is read as text and parsed in the invariant culture as seconds, so 3600 sets
        // ExpiresAt one hour from now; when it is absent, ExpiresAt keeps the value Create gave
        // it.
        if (Property(root, "expires_in") is { } expires_in)
            token.ExpiresAt = DateTimeOffset.UtcNow.AddSeconds(double.Parse(expires_in, CultureInfo.InvariantCulture));
        // Stored before the check, so an answer without a token is kept along with its error
        // fields.
        await access_tokens.AddOrUpdateAsync(token);
        return token.AccessToken != null ? token : throw new InvalidOperationException($"No access token: {token.ErrorCode} {token.ErrorDescription}");
    }

    /// <summary>
    /// LocalFile reads FilePath here, RemoteFile through its connection profile's data source; a
    /// .csv file is read by its header row, any other as XML whose root holds one element per item.
    /// </summary>
    private async Task<List<Dictionary<string, string>>> ReadFileAsync(Job job)
    {
        // LocalFile opens the file from disk. RemoteFile fills an in-memory stream, which is
        // rewound to 0 afterwards so that the reader starts at its first byte.
        using var content = job.SourceType == JobSourceTypes.LocalFile ? File.OpenRead(job.FilePath) : (Stream)new MemoryStream();
        if (job.SourceType == JobSourceTypes.RemoteFile)
        {
            var profile = (SftpConnectionProfile)await connection_profiles.GetByIdAsync(job.FileDataSourceId.Value);
            sftp_sources.Create(profile).GetFileContent(job.FilePath, content, CancellationToken.None);
            content.Position = 0;
        }
        // The extension test ignores case, so data.CSV is read as CSV, and any other extension, or
        // none, goes to XML. In XML, each child of the root is one item, and its child elements
        // become properties named by local name (namespaces dropped) holding their text.
        // Attributes are ignored, and a repeated child name throws.
        if (!string.Equals(Path.GetExtension(job.FilePath), ".csv", StringComparison.OrdinalIgnoreCase))
            return XDocument.Load(content).Root.Elements().Select(e => e.Elements().ToDictionary(c => c.Name.LocalName, c => c.Value)).ToList();

        using var csv = new CsvReader(new StreamReader(content), new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = job.CsvColumnDelimiter ?? "," });
        // Read and then ReadHeader take the first row as the header; every later row becomes a
        // dictionary over those header names. The delimiter falls back to a comma.
        csv.Read();
        csv.ReadHeader();
        var items = new List<Dictionary<string, string>>();
        while (csv.Read())
            items.Add(csv.HeaderRecord.ToDictionary(h => h, h => csv.GetField(h)));
        return items;
    }

    /// <summary>
    /// Creates the table from the mappings when missing; a full refresh replaces its rows, an
    /// incremental one replaces the rows whose ResponseItemIdProperty column matches an item's.
    /// </summary>
    private async Task WriteAsync(Project project, Job job, List<Dictionary<string, string>> items, bool incremental)
    {
        var mappings = job.ItemPropertyColumnMappings.ToList();
        // The key is the mapping whose ItemProperty equals ResponseItemIdProperty. Without a
        // match, an incremental run deletes nothing and only inserts.
        var key = mappings.FirstOrDefault(m => m.ItemProperty == job.ResponseItemIdProperty);
        var columns = string.Join(", ", mappings.Select(m => $"[{m.ColumnName}]"));
        await using DbConnection connection = use_sqlite ? new SqliteConnection(project.DbConnectionString) : new SqlConnection(project.DbConnectionString);
        await connection.OpenAsync();
        // One transaction covers the create, the delete and all batches. If anything throws,
        // disposing the transaction without CommitAsync rolls the whole write back, and the table
        // keeps its old rows.
        await using var transaction = await connection.BeginTransactionAsync();
        var definition = $"{job.TableName} ({string.Join(", ", mappings.Select(m => $"[{m.ColumnName}] {m.DataType} {m.Constraints}"))})";
        // SQL Server passes the table name as @p0 to OBJECT_ID, while SQLite uses IF NOT EXISTS.
        // In both cases an existing table is left as it is, even when the mappings have since
        // changed.
        await ExecuteAsync(transaction, use_sqlite ? $"CREATE TABLE IF NOT EXISTS {definition}" : $"IF OBJECT_ID(@p0) IS NULL CREATE TABLE {definition}", job.TableName);
        if (!incremental)
            await ExecuteAsync(transaction, $"DELETE FROM {job.TableName}");
        // Items go in batches of SqlBulkCopyLimit: 45000 items with a limit of 20000 go in as
        // 20000, 20000 and 5000.
        foreach (var batch in items.Chunk(job.SqlBulkCopyLimit))
        {
            // Each item's old row is deleted by key before the batch is inserted, so an item that
            // is sent again replaces its row rather than duplicating it.
            if (incremental && key != null)
                foreach (var item in batch)
                    await ExecuteAsync(transaction, $"DELETE FROM {job.TableName} WHERE [{key.ColumnName}] = @p0", item.GetValueOrDefault(key.ItemProperty));
            if (use_sqlite)
            {
                // SQLite inserts row by row, binding @p0, @p1 and so on in mapping order; a
                // missing item property becomes NULL.
                foreach (var item in batch)
                    await ExecuteAsync(transaction, $"INSERT INTO {job.TableName} ({columns}) VALUES ({string.Join(", ", mappings.Select((m, i) => $"@p{i}"))})",
                        mappings.Select(m => item.GetValueOrDefault(m.ItemProperty)).ToArray());
                continue;
            }
            var table = new DataTable();
            foreach (var mapping in mappings)
                table.Columns.Add(mapping.ColumnName);
            // Every DataTable column is untyped text, and an item that lacks a mapped property
            // gets DBNull in that column.
            foreach (var item in batch)
                table.Rows.Add(mappings.Select(m => (object)item.GetValueOrDefault(m.ItemProperty) ?? DBNull.Value).ToArray());
            using var bulk_copy = new SqlBulkCopy((SqlConnection)connection, SqlBulkCopyOptions.Default, (SqlTransaction)transaction) { DestinationTableName = job.TableName };
            // Columns are matched by name, not position, so the table's column order does not
            // matter.
            foreach (var mapping in mappings)
                bulk_copy.ColumnMappings.Add(mapping.ColumnName, mapping.ColumnName);
            await bulk_copy.WriteToServerAsync(table);
        }
        await transaction.CommitAsync();
    }

    private static async Task ExecuteAsync(DbTransaction transaction, string sql, params object[] values)
    {
        await using var command = transaction.Connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        for (var i = 0; i < values.Length; i++)
        {
            var parameter = command.CreateParameter();
            // Names follow array position, so @p0 is values[0], matching the placeholders the
            // callers build; a null value is sent as DBNull.
            parameter.ParameterName = $"@p{i}";
            parameter.Value = values[i] ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }
        await command.ExecuteNonQueryAsync();
    }
}
