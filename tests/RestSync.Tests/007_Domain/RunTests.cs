using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using PriraTor.RestSync.Domain.Services;
using PriraTor.RestSync.SignalR;
using RestSync.Tests.RestSyncHost;
using Enums = PriraTor.RestSync.Domain.Enums;

namespace RestSync.Tests.Domain;

/// <summary>
/// 007's run of a project's jobs, against a small JSON service of the test on 127.0.0.1, into a
/// SQLite destination (the host runs with RestSync:DatabaseProvider=Sqlite).
/// </summary>
public sealed class RunTests : IClassFixture<HostFixture>, IDisposable
{
    private readonly HostFixture _host;
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder and database
    /// file.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("restsync-run").FullName;

    public RunTests(HostFixture host)
    {
        _host = host;
    }

    /// <summary>
    /// Deletes the folder recursively, along with the database, keys and sshd files inside it.
    /// </summary>
    public void Dispose() => Directory.Delete(_folder, true);

    private string Destination => $"Data Source={_folder}/destination.db";

    [Fact]
    public async Task Run_fills_the_table_and_a_delta_run_adds_only_the_new_items()
    {
        await using var service = await PeopleService.StartAsync();
        var http = _host.CreateClient();
        var project = await (await http.PostAsJsonAsync("api/projects", new ProjectModel
        {
            Name = "People sync", BaseAddress = service.Address + "api", DbConnectionString = Destination,
            Authentication = new BasicAuthenticationModel { Username = "tester", Password = "secret" },
        })).Content.ReadFromJsonAsync<ProjectModel>();
        (await http.PostAsJsonAsync($"api/projects/{project!.Id}/jobs", new JobModel
        {
            Name = "people", Enabled = true, ApiPath = "people", TableName = "People", SqlBulkCopyLimit = 2,
            ResponseValuesProperty = "value", ResponseItemIdProperty = "id",
            PagingStrategy = PagingStrategies.ResponsePageLink, ResponseNextPageLinkProperty = "next",
            RefreshOptions = new() { Strategy = RefreshStrategy.Delta, DeltaResponseProperty = "delta", QueryParameter = "since" },
            ItemPropertyColumnMappings =
            [
                new() { ItemProperty = "id", ColumnName = "Id", DataType = "INTEGER", Constraints = "PRIMARY KEY" },
                new() { ItemProperty = "name", ColumnName = "Name", DataType = "TEXT" },
            ],
        })).EnsureSuccessStatusCode();
        // WatchHubAsync sends the POST and waits for "run finished", so rows are read only after
        // the run is over.
        Task Run() => _host.WatchHubAsync(() => http.PostAsync($"api/projects/{project.Id}/run", null), "run finished");

        // The first run takes two pages. No query gives items 1 and 2 with the link
        // people?page=2&since=0, and that link gives item 3 with no further link, hence two
        // queries.
        await Run();
        Assert.Equal(["1 Person 1", "2 Person 2", "3 Person 3"], Rows("People"));
        Assert.Equal(2, service.Queries.Count);

        service.People.AddRange([4, 5]);
        await Run();
        // The delta run sends the last delta, 3, as since. Start 3 gives items 4 and 5 with no
        // next link, so one request is made and rows 1 to 3 remain.
        Assert.Equal("?since=3", service.Queries[2]);
        Assert.Equal(["1 Person 1", "2 Person 2", "3 Person 3", "4 Person 4", "5 Person 5"], Rows("People"));
    }

