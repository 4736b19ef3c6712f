/*
 * Exercises each module of the running server end to end over HTTP, asserting on status codes and
 * on JSON bodies read back through Json.ReadAsync. Each test takes its clients from the shared
 * server object. NewClient gives a fresh client that a test signs in itself, through the login
 * endpoint or an X-Api-Key header. AdminClientAsync gives the client used for the management
 * calls. Records are named through Unique, so tests that share the server never collide on a name.
 * Many tests chain calls: they create a record, take the id or row version the server returned,
 * and pass it into the next request.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;

namespace AuthorityServer.Tests;

/// <summary>
/// The controllers of each module, over HTTP on 127.0.0.1, against the server "serve" started on
/// its own SQLite files.
/// </summary>
[Collection(AuthorityServerCollection.Name)]
public class ServeTests
{
    /// <summary>
    /// Shared server object; supplies clients, the data folder, the licence port and command runs
    /// for every test in the collection.
    /// </summary>
    private readonly AuthorityServerFixture _server;

    public ServeTests(AuthorityServerFixture server)
    {
        _server = server;
    }

    /// <summary>
    /// Appends the first 8 hex digits of a dash-free GUID, so Unique("user") gives something like
    /// "user3f2a9c1b"; the digits are lowercase, which matters for the profile-name lookup below.
    /// </summary>
    private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

    [Fact]
    public async Task Health_check_reports_every_database_healthy()
    {
        // The health endpoint sits outside api/v1 and is called with no sign-in, so it must answer
        // without credentials.
        var response = await _server.NewClient().GetAsync("health");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The body is plain text rather than JSON, so it is compared as a raw string.
        Assert.Equal("Healthy", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Api_without_sign_in_answers_401()
    {
        // The fresh client has neither a sign-in nor an API key, so the call must fail with 401,
        // not the 403 that the tests expect for signed-in callers who lack a permission.
        var response = await _server.NewClient().GetAsync("api/v1/users");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    [Fact]
    public async Task Login_signs_in_and_a_bad_password_or_unknown_user_is_refused()
    {
        // One client serves every step, so the /me calls see whatever sign-in state the earlier
        // logins left behind.
        var client = _server.NewClient();

        var bad_password = await client.PostAsync("api/v1/account/login", Json.Body(new { username = "Admin", password = "wrong" }));
        Assert.Equal(HttpStatusCode.Unauthorized, bad_password.StatusCode);
        // A wrong password gets a JSON body whose errorMessage is matched exactly.
        Assert.Equal("Invalid username or password", (await bad_password.ReadAsync()).GetProperty("errorMessage").GetString());

        var unknown = await client.PostAsync("api/v1/account/login", Json.Body(new { username = "nobody", password = AuthorityServerFixture.ADMIN_PASSWORD }));
        // An unknown user gets the same 401 as a wrong password; only the status is checked here.
        Assert.Equal(HttpStatusCode.Unauthorized, unknown.StatusCode);
        // After two refused logins /me must still be 401, which proves that neither failure left
        // the client signed in.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/v1/me")).StatusCode);

        var ok = await client.PostAsync("api/v1/account/login", Json.Body(new { username = "Admin", password = AuthorityServerFixture.ADMIN_PASSWORD }));
        Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
        var me = await (await client.GetAsync("api/v1/me")).ReadAsync();
        Assert.Equal("Admin", me.GetProperty("username").GetString());
        // The signed-in admin's permission list must include Users.Modify, the permission behind
        // user management.
        Assert.Contains("Users.Modify", me.GetProperty("permissions").EnumerateArray().Select(p => p.GetString()));
    }

    [Fact]
    public async Task User_is_created_read_back_and_signs_in_with_its_role_permissions()
    {
        var admin = await _server.AdminClientAsync();
        var name = Unique("user");

        // User creation answers 201 Created; the new user is given a single built-in role.
        var created = await admin.PostAsync("api/v1/users", Json.Body(new { username = name, password = "User-1234", roles = new[] { "Standard" } }));
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);

        // The user is fetched by username in the path, not by an id.
        var user = await (await admin.GetAsync($"api/v1/users/{name}")).ReadAsync();
        Assert.Equal(name, user.GetProperty("username").GetString());
        // The sequence comparison needs exactly one role, "Standard", so any extra role would fail
        // the test.
        Assert.Equal(new[] { "Standard" }, user.GetProperty("roles").EnumerateArray().Select(r => r.GetString()));

        // A username that was never created must give 404.
        var unknown = await admin.GetAsync($"api/v1/users/{Unique("nobody")}");
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);

        // A Standard user may read counters but not manage users.
        var standard = _server.NewClient();
        (await standard.PostAsync("api/v1/account/login", Json.Body(new { username = name, password = "User-1234" }))).EnsureSuccessStatusCode();
        Assert.Equal(HttpStatusCode.OK, (await standard.GetAsync("api/v1/counters")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await standard.GetAsync("api/v1/users")).StatusCode);
    }

    [Fact]
    public async Task User_update_naming_an_unknown_role_is_refused_and_keeps_the_old_roles()
    {
        var admin = await _server.AdminClientAsync();
        var name = Unique("user");
        (await admin.PostAsync("api/v1/users", Json.Body(new { username = name, password = "User-1234", roles = new[] { "Standard" } }))).EnsureSuccessStatusCode();

        // The update names a role that does not exist, with a Unique name so it cannot match any
        // real role.
        var update = await admin.PutAsync($"api/v1/users/{name}", Json.Body(new { username = name, roles = new[] { Unique("NoRole") } }));

        // The update is refused with 400 as a whole.
        Assert.Equal(HttpStatusCode.BadRequest, update.StatusCode);
        // Reading the user back proves that no part of the refused update was applied: the roles
        // are still exactly ["Standard"].
        var user = await (await admin.GetAsync($"api/v1/users/{name}")).ReadAsync();
        Assert.Equal(new[] { "Standard" }, user.GetProperty("roles").EnumerateArray().Select(r => r.GetString()));
    }

    [Fact]
    public async Task Weak_password_is_refused_with_the_identity_errors()
    {
        var admin = await _server.AdminClientAsync();

        // "abc" breaks the length rule. An empty roles array keeps the refusal down to the
        // password alone.
        var response = await admin.PostAsync("api/v1/users", Json.Body(new { username = Unique("weak"), password = "abc", roles = Array.Empty<string>() }));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // The body carries an errors array of objects, each with a code, in the form of the
        // identity library's errors.
        var codes = (await response.ReadAsync()).GetProperty("errors").EnumerateArray().Select(e => e.GetProperty("code").GetString());
        // Only PasswordTooShort is required; other codes for the same password may also be
        // present.
        Assert.Contains("PasswordTooShort", codes);
    }

    [Fact]
    public async Task Role_is_created_and_read_back_with_its_permissions_and_built_in_roles_stay()
    {
        var admin = await _server.AdminClientAsync();

        // Role creation returns the new role, and its id comes back as a string that is used in
        // later paths.
        var created = await (await admin.PostAsync("api/v1/roles", Json.Body(new { name = Unique("Auditors"), permissions = new[] { "Licensing.Read" } }))).ReadAsync();
        var id = created.GetProperty("id").GetString();

        var role = await (await admin.GetAsync($"api/v1/roles/{id}")).ReadAsync();
        Assert.Equal(new[] { "Licensing.Read" }, role.GetProperty("permissions").EnumerateArray().Select(p => p.GetString()));
        // Roles made through the API are flagged as not built in.
        Assert.False(role.GetProperty("isBuiltIn").GetBoolean());

        var roles = await (await admin.GetAsync("api/v1/roles")).ReadAsync();
        // Single throws unless exactly one role is named "Admin", so this also checks that the
        // built-in role exists once.
        var admin_role = roles.EnumerateArray().Single(r => r.GetProperty("name").GetString() == "Admin");
        var delete_admin = await admin.DeleteAsync($"api/v1/roles/{admin_role.GetProperty("id").GetString()}");
        // Deleting the built-in Admin role is refused with 400, not 403 or 404.
        Assert.Equal(HttpStatusCode.BadRequest, delete_admin.StatusCode);
        // A random GUID stands for a role id that cannot exist and must give 404.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync($"api/v1/roles/{Guid.NewGuid()}")).StatusCode);
    }

    [Fact]
    public async Task Id_counter_is_incremented_twice_and_an_unknown_counter_is_refused()
    {
        var admin = await _server.AdminClientAsync();
        var name = Unique("INV");

        // The counter starts with prefix "INV-", padding width 5 and step 1. Creation answers 200,
        // not the 201 that user creation gives.
        var created = await admin.PostAsync("api/v1/counters", Json.Body(new { counterName = name, prefix = "INV-", paddingWidth = 5, step = 1, counterType = 1, outputValue = "" }));
        Assert.Equal(HttpStatusCode.OK, created.StatusCode);
        // The start value is taken from the response rather than assumed to be zero.
        var start = (await created.ReadAsync()).GetProperty("currentValue").GetInt64();

        // Each call sends a fresh requestID, so the two increments never share one.
        async Task<JsonElement> increment(string counter_name) =>
            await (await admin.PutAsync("api/v1/counters/increment", Json.Body(new { counterName = counter_name, user = "u", machine = "m", requestID = Guid.NewGuid() }))).ReadAsync();

        var first = await increment(name);
        var second = await increment(name);
        // With step 1 the first increment gives start + 1 and the second gives start + 2.
        Assert.Equal(start + 1, first.GetProperty("currentValue").GetInt64());
        Assert.Equal(start + 2, second.GetProperty("currentValue").GetInt64());
        // The output is the prefix plus the value padded to 5 digits: a start of 0 gives
        // "INV-00002" after the second increment.
        Assert.Equal($"INV-{start + 2:00000}", second.GetProperty("outputValue").GetString());

        var unknown = await admin.PutAsync("api/v1/counters/increment", Json.Body(new { counterName = Unique("none"), user = "u", machine = "m", requestID = Guid.NewGuid() }));
        // An unknown counter gives 400 with an errorMessage, unlike the 404 that the user and role
        // endpoints give.
        Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
        Assert.Contains("No such ID counter", (await unknown.ReadAsync()).GetProperty("errorMessage").GetString());
    }

    [Fact]
    public async Task Lookup_table_is_stored_read_and_queried_and_a_missing_table_is_reported()
    {
        var admin = await _server.AdminClientAsync();
        var name = Unique("Colours");

        // The table endpoints wrap each answer in an ok/result/errorMessage envelope, and this
        // table starts with no columns.
        var table = await (await admin.PostAsync("api/v1/tables", Json.Body(new { tableName = name, columns = Array.Empty<object>() }))).ReadAsync();
        // The whole body is the assertion message, so a failure shows the server's errorMessage.
        Assert.True(table.GetProperty("ok").GetBoolean(), table.ToString());
        var id = table.GetProperty("result").GetProperty("id").GetInt32();

        (await admin.PostAsync($"api/v1/tables/{id}/columns", Json.Body(new { columnName = "Name", columnType = "string", required = false, unique = false, defaultValue = "" }))).EnsureSuccessStatusCode();
        // Two rows are posted one at a time before the upload adds a third.
        foreach (var colour in new[] { "Red", "Blue" })
        {
            // The row's data is a list of column-name/value pairs, here filling only the Name
            // column.
            var row = await (await admin.PostAsync($"api/v1/tables/{id}/rows", Json.Body(new { rowID = 0, data = new[] { new { columnName = "Name", value = colour } } }))).ReadAsync();
            Assert.True(row.GetProperty("ok").GetBoolean(), row.ToString());
        }

        // The upload body is plain text: a header line "Name" followed by one data line, "Green".
        var upload = await (await admin.PostAsync($"api/v1/tables/{id}/Upload", new StringContent("Name\nGreen\n"))).ReadAsync();
        Assert.True(upload.GetProperty("ok").GetBoolean(), upload.ToString());

        var data = await (await admin.GetAsync($"api/v1/tables/{id}/data")).ReadAsync();
        // Name is the only column, so data[0] of each row is its value.
        var values = data.GetProperty("result").GetProperty("rows").EnumerateArray()
            .Select(r => r.GetProperty("data")[0].GetProperty("value").GetString());
        // The order must match insertion order: the two posted rows first, then the uploaded one.
        Assert.Equal(new[] { "Red", "Blue", "Green" }, values);

        // The query binds @name through the parameters list instead of putting the value into the
        // SQL text.
        var query = await (await admin.PostAsync("api/v1/tables/query", Json.Body(new
        {
            tableName = name,
            query = $"SELECT Name FROM {name} WHERE Name = @name",
            parameters = new[] { new { key = "@name", value = "Blue" } }
        }))).ReadAsync();
        // The result is a JSON string holding serialised rows, not a JSON array, so it is compared
        // as exact text.
        Assert.Equal("[{\"Name\":\"Blue\"}]", query.GetProperty("result").GetString());

        var not_select = await (await admin.PostAsync("api/v1/tables/query", Json.Body(new { tableName = name, query = $"DELETE FROM {name}", parameters = Array.Empty<object>() }))).ReadAsync();
        // A statement that is not a SELECT is refused inside the envelope with ok false.
        Assert.False(not_select.GetProperty("ok").GetBoolean());

        // Table id 99999 is taken as absent. The HTTP status is not checked; the envelope carries
        // the failure.
        var missing = await (await admin.GetAsync("api/v1/tables/99999/data")).ReadAsync();
        Assert.False(missing.GetProperty("ok").GetBoolean());
        Assert.Contains("does not exist", missing.GetProperty("errorMessage").GetString());
    }

    [Fact]
    public async Task Config_profile_is_imported_and_read_back_and_an_unknown_one_is_not_found()
    {
        var admin = await _server.AdminClientAsync();
        var name = Unique("Sales");

        // The archive is built in memory. leaveOpen keeps the MemoryStream usable after the
        // ZipArchive is disposed, and disposing the archive is what completes it.
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, leaveOpen: true))
        {
            // The writer is disposed at the end of the archive's using block, before the archive
            // itself, so the entry is flushed before the archive is finished.
            using var writer = new StreamWriter(archive.CreateEntry("Station1.ini").Open());
            writer.Write("[General]\nName=Station1\n");
        }
        var content = new ByteArrayContent(zip.ToArray());
        content.Headers.ContentType = new MediaTypeHeaderValue("application/zip");

        // The profile name goes in the path, and the zip is the body.
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync($"api/v1/config/profiles/{name}", content)).StatusCode);

        var profiles = await (await admin.GetAsync("api/v1/config/profiles")).ReadAsync();
        // The listing is keyed by the lowercased name: "Sales3f2a9c1b" is looked up as
        // "sales3f2a9c1b".
        var files = profiles.GetProperty(name.ToLowerInvariant());
        // Each profile in the listing is an object of files, and each file reports its fileName.
        Assert.Contains(files.EnumerateObject(), file => file.Value.GetProperty("fileName").GetString() == "Station1.ini");
        // On disk the folder keeps the name as given, not lowercased.
        Assert.True(File.Exists(Path.Combine(_server.DataFolder, "Profiles", name, "Station1.ini")));

        // Downloading a profile that does not exist gives 404.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync($"api/v1/config/profiles/{Unique("none")}/download")).StatusCode);
    }

    [Fact]
    public async Task Profile_files_are_served_to_a_signed_in_client_only()
    {
        var name = Unique("Branch");
        // The profile is written straight into the data folder, with no API call, so only the
        // file-serving path is tested.
        Directory.CreateDirectory(Path.Combine(_server.DataFolder, "Profiles", name));
        File.WriteAllText(Path.Combine(_server.DataFolder, "Profiles", name, "Station1.ini"), "[General]\nName=Station1\n");

        Assert.Equal(HttpStatusCode.Unauthorized, (await _server.NewClient().GetAsync($"profiles/{name}/Station1.ini")).StatusCode);
        // The folder URL is refused without credentials too, not only the file URL.
        Assert.Equal(HttpStatusCode.Unauthorized, (await _server.NewClient().GetAsync($"profiles/{name}/")).StatusCode);

        var client = _server.NewClient();
        client.DefaultRequestHeaders.Add("X-Api-Key", AuthorityServerFixture.API_KEY);
        // With the API key the file is returned unchanged, line endings included.
        Assert.Equal("[General]\nName=Station1\n", await client.GetStringAsync($"profiles/{name}/Station1.ini"));
    }

    [Fact]
    public async Task Resource_lock_is_taken_held_against_others_and_released()
    {
        var admin = await _server.AdminClientAsync();
        var id = Unique("doc");
        // Every claim names the same resource and id and differs only by user, so u1 and u2
        // compete for one lock.
        object claim(string user) => new { resource = "documents", id, user, machine = "m", length = 60 };

        Assert.Equal(HttpStatusCode.Created, (await admin.PostAsync("api/v1/locks/lock", Json.Body(claim("u1")))).StatusCode);
        // While u1 holds the lock, u2's claim is refused with 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await admin.PostAsync("api/v1/locks/lock", Json.Body(claim("u2")))).StatusCode);

        var locks = await (await admin.GetAsync("api/v1/locks")).ReadAsync();
        Assert.Contains(locks.EnumerateArray(), l => l.GetProperty("id").GetString() == id);

        // The holder's release succeeds and removes the lock from the list.
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("api/v1/locks/release", Json.Body(claim("u1")))).StatusCode);
        locks = await (await admin.GetAsync("api/v1/locks")).ReadAsync();
        Assert.DoesNotContain(locks.EnumerateArray(), l => l.GetProperty("id").GetString() == id);
        // A second release by the same user finds no lock and gets 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await admin.PostAsync("api/v1/locks/release", Json.Body(claim("u1")))).StatusCode);
    }

    [Fact]
    public async Task Resource_locks_are_taken_together()
    {
        var admin = await _server.AdminClientAsync();
        var ids = new[] { Unique("doc"), Unique("doc") };

        // The body is a JSON array of claims, one for each id.
        var claimed = await admin.PostAsync("api/v1/locks/lock-all", Json.Body(ids.Select(id => new { resource = "documents", id, user = "u1", machine = "m", length = 60 })));

        // Taking several locks at once answers 200, where taking a single lock answers 201.
        Assert.Equal(HttpStatusCode.OK, claimed.StatusCode);
        var locks = await (await admin.GetAsync("api/v1/locks")).ReadAsync();
        // Both ids must appear in the lock list afterwards.
        Assert.All(ids, id => Assert.Contains(locks.EnumerateArray(), l => l.GetProperty("id").GetString() == id));
    }

    [Fact]
    public async Task Audit_query_returns_the_refused_licence_request()
    {
        var admin = await _server.AdminClientAsync();
        // The getfile command calls the licence port. The assertions below expect that request to
        // have been refused and written to the audit log.
        await _server.RunCommandAsync("getfile", "--host", "127.0.0.1", "--port", _server.LicensePort.ToString());

        var logs = await (await admin.GetAsync("api/v1/audit/license-request-logs")).ReadAsync();
        // The refusal is logged with action "GET LICENSE" and a message about finding no license
        // pool.
        Assert.Contains(logs.EnumerateArray(), log =>
            log.GetProperty("action").GetString() == "GET LICENSE" &&
            log.GetProperty("message").GetString()!.StartsWith("Could not find a license pool"));

        var status = await (await admin.GetAsync("api/v1/audit/status")).ReadAsync();
        // The audit database file must have a size above zero, since entries have been written to
        // it.
        Assert.True(status.GetProperty("auditDatabaseFileSize").GetInt64() > 0);

        // The date range is wide enough to cover any entry; only the status code is checked.
        var statistics = await admin.PostAsync("api/v1/audit/statistics", Json.Body(new { startDate = "2020-01-01", endDate = "2100-01-01", take = 10 }));
        Assert.Equal(HttpStatusCode.OK, statistics.StatusCode);
    }

    [Fact]
    public async Task Api_key_signs_in_as_service_account_and_a_wrong_key_is_refused()
    {
        var client = _server.NewClient();
        client.DefaultRequestHeaders.Add("X-Api-Key", AuthorityServerFixture.API_KEY);
        // The API key signs in with rights to read counters, but the users list below is refused
        // with 403, so the key has no right to manage users.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("api/v1/counters")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("api/v1/users")).StatusCode);

        var wrong = _server.NewClient();
        wrong.DefaultRequestHeaders.Add("X-Api-Key", "wrong");
        // A wrong key gets 401, the same as no credentials at all.
        Assert.Equal(HttpStatusCode.Unauthorized, (await wrong.GetAsync("api/v1/counters")).StatusCode);
    }

    [Fact]
    public async Task Licensing_status_shows_the_default_pool_without_licence_and_a_web_grab_is_refused()
    {
        var admin = await _server.AdminClientAsync();

        var status = await (await admin.GetAsync("api/v1/licensing/status")).ReadAsync();
        // No licence file is loaded, yet a pool still exists.
        Assert.Empty(status.GetProperty("licenseFiles").EnumerateArray());
        // The first pool is named "Default Pool".
        Assert.Equal("Default Pool", status.GetProperty("pools")[0].GetProperty("name").GetString());

        var grab = await (await admin.PostAsync("api/v1/licensing/Grab", Json.Body(new { computerName = "pc1", domainName = "d", userName = "u", networkKey = "KEY3" }))).ReadAsync();
        // With no licence the grab is refused through the envelope's ok flag.
        Assert.False(grab.GetProperty("ok").GetBoolean());
    }

    [Fact]
    public async Task Throughput_counter_without_licence_is_refused()
    {
        var admin = await _server.AdminClientAsync();

        var counters = await (await admin.GetAsync("api/v1/throughput/counters")).ReadAsync();
        // No throughput counters exist without a licence.
        Assert.Empty(counters.GetProperty("result").EnumerateArray());

        var check = await (await admin.PutAsync("api/v1/throughput/scanner1", Json.Body(new { }))).ReadAsync();
        // A check on a named counter with an empty body is refused through ok false.
        Assert.False(check.GetProperty("ok").GetBoolean());
    }

    [Fact]
    public async Task Current_user_setting_is_stored_and_read()
    {
        var admin = await _server.AdminClientAsync();

        (await admin.PostAsync("api/v1/me/settings", Json.Body(new { name = "theme", value = "dark" }))).EnsureSuccessStatusCode();

        var settings = await (await admin.GetAsync("api/v1/me/settings")).ReadAsync();
        Assert.Contains(settings.EnumerateArray(), s => s.GetProperty("name").GetString() == "theme" && s.GetProperty("value").GetString() == "dark");
        // The setting saved through /me appears under the admin's username, so /me/settings writes
        // for the signed-in user.
        var by_user = await (await admin.GetAsync("api/v1/usersettings/Admin")).ReadAsync();
        Assert.Contains(by_user.EnumerateArray(), s => s.GetProperty("name").GetString() == "theme");
    }

    [Fact]
    public async Task Discovery_profile_set_and_profiles_are_stored_read_ordered_and_deleted()
    {
        var admin = await _server.AdminClientAsync();
        var set_id = Guid.NewGuid();
        // Builds the meta block with its own uid for each record, and the same fixed creation
        // fields every time.
        object meta(Guid id) => new { uid = id.ToString(), createdTime = "2024-01-01T00:00:00Z", createdBy = "t", modifiedTime = "2024-01-01T00:00:00Z", modifiedBy = "t", buildVersion = 1 };

        var first = Guid.NewGuid();
        var second = Guid.NewGuid();
        // A set is created with its first profile; the second is added to it.
        var created = await admin.PostAsync("api/v1/discovery/profilesets", Json.Body(new
        {
            name = Unique("Set"),
            meta = meta(set_id),
            discoveryProfiles = new[] { new { name = "P0", position = 0, meta = meta(first), compactedData = "data" } },
        }));
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        // The set comes back with the single profile it was created with.
        Assert.Single((await created.ReadAsync()).GetProperty("discoveryProfiles").EnumerateArray());

        // The second profile is added at position 1, using the set's uid in the path.
        var profile = await admin.PostAsync($"api/v1/discovery/profilesets/{set_id}/profiles", Json.Body(new { name = "P1", position = 1, meta = meta(second), compactedData = "data" }));
        Assert.True(profile.IsSuccessStatusCode, await profile.Content.ReadAsStringAsync());

        // The order endpoint takes the profile uids in their new order and answers 204.
        Assert.Equal(HttpStatusCode.NoContent, (await admin.PutAsync($"api/v1/discovery/profilesets/{set_id}/order", Json.Body(new[] { second, first }))).StatusCode);
        var profiles = await (await admin.GetAsync($"api/v1/discovery/profilesets/{set_id}/profiles")).ReadAsync();
        // Reading the profiles back gives the second profile before the first, matching the order
        // just sent.
        Assert.Equal(new[] { second.ToString(), first.ToString() }, profiles.EnumerateArray().Select(p => p.GetProperty("meta").GetProperty("uid").GetString()));

        // An unknown set gives 404 on its profile list.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync($"api/v1/discovery/profilesets/{Guid.NewGuid()}/profiles")).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await admin.DeleteAsync($"api/v1/discovery/profilesets/{set_id}")).StatusCode);
        // After the delete the set itself is gone.
        Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync($"api/v1/discovery/profilesets/{set_id}")).StatusCode);
    }

    [Fact]
    public async Task Discovery_profile_set_updated_without_meta_keeps_its_creation_and_profiles()
    {
        var admin = await _server.AdminClientAsync();
        var set_id = Guid.NewGuid();
        object meta(Guid id) => new { uid = id.ToString(), createdTime = "2024-01-01T00:00:00Z", createdBy = "t", modifiedTime = "2024-01-01T00:00:00Z", modifiedBy = "t", buildVersion = 1 };
        var created = await (await admin.PostAsync("api/v1/discovery/profilesets", Json.Body(new
        {
            name = Unique("Set"),
            meta = meta(set_id),
            discoveryProfiles = new[] { new { name = "P0", position = 0, meta = meta(Guid.NewGuid()), compactedData = "data" } },
        }))).ReadAsync();

        // The update carries only a new name and the rowVersion from creation, passed through as
        // the element the server returned; no meta is sent.
        var updated = await admin.PutAsync($"api/v1/discovery/profilesets/{set_id}", Json.Body(new { name = Unique("Set"), rowVersion = created.GetProperty("rowVersion") }));
        Assert.True(updated.IsSuccessStatusCode, await updated.Content.ReadAsStringAsync());

        // Both the update's response and a fresh read must show the kept fields.
        foreach (var set in new[] { await updated.ReadAsync(), await (await admin.GetAsync($"api/v1/discovery/profilesets/{set_id}")).ReadAsync() })
        {
            Assert.Equal("t", set.GetProperty("meta").GetProperty("createdBy").GetString());
            Assert.StartsWith("2024-01-01", set.GetProperty("meta").GetProperty("createdTime").GetString());
            // The profile created with the set survives the update.
            Assert.Single(set.GetProperty("discoveryProfiles").EnumerateArray());
        }
    }

    [Fact]
    public async Task Grid_profile_updated_without_meta_keeps_its_creation_and_documents()
    {
        var admin = await _server.AdminClientAsync();
        var uid = Guid.NewGuid().ToString();
        var created = await (await admin.PostAsync("api/v1/lineitems/profiles", Json.Body(new
        {
            name = Unique("Grid"),
            meta = new { uid, createdTime = "2024-01-01T00:00:00Z", createdBy = "t", modifiedTime = "2024-01-01T00:00:00Z", modifiedBy = "t", buildVersion = 1 },
        }))).ReadAsync();
        (await admin.PostAsync($"api/v1/lineitems/profiles/{uid}/inputdocuments", Json.Body(new { name = "In", compactedData = "data" }))).EnsureSuccessStatusCode();

        // The grid endpoints wrap the answer in a result object, so the row version is read from
        // inside it.
        var updated = await admin.PutAsync($"api/v1/lineitems/profiles/{uid}", Json.Body(new { name = Unique("Grid"), rowVersion = created.GetProperty("result").GetProperty("rowVersion") }));
        Assert.True(updated.IsSuccessStatusCode, await updated.Content.ReadAsStringAsync());

        // The update response and a fresh read are both checked.
        foreach (var profile in new[] { await updated.ReadAsync(), await (await admin.GetAsync($"api/v1/lineitems/profiles/{uid}")).ReadAsync() })
        {
            var result = profile.GetProperty("result");
            Assert.Equal("t", result.GetProperty("meta").GetProperty("createdBy").GetString());
            Assert.StartsWith("2024-01-01", result.GetProperty("meta").GetProperty("createdTime").GetString());
            // The input document added before the update is still attached.
            Assert.Single(result.GetProperty("inputDocuments").EnumerateArray());
        }
    }

    [Fact]
    public async Task Grid_profile_is_stored_updated_and_a_stale_update_is_refused()
    {
        var admin = await _server.AdminClientAsync();
        var uid = Guid.NewGuid().ToString();
        // Builds a grid profile with a fixed uid. Passing null for the row version leaves it null
        // on creation.
        object profile(string name, JsonElement? row_version) => new
        {
            name,
            meta = new { uid, createdTime = "2024-01-01T00:00:00Z", createdBy = "t", modifiedTime = "2024-01-01T00:00:00Z", modifiedBy = "t", buildVersion = 1 },
            rowVersion = row_version,
        };

        var created = await admin.PostAsync("api/v1/lineitems/profiles", Json.Body(profile(Unique("Grid"), null)));
        Assert.True(created.IsSuccessStatusCode, await created.Content.ReadAsStringAsync());
        // Clone detaches the element from its parsed document, so it can be sent again in later
        // requests.
        var first_version = (await created.ReadAsync()).GetProperty("result").GetProperty("rowVersion").Clone();

        var updated = await admin.PutAsync($"api/v1/lineitems/profiles/{uid}", Json.Body(profile(Unique("Grid"), first_version)));
        Assert.True(updated.IsSuccessStatusCode, await updated.Content.ReadAsStringAsync());
        // A successful update gives the profile a new row version.
        Assert.NotEqual(first_version.ToString(), (await updated.ReadAsync()).GetProperty("result").GetProperty("rowVersion").ToString());

        var stale = await admin.PutAsync($"api/v1/lineitems/profiles/{uid}", Json.Body(profile(Unique("Grid"), first_version)));
        // Sending the old row version again is refused with 409, because it no longer matches the
        // stored one.
        Assert.Equal(HttpStatusCode.Conflict, stale.StatusCode);
    }
}
