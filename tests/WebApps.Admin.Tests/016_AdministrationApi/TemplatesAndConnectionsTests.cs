/*
 * Exercises e-mail templates, data sources and password stores through MediatR handlers, over an
 * unsaved settings manager and a key file in a temporary folder. The template service works
 * against a folder relative to the process working directory, so the constructor switches into the
 * temporary folder. Dispose first switches back, then releases the container and deletes the
 * folder, because the folder cannot be deleted while it is still the current directory. The
 * collection attribute keeps these tests from running at the same time as the other tests in that
 * collection.
 */
using System.IO.Abstractions;
using System.Net;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.API.Models.Templates;
using PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;
using PriraTor.WebApps.Administration.API.Requests.Connections.PasswordStore;
using PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Templates.Email;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's e-mail templates (Templates controllers) and connection password stores
/// (Features controllers) through their request handlers. The templates live under the site's
/// "~/App_Data" folder, so these tests run with a folder made for them as the working directory.
/// </summary>
[Collection(nameof(SiteFolderTests))]
public sealed class TemplatesAndConnectionsTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("admin-templates-").FullName;
    /// <summary>
    /// Captured in the field initializer, before the constructor changes the directory, so that
    /// Dispose can restore it.
    /// </summary>
    private readonly string _previousDirectory = Directory.GetCurrentDirectory();
    private readonly SettingsManager _settings;
    private readonly ServiceProvider _services;

    public TemplatesAndConnectionsTests()
    {
        Directory.SetCurrentDirectory(_root);
        var fileSystem = new FileSystem();
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), fileSystem, null);
        _services = new ServiceCollection()
            .AddSingleton(_settings)
            .AddSingleton<IFileSystem>(fileSystem)
            .AddSingleton<IEncryptionHelper>(new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key.bin")))
            .AddTransient<IEmailTemplateService, EmailTemplateService>()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(GetEmailTemplatesRequest).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(_previousDirectory);
        _services.Dispose();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// There are two helpers because requests with a response and requests without one go through
    /// different Send overloads. This one returns the handler's result.
    /// </summary>
    private Task<T> send<T>(IRequest<T> request) => _services.GetRequiredService<IMediator>().Send(request);

    private Task send(IRequest request) => _services.GetRequiredService<IMediator>().Send(request);

    [Fact]
    public async Task An_email_template_is_saved_updated_listed_with_its_use_kept_while_in_use_and_then_deleted()
    {
        var template = new EmailTemplateModel { Name = "Review", Description = "Asks for a review", Content = "<p>Please review {form}</p>" };
        // Creating the template sets template.Id on the model passed in, and the update below
        // reuses that id.
        await send(new CreateUpdateEmailTemplateRequest(template));
        // The update leaves out Description and replaces both the name and the content.
        await send(new CreateUpdateEmailTemplateRequest(new EmailTemplateModel { Id = template.Id, Name = "Review request", Content = "<p>Review</p>" }));
        var leave = new DFAPage { Id = "leave", Name = "Leave" };
        // Pointing the page's notification setting at the template is what counts as a use of it.
        leave.NotificationSettings.ReviewEmailTemplateId = template.Id;
        _settings.Cached.AppPages.Add(leave);

        var listed = Assert.Single(await send(new GetEmailTemplatesRequest()));
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => send(new DeleteEmailTemplateRequest(template.Id)));
        // With IncludeContent false the content comes back as an empty string, not null.
        var stillThere = Assert.Single(await send(new GetEmailTemplatesRequest { IncludeContent = false }));

        // EmailTemplateUses is 1, from the leave page's notification setting.
        Assert.Equal((template.Id, "Review request", "<p>Review</p>", 1), (listed.Id, listed.Name, listed.Content, listed.EmailTemplateUses));
        Assert.Equal((int)HttpStatusCode.BadRequest, refused.Status);
        Assert.Equal(string.Empty, stillThere.Content);

        // Clearing the only reference allows the delete. The page itself stays in settings.
        leave.NotificationSettings.ReviewEmailTemplateId = null;
        await send(new DeleteEmailTemplateRequest(template.Id));
        Assert.Empty(await send(new GetEmailTemplatesRequest()));
    }

    [Fact]
    public async Task A_data_source_renamed_with_no_connection_string_keeps_its_stored_one()
    {
        var created = await send(new CreateDataSourceRequest(new DataSource
        {
            Name = "Accounts", Type = "SqlServer", ConnectionString = "Server=db1;Database=accounts"
        }));

        // An empty connection string on update keeps the stored one, while the name is still
        // changed.
        await send(new UpdateDataSourceRequest(created.Id!.Value, new DataSource { Name = "Accounts (live)", Type = "SqlServer", ConnectionString = "" }));

        var read = await send(new GetDataSourceRequest(created.Id.Value));
        Assert.Equal(("Accounts (live)", "Server=db1;Database=accounts"), (read.Name, read.ConnectionString));
    }

    [Fact]
    public async Task An_unknown_password_store_is_not_found()
    {
        // A random id matches no store, and the handler throws an HttpResponseException with 404.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => send(new GetPasswordStoreRequest(Guid.NewGuid())));

        Assert.Equal((int)HttpStatusCode.NotFound, refused.Status);
    }
}
