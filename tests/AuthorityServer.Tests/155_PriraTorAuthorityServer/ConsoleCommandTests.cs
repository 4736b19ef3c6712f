/*
 * Runs the authority server's console verbs and checks each one's exit code (0 on success, 1 on
 * failure), printed text and, for some verbs, the files it writes. Most tests share the
 * collection's running server through RunCommandAsync. Verbs that talk to the licence server are
 * given that server's LicensePort. The SSL test instead builds its own work folder with two fresh
 * ports and runs its verbs there through RunCommandInAsync, so the shared server's settings file
 * is never changed.
 */
using System.Text.RegularExpressions;

namespace AuthorityServer.Tests;

/// <summary>
/// The verbs AppCommands registers, run through the console's own entry point.
/// </summary>
[Collection(AuthorityServerCollection.Name)]
public class ConsoleCommandTests
{
    private readonly AuthorityServerFixture _server;

    public ConsoleCommandTests(AuthorityServerFixture server)
    {
        _server = server;
    }

    [Fact]
    public async Task Help_lists_the_visible_commands_sorted_and_hides_the_typescript_generator()
    {
        var (exit_code, output) = await _server.RunCommandAsync("help");

        Assert.Equal(0, exit_code);
        var verbs = new[] { "generatessl", "getfile", "grab", "heartbeat", "help", "listclients", "release", "serve", "serverinfo", "setsslcert", "setuserpassword", "unsetsslcert", "version" };
        // Each verb must begin a line and be followed by " - ". The leading newline keeps
        // "setsslcert - " from being found inside "unsetsslcert - ". A verb that is not found
        // gives -1, which the next assertion rejects.
        var positions = verbs.Select(verb => output.IndexOf("\n" + verb + " - ", StringComparison.Ordinal)).ToArray();
        Assert.All(positions, position => Assert.True(position >= 0));
        // The positions equal their own sorted order only if the help lists the verbs in the same
        // order as the array. If "version" were printed before "help", the comparison would fail.
        Assert.Equal(positions.OrderBy(p => p), positions);
        Assert.DoesNotContain("generate-typescript-client", output);
    }

    [Fact]
    public async Task Version_prints_the_version_and_an_unknown_or_missing_verb_fails()
    {
        var version = await _server.RunCommandAsync("version");
        Assert.Equal(0, version.ExitCode);
        // Multiline lets ^ match at any line start, so the four dot-separated numbers may follow
        // other output lines.
        Assert.Matches(new Regex(@"^\d+\.\d+\.\d+\.\d+", RegexOptions.Multiline), version.Output);

        // The capitalised verb fails with exit code 1, which shows that verb lookup is
        // case-sensitive.
        var unknown = await _server.RunCommandAsync("Version");
        Assert.Equal(1, unknown.ExitCode);
        Assert.Contains("There is no command named 'Version'", unknown.Output);

        // No arguments at all gives the missing-command error rather than the unknown-verb one.
        var missing = await _server.RunCommandAsync();
        Assert.Equal(1, missing.ExitCode);
        Assert.Contains("A valid command argument is required", missing.Output);
    }

    [Fact]
    public async Task Ssl_certificate_is_generated_set_and_unset_in_the_settings_file()
    {
        // A fresh folder with its own ports keeps this test's settings changes out of the shared
        // server's folder.
        var folder = AuthorityServerFixture.NewWorkFolder(AuthorityServerFixture.FreePort(), AuthorityServerFixture.FreePort());
        var config_file = Path.Combine(AuthorityServerFixture.DataFolderOf(folder), "Authority.cfg");
        // The server makes its Certificates folder on its first start.
        Directory.CreateDirectory(Path.Combine(AuthorityServerFixture.DataFolderOf(folder), "Certificates"));
        try
        {
            var generated = await AuthorityServerFixture.RunCommandInAsync(folder, "generatessl", "--subjectname", "CN=localhost", "--password", "pfx-pass", "--name", "test.pfx");
            Assert.Equal(0, generated.ExitCode);
            Assert.True(File.Exists(Path.Combine(AuthorityServerFixture.DataFolderOf(folder), "Certificates", "test.pfx")));
            Assert.Contains("SslCertificateName=\"test.pfx\"", File.ReadAllText(config_file));

            // A wrong password for an existing certificate must fail with exit code 1. The
            // settings file is not checked at this step.
            var wrong_password = await AuthorityServerFixture.RunCommandInAsync(folder, "setsslcert", "--certificatename", "test.pfx", "--password", "wrong");
            Assert.Equal(1, wrong_password.ExitCode);

            var unset = await AuthorityServerFixture.RunCommandInAsync(folder, "unsetsslcert");
            Assert.Equal(0, unset.ExitCode);
            Assert.DoesNotContain("SslCertificateName", File.ReadAllText(config_file));

            // The short options -n and -p must work as aliases for --certificatename and
            // --password.
            var set = await AuthorityServerFixture.RunCommandInAsync(folder, "setsslcert", "-n", "test.pfx", "-p", "pfx-pass");
            Assert.Equal(0, set.ExitCode);
            var settings = File.ReadAllText(config_file);
            Assert.Contains("SslCertificateName=\"test.pfx\"", settings);
            // The password is stored encrypted, never as plain text.
            Assert.Contains("SslCertificatePassword=", settings);
            Assert.DoesNotContain("pfx-pass", settings);
        }
        finally
        {
            // The folder is deleted in finally, so it is removed even when an assertion above
            // throws.
            Directory.Delete(folder, recursive: true);
        }
    }

