/*
 * Checks whether a data source's connection string can be opened, returning either the text Valid
 * or the failure message. Handle first resolves placeholders through a FilterHelper whose context
 * holds the current user's profile, when a user id exists, and the decrypted password stores. It
 * then picks an ODBC or SQL Server connection by the Type string. Connection failures are logged
 * and returned as their message rather than thrown.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System.Data.Odbc;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources.Handlers;

public class TestDataSourceHandler : IRequestHandler<TestDataSourceRequest, string>
{
    /// <summary>
    /// Success text; any other non-null result is an exception message.
    /// </summary>
    private const string DATA_SOURCE_VALID_RESPONSE = "Valid";

    private readonly ILogger<TestDataSourceHandler> _logger;
    private readonly SettingsManager _settingsManager;
    private readonly IPrincipal _principal;
    private readonly IEncryptionHelper _encryptionHelper;
    private readonly IProfileService _profileService;

    public TestDataSourceHandler(
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper,
        IPrincipal principal,
        IProfileService profileService,
        ILogger<TestDataSourceHandler> logger)
    {
        _logger = logger;
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _principal = principal;
        _profileService = profileService;
    }

    public async Task<string> Handle(TestDataSourceRequest request, CancellationToken cancellationToken)
    {
        var connectionString = await replacePlaceholders(request.DataSource.ConnectionString);

        // Matching is exact and case-sensitive, so any other Type, including a different casing,
        // returns null without opening anything.
        switch (request.DataSource.Type)
        {
            case "System.Data.Odbc":

                // Example: Type System.Data.Odbc with DSN=Main becomes
                // Provider=System.Data.Odbc;DSN=Main.
                var odbcConnectionString = "Provider=" + request.DataSource.Type + ";" + connectionString;

                return await TestConnectOdbc(odbcConnectionString);
            case "System.Data.SqlClient":

                return await TestConnectSql(connectionString);
            default:
                return null;
        }
    }

    public async Task<string> replacePlaceholders(string connectionString)
    {
        // Strings without filters skip the profile lookup and the password decryption entirely.
        if (!connectionString.ContainsFilters()) return connectionString;

        IProfile profile = null;

        // Without a user id the profile stays null and is still passed to AddUser.
        if (_principal.GetUserId() != null)
        {
            _logger.LogDebug("User detected, getting profile");
            profile = await _profileService.GetSummary(_principal.GetUserId()!);
        }
        else
        {
            _logger.LogDebug("No user detected, skip getting profile");
        }

        FilterHelper filter = new FilterHelper(new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddPasswords(this.getPasswords())
            .Build(), null);

        return (string)await filter.Process(connectionString, false, null);
    }
    /// <summary>
    /// Pairs each password store's Name with its decrypted Value; stores with a null or empty value
    /// are left out, so Decrypt never sees them.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords()
    {

        return _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value))).ToList();

    }

    private async Task<string> TestConnectOdbc(string connectionString)
    {
        try
        {
            // The using declaration disposes the connection on leaving the try block, so a
            // successful test does not leave it open.
            await using OdbcConnection connection = new OdbcConnection(connectionString);
            await connection.OpenAsync();
            return DATA_SOURCE_VALID_RESPONSE;
        }
        catch (Exception e)
        {
            // The full exception goes to the log, while only its Message goes back to the caller.
            _logger.LogError(e, "Unable to connect to ODBC Connection");
            return e.Message;
        }
    }

    private async Task<string> TestConnectSql(string connectionString)
    {
        try
        {
            using SqlConnection connection = new SqlConnection(connectionString);
            await connection.OpenAsync();
            return DATA_SOURCE_VALID_RESPONSE;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unable to connect to SQL Connection");
            return e.Message;
        }
    }
}
