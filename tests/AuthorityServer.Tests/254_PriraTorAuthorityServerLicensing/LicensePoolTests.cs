/*
 * Checks licence-pool handling against the running server. The first test sends requests through
 * both the HTTP API and the licence port, then counts how often the server logged creating pool
 * data; one occurrence means both paths used the same manager. The second test tries three bad
 * pool additions and expects a distinct status for each: 409, 400 and 404.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace AuthorityServer.Tests;

/// <summary>
/// Pool management rests on LicensePoolData's checks; their exceptions reach the client through
/// LicenseController.HandleException as status codes.
/// </summary>
[Collection(AuthorityServerCollection.Name)]
public class LicensePoolTests
{
    private readonly AuthorityServerFixture _server;

    public LicensePoolTests(AuthorityServerFixture server)
    {
        _server = server;
    }

    [Fact]
    public async Task Licence_socket_server_and_api_share_one_pool_manager()
    {
        var admin = await _server.AdminClientAsync();

        (await admin.GetAsync("api/v1/licensing/status")).EnsureSuccessStatusCode();
        await _server.RunCommandAsync("getfile", "--host", "127.0.0.1", "--port", _server.LicensePort.ToString());
        // serverinfo is a second kind of request on the licence port, sent between two API status
        // calls.
        await _server.RunCommandAsync("serverinfo", "--host", "127.0.0.1", "--port", _server.LicensePort.ToString());
        (await admin.GetAsync("api/v1/licensing/status")).EnsureSuccessStatusCode();

        // Each manager builds its pool data when it is made (no data file is written).
        Assert.Single(Regex.Matches(_server.ServerOutput, "Creating a new license pool data file"));
    }

    [Fact]
    public async Task Adding_a_pool_is_refused_for_a_taken_name_a_blank_name_and_a_missing_licence_file()
    {
        var admin = await _server.AdminClientAsync();

        // "Default Pool" already exists, so adding it again is a conflict.
        var taken = await admin.PostAsync("api/v1/licensing/license-pools", Json.Body(new { name = "Default Pool", notes = "", licenseFileId = 1, licenseCount = 1 }));
        Assert.Equal(HttpStatusCode.Conflict, taken.StatusCode);

        var blank = await admin.PostAsync("api/v1/licensing/license-pools", Json.Body(new { name = "", notes = "", licenseFileId = 1, licenseCount = 1 }));
        Assert.Equal(HttpStatusCode.BadRequest, blank.StatusCode);

        var no_file = await admin.PostAsync("api/v1/licensing/license-pools", Json.Body(new { name = "Pool " + Guid.NewGuid().ToString("N"), notes = "", licenseFileId = 12345, licenseCount = 1 }));
        // Licence file 12345 is taken as absent, so the pool cannot be created.
        Assert.Equal(HttpStatusCode.NotFound, no_file.StatusCode);
        // The error message names the missing file's id.
        Assert.Contains("LicenseFileId=12345", (await no_file.ReadAsync()).GetProperty("errorMessage").GetString());
    }
}