    [Fact]
    public async Task Setuserpassword_refuses_an_unknown_user_and_a_missing_password()
    {
        var unknown = await _server.RunCommandAsync("setuserpassword", "--username", "nobody", "--password", "Whatever-1");
        Assert.Equal(1, unknown.ExitCode);
        Assert.Contains("Could not find user by name 'nobody'", unknown.Output);

        // Leaving out --password for an existing user must fail. Only the exit code is checked,
        // not the message.
        var no_password = await _server.RunCommandAsync("setuserpassword", "--username", "Admin");
        Assert.Equal(1, no_password.ExitCode);
    }

    [Fact]
    public async Task Serverinfo_reports_the_running_licence_server()
    {
        // The host and LicensePort point the verb at the fixture's running licence server.
        // "[serverinfo_ok(" is the reply marker the test looks for.
        var (exit_code, output) = await _server.RunCommandAsync("serverinfo", "--host", "127.0.0.1", "--port", _server.LicensePort.ToString());

        Assert.Equal(0, exit_code);
        Assert.Contains("[serverinfo_ok(", output);
        Assert.Contains($"License server port: {_server.LicensePort}", output);
    }

    [Fact]
    public async Task Listclients_is_answered_by_the_licence_server()
    {
        var (exit_code, output) = await _server.RunCommandAsync("listclients", "-h", "127.0.0.1", "-p", _server.LicensePort.ToString());

        Assert.Equal(0, exit_code);
        Assert.Contains("[listclients_ok(", output);
    }

    /// <summary>
    /// No licence file is installed, so the licence server hands out no licence and refuses the
    /// seat commands of a client that holds none.
    /// </summary>
    [Theory]
    [InlineData("getfile", "Failed to get the license file.")]
    [InlineData("grab", "Failed to get the license file.")]
    [InlineData("heartbeat", "Failed to send heartbeat command.")]
    [InlineData("release", "Failed to release the license.")]
    public async Task Licence_commands_are_refused_without_a_licence(string verb, string message)
    {
        // Every seat verb is sent to the running licence server. Each must exit 1 and print its
        // own failure text.
        var (exit_code, output) = await _server.RunCommandAsync(verb, "--host", "127.0.0.1", "--port", _server.LicensePort.ToString());

        Assert.Equal(1, exit_code);
        Assert.Contains(message, output);
    }

    [Fact]
    public async Task Licence_command_with_a_port_that_is_no_number_fails()
    {
        // A port that does not parse as a number must fail with its own message. No host is given.
        var (exit_code, output) = await _server.RunCommandAsync("serverinfo", "--port", "abc");

        Assert.Equal(1, exit_code);
        Assert.Contains("Port is not a valid number", output);
    }

    [Fact]
    public async Task Typescript_client_is_generated_from_the_api()
    {
        var output_folder = Path.Combine(_server.WorkFolder, "ts-client");

        var (exit_code, output) = await _server.RunCommandAsync("generate-typescript-client", "--output-dir", output_folder);

        // Passing the output as the message puts the console text into the test failure.
        Assert.True(exit_code == 0, output);
        Assert.True(File.Exists(Path.Combine(output_folder, "apiClient.ts")), output);
        // This reads the API description shipped with the tests from AppContext.BaseDirectory, not
        // the generated folder, and checks that it contains the counters route.
        Assert.Contains("/api/v1/counters", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "apidocs", "v1.json")));
    }
}