    [Fact]
    public async Task Unknown_project_is_404_and_failing_jobs_report_errors()
    {
        await using var service = await PeopleService.StartAsync();
        var http = _host.CreateClient();
        Assert.Equal(HttpStatusCode.NotFound, (await http.PostAsync($"api/projects/{Guid.NewGuid()}/run", null)).StatusCode);

        // A wrong address, and a JobPac project (nothing says how JobPac signs in).
        AuthenticationModel[] sign_ins = [new BasicAuthenticationModel { Username = "tester", Password = "secret" }, new JobPacAuthenticationModel()];
        // Zip pairs each sign-in with the text its error must contain. The Basic project calls the
        // service without its api prefix and gets 404; the JobPac one must fail with a message
        // naming JobPac.
        foreach (var (sign_in, expected) in sign_ins.Zip(["404", "JobPac"]))
        {
            var project = await (await http.PostAsJsonAsync("api/projects", new ProjectModel { Name = "Broken " + expected, BaseAddress = service.Address, Authentication = sign_in }))
                .Content.ReadFromJsonAsync<ProjectModel>();
            await http.PostAsJsonAsync($"api/projects/{project!.Id}/jobs", new JobModel { Name = "job", Enabled = true, ApiPath = "nowhere", TableName = "T", SqlBulkCopyLimit = 10 });

            var notifications = await _host.WatchHubAsync(() => http.PostAsync($"api/projects/{project.Id}/run", null), "run finished");
            // Exactly one error notification must arrive before "run finished".
            Assert.Contains(expected, Assert.Single(notifications, n => n.Severity == Severity.Error).Message);
        }
    }

    [Fact]
    public async Task Offset_token_and_page_number_paging_read_every_page()
    {
        await using var service = await PeopleService.StartAsync();
        var project = NewProject(service);
        // Offset paging sends each response's "offset" token back as ?offset= and stops when the
        // token is null, as the asserted queries show.
        NewJob(project, "ByOffset", j => (j.PagingStrategy, j.ResponseOffsetTokenProperty, j.RequestOffsetQueryParameter) = (Enums.PagingStrategies.RequestParameters, "offset", "offset"));
        // Page paging asks for pages 1, 2 and 3 and stops after the third, whose start of 4 lies
        // past the three people and returns an empty value.
        NewJob(project, "ByPage", j => (j.PagingStrategy, j.RequestPageQueryParameter) = (Enums.PagingStrategies.IncrementingPageNumber, "page"));

        await RunAsync(project);

        Assert.Equal(["1 Person 1", "2 Person 2", "3 Person 3"], Rows("ByOffset"));
        Assert.Equal(["1 Person 1", "2 Person 2", "3 Person 3"], Rows("ByPage"));
        // ByOffset's two requests come before ByPage's three, the order in which the jobs were
        // added.
        Assert.Equal(["", "?offset=2", "?page=1", "?page=2", "?page=3"], service.Queries);
    }

    [Fact]
    public async Task Full_refresh_replaces_the_rows_and_a_timestamp_refresh_replaces_items_by_key()
    {
        await using var service = await PeopleService.StartAsync();
        var project = NewProject(service);
        NewJob(project, "Full", j => { });
        NewJob(project, "Stamped", j => j.RefreshOptions = new() { Strategy = Enums.RefreshStrategy.Timestamp, TimestampFormat = "yyyy-MM-dd", QueryParameter = "since" });

        await RunAsync(project);
        // The second run sees new names and no person 1, so the two strategies differ only in what
        // they do with rows the source stops sending.
        service.Prefix = "Member";
        service.People.Remove(1);
        await RunAsync(project);

        Assert.Equal(["2 Member 2", "3 Member 3"], Rows("Full"));
        // Stamped keeps person 1 and updates 2 and 3 by key. Its date fails the service's
        // int.TryParse, since falls to 0, and the whole list comes back.
        Assert.Equal(["1 Person 1", "2 Member 2", "3 Member 3"], Rows("Stamped"));
        Assert.Equal($"?since={DateTimeOffset.UtcNow:yyyy-MM-dd}", service.Queries.Last());
    }

