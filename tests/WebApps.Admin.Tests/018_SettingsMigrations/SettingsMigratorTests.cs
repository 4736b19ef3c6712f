/*
 * Tests run the settings migrator against a settings.xml in a temporary folder. Each test first
 * saves a model at an older version with a SettingsManager, and in some tests edits the XML by
 * hand into that version's shape. It then runs postload or preload migrations over an Autofac
 * container that holds only the migration under test and its dependencies. Finally it rereads the
 * file with a fresh SettingsManager, so the checks see what was written to disk and not a cached
 * model. Preload runs are given no settings manager, only the path and the file system.
 */
using System.Globalization;
using System.IO.Abstractions;
using System.Xml.Linq;
using Autofac;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Migrations;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Encryption;

namespace WebApps.Admin.Tests.SettingsMigrations;

/// <summary>
/// The settings migrator as the web app's bootstrap runs it on start (089's SettingsModule
/// registers it over the container that holds the migrations).
/// </summary>
public sealed class SettingsMigratorTests : IDisposable
{
    /// <summary>
    /// Only a path here; each test creates the folder, so Dispose checks that it exists before
    /// deleting it.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"migrations-{Guid.NewGuid():N}");

    public void Dispose()
    {
        if (Directory.Exists(_root))
            Directory.Delete(_root, true);
    }

    [Fact]
    public async Task An_older_settings_file_is_migrated_and_stamped_with_the_migration_version()
    {
        Directory.CreateDirectory(_root);
        var path = Path.Combine(_root, "settings.xml");
        var fileSystem = new FileSystem();
        var old = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null);
        // Version 3.6.0 puts the file before the migration's 3.7.0 stamp.
        old.Cached.Version = "3.6.0";
        // A semicolon-separated list that the migration is expected to split into two super admin
        // entries, "jo" then "al".
        old.Cached.GeneralSettings.OtherAdminUsers = "jo;al";
        old.Cached.AuthenticationSettings.ServiceKey = "legacy-key";
        await old.Save(true);

