/*
 * Tests the forms list and forms usage requests by sending them through MediatR against a SQLite
 * forms read table created from the EF model. The constructor registers a settings page named
 * "Leave" that the listed forms point to, along with the read context and the authentication
 * service the handlers need, and then creates the schema. Each test inserts rows in one scope,
 * then sends its request in a fresh scope, so the handler's context reads from the database rather
 * than from tracked entities.
 */
using System.IO.Abstractions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.API.Models.Management.Forms;
using PriraTor.WebApps.Administration.API.Models.Management.Usage;
using PriraTor.WebApps.Administration.API.Requests.Management.Forms;
using PriraTor.WebApps.Administration.API.Requests.Management.Forms.Usage;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Authentication.Providers;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.EF.Sqlite;
using PriraTor.WebApps.Forms.Queries;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's forms list (GetFormsRequest) and forms usage (GetFormsUsageStatisticsRequest) over the
/// forms read table (052) on SQLite, through MediatR as the forms controllers send them.
/// </summary>
public sealed class FormsListTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("admin-forms-").FullName;
    private readonly ServiceProvider _services;

    public FormsListTests()
    {
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null);
        settings.Cached.AppPages.Add(new DFAPage { Id = "leave", Name = "Leave", Enabled = true });
        // This connection string keeps default pooling, so Dispose clears the pools before
        // deleting the folder.
        var forms = $"Data Source={Path.Combine(_root, "forms.db3")}";
        _services = new ServiceCollection()
            .AddSingleton(settings)
            .AddScoped<FormsReadContext>(_ => new FormsSqliteReadContext(new DbContextOptionsBuilder().UseSqlite(forms).Options))
            .AddSingleton<IProfileService>(_ => null!)
            .AddSingleton<IAuthenticationService>(sp => new LocalUserAuthenticationService(settings.Cached,
                new LegacyEncryptionHelper(new FileSystem(), Path.Combine(_root, "key")), NullLogger<LocalUserAuthenticationService>.Instance, null, null))
            .AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(GetFormsRequest).Assembly, typeof(CampaignsByIdQuery).Assembly))
            .BuildServiceProvider();
        using var scope = _services.CreateScope();
        // EnsureCreated builds the schema straight from the EF model in a short-lived scope before
        // any test runs.
        scope.ServiceProvider.GetRequiredService<FormsReadContext>().Database.EnsureCreated();
    }

    public void Dispose()
    {
        _services.Dispose();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task Forms_are_listed_by_status_with_their_page_name()
    {
        using (var scope = _services.CreateScope())
        {
            var context = scope.ServiceProvider.GetRequiredService<FormsReadContext>();
            // Three forms are inserted, one each in the Approved, Submitted and Exported states.
            context.Forms.AddRange(form("A1", FormStatusEnum.Approved), form("S1", FormStatusEnum.Submitted), form("E1", FormStatusEnum.Exported));
            await context.SaveChangesAsync();
        }

        var approved = await send(new GetFormFilter { Status = [ManagementFormStatus.Approved] });
        // An empty filter lists only the Submitted form. The Approved and Exported forms are left
        // out.
        var toReview = await send(new GetFormFilter());

        var listed = Assert.Single(approved.Forms!);
        // The page name "Leave" is looked up from the settings page whose id matches the form's
        // PageId.
        Assert.Equal(("A1", ManagementFormStatus.Approved, "Leave"), (listed.Token, listed.Status, listed.PageName));
        Assert.Equal(1, approved.Total);
        Assert.Equal("S1", Assert.Single(toReview.Forms!).Token);
    }

    [Fact]
    public async Task Forms_usage_counts_the_forms_created_and_approved_in_each_hour_of_today()
    {
        using (var scope = _services.CreateScope())
        {
            var context = scope.ServiceProvider.GetRequiredService<FormsReadContext>();
            context.Forms.AddRange(form("U1", FormStatusEnum.Approved), form("U2", FormStatusEnum.Submitted));
            await context.SaveChangesAsync();
        }

        using var query = _services.CreateScope();
        // The request is sent in a fresh scope, so its context reads the rows committed above.
        var usage = await query.ServiceProvider.GetRequiredService<IMediator>().Send(new GetFormsUsageStatisticsRequest(UsageStatisticType.Today));

        // Both forms were created just now, so exactly one hourly bucket has forms created. That
        // bucket counts 2 created, and 1 approved because one form has the Approved status.
        var hour = Assert.Single(usage.Results, b => b.FormsCreated > 0);
        // The bucket's hour is compared with DateTime.Now.Hour, matching the local time used for
        // Created in form().
        Assert.Equal((DateTime.Now.Hour, 2, 1), (hour.DateData.Hour, hour.FormsCreated, hour.FormsApproved));
    }

    /// <summary>
    /// Sends the list request in its own scope, so each call gets a fresh read context.
    /// </summary>
    private async Task<GetFormManagementResponse> send(GetFormFilter filter)
    {
        using var scope = _services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IMediator>().Send(new GetFormsRequest(filter));
    }

    /// <summary>
    /// Builds a read-table row for the "leave" page with a new id, using the given token and
    /// status, and with Created and Modified set to the current local time.
    /// </summary>
    private static FormDto form(string token, FormStatusEnum status) =>
        new() { Id = Guid.NewGuid(), Token = token, PageId = "leave", Status = status, Created = DateTimeOffset.Now, Modified = DateTimeOffset.Now };
}