    [Fact]
    public async Task Csv_xml_and_sftp_files_fill_their_tables()
    {
        // The CSV is semicolon-delimited and one quoted name holds the delimiter, so the reader
        // must honour quotes to produce "Person; 2".
        File.WriteAllText($"{_folder}/people.csv", "id;name\n1;Person 1\n2;\"Person; 2\"\n");
        File.WriteAllText($"{_folder}/people.xml", "<people><person><id>1</id><name>Person 1</name></person><person><id>2</id><name>Person 2</name></person></people>");
        File.WriteAllText($"{_folder}/remote.csv", "id,name\n7,Person 7\n");
        using var sshd = new Sshd(_folder);
        // The user is the account running the tests, because sshd's AuthorizedKeysFile accepts
        // user_key for any user. The port is the one Sshd picked.
        var profile = SftpConnectionProfile.CreateNew();
        (profile.Name, profile.HostAddress, profile.Port, profile.Username, profile.PrivateKey) = ("sftp", "127.0.0.1", sshd.Port, Environment.UserName, File.ReadAllText($"{_folder}/user_key"));
        // The profile is stored through the repository so the runner can find it by the id
        // FromSftp refers to.
        using (var scope = _host.App.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<IConnectionProfileRepository>().AddAsync(profile);

        // With null, service?.Address + "api" concatenates to just "api".
        var project = NewProject(null);
        NewJob(project, "FromCsv", j => (j.SourceType, j.FilePath, j.CsvColumnDelimiter) = (Enums.JobSourceTypes.LocalFile, $"{_folder}/people.csv", ";"));
        NewJob(project, "FromXml", j => (j.SourceType, j.FilePath) = (Enums.JobSourceTypes.LocalFile, $"{_folder}/people.xml"));
        // The path is absolute because the sshd runs on this machine and serves its file system.
        NewJob(project, "FromSftp", j => (j.SourceType, j.FileDataSourceId, j.FilePath) = (Enums.JobSourceTypes.RemoteFile, profile.Id, $"{_folder}/remote.csv"));

        await RunAsync(project);

        Assert.Equal(["1 Person 1", "2 Person; 2"], Rows("FromCsv"));
        Assert.Equal(["1 Person 1", "2 Person 2"], Rows("FromXml"));
        Assert.Equal(["7 Person 7"], Rows("FromSftp"));
    }

    private Project NewProject(PeopleService? service)
    {
        var project = Project.CreateNew("Direct");
        (project.BaseAddress, project.DbConnectionString) = (service?.Address + "api", Destination);
        // This is the same tester:secret pair that PeopleService accepts; any other sign-in gets
        // 401.
        project.Authentication = new BasicAuthenticationProfile(Guid.NewGuid(), project.Id) { Username = "tester", Password = "secret" };
        return project;
    }

    private static void NewJob(Project project, string table, Action<Job> set)
    {
        // Every job gets these defaults, and set runs after them, so a test's callback can
        // override any of them.
        var job = Job.CreateNew(project.Id, table);
        (job.Enabled, job.ApiPath, job.TableName, job.SqlBulkCopyLimit, job.ResponseValuesProperty, job.ResponseItemIdProperty) = (true, "people", table, 2, "value", "id");
        ItemPropertyColumnMapping Map(string property, string column, string type, string constraints = "")
        {
            var mapping = ItemPropertyColumnMapping.CreateNew(job.Id);
            (mapping.ItemProperty, mapping.ColumnName, mapping.DataType, mapping.Constraints) = (property, column, type, constraints);
            return mapping;
        }
        // Id becomes the primary key, which a by-key refresh relies on.
        job.ItemPropertyColumnMappings = [Map("id", "Id", "INTEGER", "PRIMARY KEY"), Map("name", "Name", "TEXT")];
        set(job);
        project.Jobs.Add(job);
    }

    private async Task RunAsync(Project project)
    {
        using var scope = _host.App.Services.CreateScope();
        // A fresh scope per run gives ProjectRunner new scoped services, which are disposed when
        // the run ends.
        await scope.ServiceProvider.GetRequiredService<ProjectRunner>().RunAsync(project);
    }

    private List<string> Rows(string table)
    {
        using var connection = new SqliteConnection(Destination);
        connection.Open();
        using var command = connection.CreateCommand();
        // Ordering by Id keeps the list independent of insert order; each row becomes "Id Name".
        command.CommandText = $"SELECT Id, Name FROM {table} ORDER BY Id";
        using var reader = command.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read())
            rows.Add($"{reader.GetInt64(0)} {reader.GetString(1)}");
        return rows;
    }

