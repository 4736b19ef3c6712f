/*
 * Tests the desktop settings export and import against real folders under a temporary root. Each
 * test builds workstation contexts in subfolders, writes settings and data files, runs
 * ConfigurationExporter or ConfigurationImporter with explicit transfer options, and checks the
 * files and the settings file that result. Progress messages are recorded so that a test can check
 * the last one. Select builds the selection that export and import work from: one KFI, one lookup
 * and any jobs, with every other category empty. Two further tests check that saved job-to-KFI
 * links read back, and that a default configuration yields no setting rows.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Settings.ImportExport;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.IniSerialisers;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The config manager's export and import of settings (ImportExport_Form's ExportToFolder and
/// ImportFromFolder): selected items and their data files go to an export folder and are taken into
/// another workstation's common data folder.
/// </summary>
public sealed class ConfigManagerTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder; Dispose
    /// deletes that folder and everything in it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("configmanager-").FullName;
    private readonly Progress _progress = new();

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Keeps only the status messages and drops the values, which is enough to check the final
    /// message.
    /// </summary>
    private sealed class Progress : List<string>, IImportExportProgress
    {
        public void UpdateProgress(string status_message, int status_value) => Add(status_message);
    }

    private static SelectedItems Select(string kfi, string lookup, params string[] jobs) => new()
    {
        ConnectionProfiles = [], Jobs = [.. jobs], Uploads = [], Routes = [], Reports = [], Barcodes = [],
        Kfis = [kfi], Lookups = [lookup],
    };

    [Fact]
    public void Selected_job_kfi_with_its_template_and_a_lookup_exported_and_imported_on_another_workstation()
    {
        // The exporting workstation: a job, a KFI whose template sits in its Templates folder, and a lookup.
        var source = Desktop.Context(Path.Combine(_root, "A"));
        var invoice = new KfiConfiguration { Name = "Invoice", TemplatePath = new PathSetting("form.tif") };
        // The KFI gets a fresh Uid because the job refers to it through ToNamedReference, and the
        // last assert checks that reference by Uid after the import.
        invoice.Meta.Uid = Guid.NewGuid().ToString("D");
        source.AppConfig.Kfis.Add(invoice);
        var letters = new JobConfiguration { Name = "Letters", IntegrationType = "None", Kfi = invoice.ToNamedReference() };
        letters.Meta.Uid = Guid.NewGuid().ToString("D");
        source.AppConfig.Jobs.Add(letters);
        Directory.CreateDirectory(Path.Combine(source.CommonDataFolder, "Templates"));
        // The template path is the relative "form.tif", so the file is written to the
        // workstation's Templates folder, where TransferKfiTemplates should find it.
        File.WriteAllText(Path.Combine(source.CommonDataFolder, "Templates", "form.tif"), "template");
        Directory.CreateDirectory(Path.Combine(source.CommonDataFolder, "Lookups"));
        // This is the lookup selected as "Clients"; the import is checked to bring the file to the
        // same place on the other workstation.
        File.WriteAllText(Path.Combine(source.CommonDataFolder, "Lookups", "Clients.txt"), "ACC-1,Ann");

        var export_folder = Path.Combine(_root, "Export");
        var export_file = Path.Combine(export_folder, "Export.ini");
        Directory.CreateDirectory(export_folder);
        // The export starts from an empty configuration bound to the export ini, so the exported
        // file holds only what the exporter writes for the selection.
        var export_items = new SettingItems(new ApplicationConfiguration(), new RobustIniConfig(Desktop.Log) { FilePath = export_file });
        // Of the extra data options only KFI templates are on, so the template is the only data
        // file that travels besides the selected lookup.
        var exported = new ConfigurationExporter(source, _progress, Desktop.Log).ExportToFolder(new ExportConfigurationOptions
        {
            TransferType = TransferType.SelectedItems, TargetFolder = export_folder, TargetConfigFilePath = export_file,
            ClearExistingContents = false, TransferCustomSeparators = false, TransferJobButtons = false,
            TransferKfiTemplates = true, TransferAnnotations = false, TransferDictionaries = false, TransferResources = false,
        }, Select("Invoice", "Clients", "Letters"), new SettingItems(source.AppConfig, source.ConfigFile), export_items);

        Assert.True(exported);
        Assert.Equal("Export Successful", _progress.Last());

        // The importing workstation reads the exported file as the form loads it.
        var target = Desktop.Context(Path.Combine(_root, "B"));
        // The exported file is loaded read-only and deserialised into a fresh configuration, which
        // then serves as the import source just as the import form supplies it.
        var file = new RobustIniConfig(Desktop.Log) { ReadOnly = true };
        file.Load(export_file);
        var exported_config = new ApplicationConfiguration();
        new IniSerialiser(file, Desktop.Log).Deserialise(exported_config);
        var (imported, licence_imported) = new ConfigurationImporter(target, _progress, Desktop.Log).ImportFromFolder(new ImportConfigurationOptions
        {
            TransferType = TransferType.SelectedItems, SourceFolder = export_folder, SourceConfigFilePath = export_file,
            TransferCustomSeparators = false, TransferJobButtons = false, TransferKfiTemplates = true,
            TransferAnnotations = false, TransferDictionaries = false, TransferResources = false,
        }, Select("Invoice", "Clients", "Letters"), new SettingItems(exported_config, file), new SettingItems(target.AppConfig, target.ConfigFile));
        // The import's saves can still be pending, so they are awaited before the settings file is
        // read back below.
        target.WaitForPendingSaves();

        // The first flag reports that the import succeeded; the second reports whether a licence
        // was taken, and this export carried none.
        Assert.Equal((true, false), (imported, licence_imported));
        var kfi = target.AppConfig.Kfis["Invoice"];
        // The KFI finds its template where the workstation keeps templates.
        Assert.Equal("template", File.ReadAllText(PriraTor.Core.Settings.Models.Extensions.KfiExtensions.GetTemplatePath(kfi, target)));
        Assert.Equal("ACC-1,Ann", File.ReadAllText(Path.Combine(target.CommonDataFolder, "Lookups", "Clients.txt")));
        // The imported settings are saved to the workstation's settings file.
        var saved = new ApplicationConfiguration();
        var saved_file = new RobustIniConfig(Desktop.Log);
        saved_file.Load(target.ConfigFile.FilePath);
        new IniSerialiser(saved_file, Desktop.Log).Deserialise(saved);
        // The template path is saved as the same relative name, so it resolves on whichever
        // workstation reads it.
        Assert.Equal("form.tif", (string)saved.Kfis["Invoice"].TemplatePath);
        Assert.Equal("None", saved.Jobs["Letters"].IntegrationType);
        // The job keeps its KFI.
        Assert.Equal(invoice.Meta.Uid, saved.Jobs["Letters"].Kfi.Uid);
    }

    [Fact]
    public void Settings_saved_with_two_jobs_on_two_kfis_read_back_each_link()
    {
        // The settings as the client saves them (SettingsUtil), then read back as its start reads them (StartupUtil).
        var context = Desktop.Context(Path.Combine(_root, "A"));
        // Two jobs, each linked to its own KFI, show that every link is saved separately rather
        // than only the first or the last one.
        foreach (var (job, kfi) in new[] { ("Letters", "Invoice"), ("Orders", "Order") })
        {
            var configuration = new KfiConfiguration { Name = kfi };
            configuration.Meta.Uid = Guid.NewGuid().ToString("D");
            context.AppConfig.Kfis.Add(configuration);
            context.AppConfig.Jobs.Add(new JobConfiguration { Name = job, Kfi = configuration.ToNamedReference() });
        }
        PriraTor.Core.Settings.SettingsUtil.SerialiseAndSaveAppSettings(context, Desktop.Log);
        // SerialiseAndSaveAppSettings can leave the write pending, so it is awaited before the
        // file is loaded.
        context.WaitForPendingSaves();

        var file = new RobustIniConfig(Desktop.Log);
        file.Load(context.ConfigFile.FilePath);
        var read = new ApplicationConfiguration();
        Assert.True(new IniSerialiser(file, Desktop.Log).Deserialise(read).Succeeded);
        // DefaultKfi is never set, so it reads back with an empty name while both Kfi links keep
        // their names.
        Assert.Equal(["Invoice", "Order", ""], new[] { read.Jobs["Letters"].Kfi.Name, read.Jobs["Orders"].Kfi.Name, read.Jobs["Orders"].DefaultKfi.Name });
        // A new job's Kfi reference reports itself as empty, which is how an unset link is told
        // apart from a set one.
        Assert.True(new JobConfiguration().Kfi.IsEmpty);
    }

    [Fact]
    public void Whole_system_restore_backs_up_replaced_lookups_and_takes_the_licence_only_where_none_is()
    {
        var backup = Path.Combine(_root, "Backup");
        Directory.CreateDirectory(Path.Combine(backup, "Lookups"));
        // The backup holds a newer lookup and a licence, while the target already has an older
        // copy of the same lookup.
        File.WriteAllText(Path.Combine(backup, "Lookups", "Clients.txt"), "new");
        File.WriteAllText(Path.Combine(backup, "PriraTor.lic"), "licence");
        var target = Desktop.Context(Path.Combine(_root, "B"));
        Directory.CreateDirectory(Path.Combine(target.CommonDataFolder, "Lookups"));
        File.WriteAllText(Path.Combine(target.CommonDataFolder, "Lookups", "Clients.txt"), "old");
        var options = new ImportConfigurationOptions
        {
            TransferType = TransferType.WholeSystem, SourceFolder = backup, SourceConfigFilePath = Path.Combine(backup, "PriraTor.ini"),
            TransferCustomSeparators = false, TransferJobButtons = false, TransferKfiTemplates = false,
            TransferAnnotations = false, TransferDictionaries = false, TransferResources = false,
        };
        // The same items serve as both source and target, so the restore works from the backup
        // folder's files into this workstation.
        var items = new SettingItems(target.AppConfig, target.ConfigFile);
        var importer = new ConfigurationImporter(target, _progress, Desktop.Log);

        // The first restore replaces the lookup, keeps the old copy in Lookups\Backup under a name
        // ending in "_Clients.txt", and copies the licence because the target had none.
        Assert.Equal((true, true), importer.ImportFromFolder(options, Select("Invoice", "Clients"), items, items));
        Assert.Equal("new", File.ReadAllText(Path.Combine(target.CommonDataFolder, "Lookups", "Clients.txt")));
        Assert.Equal("old", File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(target.CommonDataFolder, "Lookups", "Backup"), "*_Clients.txt"))));
        Assert.Equal("licence", File.ReadAllText(Path.Combine(target.CommonDataFolder, "PriraTor.lic")));
        // A second restore keeps the workstation's licence.
        Assert.Equal((true, false), importer.ImportFromFolder(options, Select("Invoice", "Clients"), items, items));
    }

    [Fact]
    public void Full_export_and_whole_system_restore_carry_the_job_button_column_logos()
    {
        const string columns = @"Job Buttons\Columns";
        var source = Desktop.Context(Path.Combine(_root, "A"));
        // The full export reads the workstation's settings file, so an empty one is written first.
        File.WriteAllText(source.ConfigFile.FilePath, "");
        Directory.CreateDirectory(PriraTor.IO.PathUtil.Combine(source.CommonDataFolder, columns));
        File.WriteAllText(PriraTor.IO.PathUtil.Combine(source.CommonDataFolder, columns, "logo.png"), "logo");
        var export_folder = Path.Combine(_root, "Export");
        Directory.CreateDirectory(export_folder);
        var items = new SettingItems(source.AppConfig, source.ConfigFile);
        Assert.True(new ConfigurationExporter(source, _progress, Desktop.Log).ExportToFolder(new ExportConfigurationOptions
        {
            TransferType = TransferType.AllSettings, TargetFolder = export_folder, TargetConfigFilePath = Path.Combine(export_folder, "PriraTor.ini"),
            ClearExistingContents = false, TransferCustomSeparators = false, TransferJobButtons = true,
            TransferKfiTemplates = false, TransferAnnotations = false, TransferDictionaries = false, TransferResources = false,
        }, Select("Invoice", "Clients"), items, items));
        Assert.Equal("logo", File.ReadAllText(PriraTor.IO.PathUtil.Combine(export_folder, columns, "logo.png")));

        var target = Desktop.Context(Path.Combine(_root, "B"));
        var target_items = new SettingItems(target.AppConfig, target.ConfigFile);
        // The import result itself is not asserted here; only the copied logo is checked.
        new ConfigurationImporter(target, _progress, Desktop.Log).ImportFromFolder(new ImportConfigurationOptions
        {
            TransferType = TransferType.WholeSystem, SourceFolder = export_folder, SourceConfigFilePath = Path.Combine(export_folder, "PriraTor.ini"),
            TransferCustomSeparators = false, TransferJobButtons = true, TransferKfiTemplates = false,
            TransferAnnotations = false, TransferDictionaries = false, TransferResources = false,
        }, Select("Invoice", "Clients"), target_items, target_items);
        Assert.Equal("logo", File.ReadAllText(PriraTor.IO.PathUtil.Combine(target.CommonDataFolder, columns, "logo.png")));
    }

    [Fact]
    public void Config_manager_lists_no_unchanged_setting_of_a_default_configuration()
    {
        // Only ConfigPropertyViewModel rows are filtered out, so the list may hold other kinds of
        // items as long as no setting row appears for a default configuration.
        var items = new PriraTor.Desktop.Settings.UI.ConfigManager.ConfigurationPropertyExtractor(new ApplicationConfiguration()).Extract();
        Assert.Empty(items.OfType<PriraTor.Desktop.Settings.UI.ConfigManager.ConfigPropertyViewModel>());
    }
}