        // A second manager loads the saved file, so the migration starts from the on-disk state.
        var settings = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null);
        var builder = new ContainerBuilder();
        builder.RegisterInstance(settings);
        // The migration is resolved from the container, so it needs the settings manager and an
        // encryption helper, here keyed by a file in the temporary folder.
        builder.RegisterInstance<IEncryptionHelper>(new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "encryption.key")));
        builder.RegisterType<InitialMigration>().AsSelf();
        await using var container = builder.Build();

        await new SettingsMigrator(path, fileSystem, container, settings).RunPostloadMigrations();

        // A third manager rereads the file, proving the migration saved its changes instead of
        // only changing a cached model.
        var migrated = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null).Cached;
        Assert.Equal("3.7.0", migrated.Version);
        Assert.Null(migrated.GeneralSettings.OtherAdminUsers);
        // Order is kept as in the old list, and both users must be super admins.
        Assert.Equal(new[] { "jo", "al" }, migrated.AdminPermissions.OtherAdminUserAccess.Where(a => a.IsSuperAdmin).Select(a => a.UserId));
        // The old single service key becomes the one entry of the service key list, and the old
        // field is cleared.
        Assert.Equal("legacy-key", Assert.Single(migrated.ServiceKeySettings.ServiceKeys).Key);
        Assert.Null(migrated.AuthenticationSettings.ServiceKey);
    }

    [Fact]
    public async Task The_numeric_bounds_of_an_older_settings_file_keep_their_values_on_a_host_with_a_decimal_comma()
    {
        Directory.CreateDirectory(_root);
        var path = Path.Combine(_root, "settings.xml");
        var fileSystem = new FileSystem();
        var old = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null);
        old.Cached.Version = "3.9.0";
        old.Cached.AppPages.Add(new RIAPage { Id = "3", Name = "Invoices", Fields = [new NumericField { FieldName = "amount" }] });
        await old.Save(true);

        // A 3.9 file holds a numeric field's bounds as the field's own elements.
        var xml = XDocument.Load(path);
        // Exactly one Field element, because the page has a single numeric field.
        var field = xml.Descendants("Field").Single();
        // The new-style validation element is removed so that only the old bounds elements
        // describe the limits.
        field.Element("FieldValidationSettings")?.Remove();
        field.Add(new XElement("MinValue", "1.5"), new XElement("MaxValue", "2000.75"));
        xml.Save(path);

        // Under de-DE the comma is the decimal separator and the dot groups thousands, so a parse
        // that used the current culture would not read "1.5" as one and a half.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance<IFileSystem>(fileSystem);
            builder.RegisterType<FieldValidationMigration>().AsSelf();
            await using var container = builder.Build();
            // Preload migrations run on the file before any settings are loaded, so no settings
            // manager is passed.
            await new SettingsMigrator(path, fileSystem, container, null).RunPreloadMigrations();
        }
        finally
        {
            // Restored in finally so that a failed migration does not leave the thread on de-DE
            // for later tests.
            CultureInfo.CurrentCulture = culture;
        }

        var migrated = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null).Cached;
        var rules = migrated.AppPages.OfType<RIAPage>().Single().Fields.Single().FieldValidationSettings.Rules;
        // Float comparison works here because 1.5 and 2000.75 are exactly representable.
        Assert.Equal(1.5f, rules.OfType<NumericMinFieldValidation>().Single().MinValue);
        Assert.Equal(2000.75f, rules.OfType<NumericMaxFieldValidation>().Single().MaxValue);
    }

    [Fact]
    public async Task A_forms_page_already_moved_to_generated_outputs_is_left_as_it_is_when_the_migration_runs_again()
    {
        Directory.CreateDirectory(_root);
        var path = Path.Combine(_root, "settings.xml");
        var fileSystem = new FileSystem();
        var old = new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null);
        old.Cached.Version = "3.9.0";
        old.Cached.AppPages.Add(new DFAPage { Id = "leave", Name = "Leave",
            OutputSettings = { Artefacts = [new PdfArtefactConfiguration()], Outputs = [new IndexingOutputConfiguration()] } });
        await old.Save(true);

        // A 3.9 file gives its artefacts no Id, and names an indexing output's subject and attachments on the output.
        var xml = XDocument.Load(path);
        // Old shape: the artefact has no Id, and the output has no Items but a SubjectName and an
        // IncludeAttachments flag.
        xml.Descendants("ArtefactConfiguration").Single().Element("Id")!.Remove();
        var output = xml.Descendants("OutputConfiguration").Single();
        output.Element("Items")?.Remove();
        output.Add(new XElement("SubjectName", "Leave request"), new XElement("IncludeAttachments", "true"));
        xml.Save(path);

        var builder = new ContainerBuilder();
        builder.RegisterInstance<IFileSystem>(fileSystem);
        builder.RegisterType<FormsGeneratedOutputsMigration>().AsSelf();
        await using var container = builder.Build();
        await new SettingsMigrator(path, fileSystem, container, null).RunPreloadMigrations();
        // The file after the first run is kept so the second run can be checked byte for byte.
        var migrated = File.ReadAllText(path);
        // A start that stops before a later migration stamps the version runs the preload migrations again.
        await new SettingsMigrator(path, fileSystem, container, null).RunPreloadMigrations();

        // The second run must leave the file unchanged, so the migration has to recognise a page
        // it already moved.
        Assert.Equal(migrated, File.ReadAllText(path));
        var items = ((IndexingOutputConfiguration)new SettingsManager(path, Path.Combine(_root, "backups"), fileSystem, null)
            .Cached.AppPages.OfType<DFAPage>().Single().OutputSettings.Outputs.Single()).Items;
        // The subject and attachments settings are expected to end up as two items on the output.
        Assert.Equal(2, items.Length);
    }
}