    /// <summary>
    /// GET /api/people, to Basic sign-in as tester:secret only: two items a page from the item that
    /// "offset", "page" or "since" (a count of items) gives, with the next page's link and offset
    /// token and the delta (the count of items). Every query string is kept.
    /// </summary>
    private sealed class PeopleService : IAsyncDisposable
    {
        /// <summary>
        /// StartAsync sets this field, and Address and DisposeAsync need it, so instances come only
        /// from StartAsync.
        /// </summary>
        private WebApplication _app = default!;

        public List<int> People { get; } = [1, 2, 3];

        public List<string> Queries { get; } = new();

        public string Prefix { get; set; } = "Person";

        /// <summary>
        /// Valid only after StartAsync: port 0 lets the OS choose, and Urls then holds the bound
        /// address.
        /// </summary>
        public string Address => _app.Urls.First() + "/";

        public static async Task<PeopleService> StartAsync()
        {
            var service = new PeopleService();
            service._app = WebApplication.CreateBuilder(["--urls=http://127.0.0.1:0"]).Build();
            service._app.MapGet("/api/people", (HttpRequest request) =>
            {
                // Recorded before the sign-in check, so refused requests count too.
                service.Queries.Add(request.QueryString.Value!);
                if (request.Headers.Authorization != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("tester:secret")))
                    return Results.Unauthorized();
                // A missing or non-numeric since leaves 0.
                int.TryParse(request.Query["since"], out var since);
                var page = int.TryParse(request.Query["page"], out var number) ? number : 1;
                // An offset overrides page and since. Otherwise start is since plus two for each
                // earlier page, so page 2 with since 0 starts at 2.
                var start = int.TryParse(request.Query["offset"], out var offset) ? offset : since + (page - 1) * 2;
                // more is true only while items remain after this page: with three people, start 0
                // gives true and start 2 gives false.
                var more = start + 2 < service.People.Count;
                return Results.Json(new
                {
                    value = service.People.Skip(start).Take(2).Select(id => new { id, name = $"{service.Prefix} {id}" }),
                    next = more ? $"people?page={page + 1}&since={since}" : null,
                    offset = more ? (start + 2).ToString() : null,
                    delta = service.People.Count.ToString(),
                });
            });
            await service._app.StartAsync();
            return service;
        }

        public async ValueTask DisposeAsync() => await _app.DisposeAsync();
    }

    /// <summary>
    /// OpenSSH's sshd on 127.0.0.1 with its own configuration and host key, letting the user in with
    /// user_key (as the SFTP connector's tests start it).
    /// </summary>
    private sealed class Sshd : IDisposable
    {
        private readonly Process _process;

        public int Port { get; }

        public Sshd(string folder)
        {
            // Makes two RSA keys in PEM with an empty passphrase: host_key for sshd and user_key
            // for the client.
            foreach (var key in new[] { "host_key", "user_key" })
                Process.Start("ssh-keygen", $"-q -t rsa -b 2048 -m PEM -N \"\" -f {folder}/{key}").WaitForExit();
            // Binding port 0 lets the OS choose a free port; the listener is then stopped so sshd
            // can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // sshd accepts only key sign-in with user_key.pub for every user, skips ownership and
            // mode checks on these files (StrictModes no), and serves SFTP in-process.
            File.WriteAllLines($"{folder}/sshd_config",
            [
                $"Port {Port}", "ListenAddress 127.0.0.1", $"HostKey {folder}/host_key", $"PidFile {folder}/sshd.pid",
                $"AuthorizedKeysFile {folder}/user_key.pub", "PasswordAuthentication no", "KbdInteractiveAuthentication no",
                "PermitRootLogin yes", "StrictModes no", "UsePAM no", "Subsystem sftp internal-sftp"
            ]);
            // sshd requires its privilege separation directory to exist before it starts.
            Directory.CreateDirectory("/run/sshd");
            // -D keeps sshd in the foreground, so _process is the server itself and Dispose can
            // kill it; -e sends the log to stderr.
            _process = Process.Start("/usr/sbin/sshd", $"-D -e -f {folder}/sshd_config");
            // Makes up to 50 attempts, 100 ms apart (about 5 seconds), to connect to the port; if
            // none succeeds, the constructor still returns.
            for (var i = 0; i < 50; i++)
            {
                try { using var client = new TcpClient("127.0.0.1", Port); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }
}
