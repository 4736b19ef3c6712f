using System.Reflection;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Logging;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Rendering;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.Kfis.ViewManagers;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The desktop client's jobs through its own Job as MainPresenter makes it (the presenter, a WPF
/// window, stands in as the job's view managers: here views that show nothing).
/// </summary>
[Collection("Desktop start")]
public sealed class JobFlowTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("jobflow-").FullName;

    /// <summary>The toolkit licensing the tests begin behind: it unlocks nothing (no key is set).</summary>
    internal sealed class NoUnlock : PriraTor.Core.Common.IExternalLicensing
    {
        public void Unlock(Drarivan.ImagXpressSdk.ImagXpress imagxpress) { }
        public void Unlock(Drarivan.ScanFixXpressSdk.ScanFix scanfix) { }
        public void Unlock(Drarivan.PrintProSdk.PrintPro printpro) { }
    }

    public JobFlowTests()
    {
        // The imaging engine stand-in, and the toolkit licensing the start registers.
        Drarivan.ImagXpressEngine.ImagXpressEngine.Install();
        typeof(PriraTor.Core.Common.ExternalLicensingProxy).GetMethod("RegisterProxy", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new NoUnlock()]);
    }

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>A view that shows nothing: every call answers its type's default.</summary>
    public class View : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.ReturnType == typeof(Task) ? Task.CompletedTask
            : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    internal static Job NewJob(AppContext context, JobConfiguration configuration)
    {
        var diagnostics = new DiagnosticsLogger(Desktop.Log, false, false);
        // Built as MainPresenter.CreateJobContext builds it; its window members stay unset (no window here).
        var job = (Job)typeof(Job).GetConstructors()[0].Invoke([context, null, null, new EventNotifierWithLogging(Desktop.Log, new NullEventNotifier()),
            new MemoryServices(diagnostics, new MemoryOptimiser(diagnostics, Desktop.Log), NullMemoryPressureChecker.Instance), Desktop.Log]);
        foreach (var (name, value) in new (string, object)[] {
            ("ItemProgressFactory", new NullItemProgressFactory(Desktop.Log)), ("ViewManager", DispatchProxy.Create<IJobViewManager, View>()),
            ("ProfileViewManager", DispatchProxy.Create<IJobProfileViewManager, View>()), ("KfiViewManager", DispatchProxy.Create<IKfiViewManager, View>()),
            ("ScanViewManager", DispatchProxy.Create<IScanViewManager, View>()), ("ScannerSelectionViewManager", DispatchProxy.Create<IScannerSelectionViewManager, View>()),
            ("JobConfiguration", configuration) })
            typeof(Job).GetProperty(name)!.SetValue(job, value);
        return job;
    }

    internal static void WriteTiff(string path, int height = 300)
    {
        using var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(path, "w");
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, 400);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, height);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 1);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISWHITE);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, 200.0);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, 200.0);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, height);
        var row = new byte[50];
        for (var y = 0; y < height; y++) tiff.WriteScanline(row, y);
    }

    /// <summary>The job's profile action as MainPresenter makes it for a profile run (its owner window left unset).</summary>
    private static object ProfileAction(AppContext context, Job job)
    {
        var type = typeof(Job).Assembly.GetType("PriraTor.Desktop.Jobs.JobProfileAction")!;
        var action = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        foreach (var (field, value) in new (string, object)[] { ("_appContext", context), ("_job", job), ("_eventNotifier", new NullEventNotifier()), ("_itemProgressFactory", job.ItemProgressFactory), ("_logger", Desktop.Log) })
            type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(action, value);
        return action;
    }

    internal static object? Call(object target, string method, params object?[] args) =>
        (target as Type ?? target.GetType()).GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
            .Invoke(target is Type ? null : target, args);

    /// <summary>
    /// The steps Job.ImportFolder and Job.ImportSeparator take after their window work: the files are
    /// harvested into the batch's pages (with the folder import's no-enhancement profile) and laid out
    /// in the batch by the page action.
    /// </summary>
    internal static async Task Acquire(AppContext context, Job job, List<InputDocument> files, BatchPageActions action, int first_page = 0)
    {
        var batch = job.BatchContext!;
        var pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(batch.BatchRepository!, batch.Batch, job.ItemProgressFactory, files,
            ImportRendererFactory.Create(job.JobConfiguration, context.License, Desktop.Log), CombineFileActions.CopyToNewLocation, CancellationToken.None);
        var options = (ProcessAcquiredPagesOptions)Call(job, "GetJobProcessAcquiredPagesOptions", NoEnhanceProfileConfiguration.Create(), BarcodeExceptionFlags.IntegrationFolder, null)!;
        DocumentImportManager.ProcessAcquiredPages(options, pages, new PageRangeActionOptions { BatchPageAction = action, FirstPageNumber = first_page },
            context, new NullEventNotifier(), CancellationToken.None, null!, Desktop.Log, ((BatchExtendedProperties)batch.Batch.ExtendedProperties!).ImageDensityDetails);
    }

    /// <summary>
    /// A folder import of one page as Job.ImportFolder runs it, from ShowImportFolderForm's steps on: the
    /// folder context, the next batch from the folder (ImportFolderManager, behind its licence check), the
    /// job's exceptions folder; then a new batch named after the folder, the files stored in it and the
    /// pages appended.
    /// </summary>
    private async Task<(Job, BatchDocument)> ImportFolder(AppContext context, JobConfiguration configuration)
    {
        var input = Directory.CreateDirectory(Path.Combine(_root, "in")).FullName;
        WriteTiff(Path.Combine(input, "letter.tif"));
        configuration.DefInputDirectory = new PathSetting(input);
        configuration.FilesToImport = "*.*";
        var job = NewJob(context, configuration);
        job.ImportFolderContext = new ImportFolderContext { BaseFolder = input };
        var files = NextFromFolder(job);
        Assert.Equal(Path.Combine(context.CommonDataFolder, @"Output\Barcode1_Exceptions"), configuration.GetBarcodeRouteExceptionsDirectoryExpandingDefault(context));

        Call(job, "CreateBatchContext", Batch.CreateNew(BatchSources.File, input, () => new BatchExtendedProperties()));
        Call(job, "OnBatchStart");
        job.BatchContext!.BatchRepository!.StoreDocuments(job.BatchContext.Batch, files);
        await Acquire(context, job, files, BatchPageActions.Append);
        return (job, Assert.Single(job.BatchContext!.Batch.Documents));
    }

    /// <summary>The files ImportFolderManager hands on for the next batch from the job's folder context.</summary>
    private static List<InputDocument> NextFromFolder(Job job)
    {
        var found = Call(typeof(Job).Assembly.GetType("PriraTor.Desktop.Jobs.Input.ImportFolderManager")!, "GetBatchFromImportFolder", job, Desktop.Log)!;
        return (List<InputDocument>)found.GetType().GetProperty("SourceDocuments")!.GetValue(found)!;
    }

    /// <summary>
    /// The output itself is not run here: OutputToFolderTarget.Execute hands the owner window on as a
    /// Windows Forms IWin32Window, which doesn't load here.
    /// </summary>
    [Fact]
    public async Task Folder_import_takes_the_file_into_a_batch_for_the_folder_target_and_the_next_read_finds_none()
    {
        var context = Desktop.Context(Path.Combine(_root, "data"));
        var configuration = new JobConfiguration { Name = "Letters", IntegrationType = "None", ImportFolderEnhancementProfile = "Folder" };
        configuration.EnhancementProfiles.Add(new EnhanceProfileConfiguration { Name = "Folder" });
        var (job, document) = await ImportFolder(context, configuration);
        // The batch is a folder import's: it takes the job's folder enhancement profile.
        Assert.Equal("Folder", job.EnhancementProfile!.Name);

        // Profiling: the job's targets, then the output target the profile action makes for the folder target.
        var state = Assert.Single((List<DocumentOutputState>)Call(job, "DetermineTargets", document)!);
        Assert.Equal("OutputToFolderTarget", Call(ProfileAction(context, job), "MakeOutputManager", document, state)!.GetType().Name);

        // The file left the folder for the batch, so an unattended run's next read of the folder finds nothing.
        Assert.Empty(Directory.GetFiles(Path.Combine(_root, "in")));
        Assert.Empty(NextFromFolder(job));
    }

    [Fact]
    public async Task A_page_inserted_before_page_one_goes_first_in_the_batch()
    {
        var context = Desktop.Context(Path.Combine(_root, "data"));
        var job = NewJob(context, new JobConfiguration { Name = "Letters" });
        Call(job, "CreateBatchContext", Batch.CreateNew(BatchSources.File, _root, () => new BatchExtendedProperties()));
        foreach (var (name, action) in new[] { ("letter", BatchPageActions.Append), ("cover", BatchPageActions.Insert) })
        {
            // As ImportSeparator stores the file in the batch and inserts it at page 1.
            var path = Path.Combine(_root, name + ".tif");
            WriteTiff(path);
            var files = new List<InputDocument> { new() { SourceFile = SourceFile.CreateNew(new SourceDetailsInsertedSeparator { SourceLocation = path }, FileSources.ImportFile, FileUtil.GetFileSize(path), FileUtil.GetCreationDateTime(path), null!) } };
            job.BatchContext!.BatchRepository!.StoreDocuments(job.BatchContext.Batch, files);
            await Acquire(context, job, files, action, 1);
        }
        Assert.Equal(["cover", "letter"], job.BatchContext!.Batch.Pages().Select(page =>
            Path.GetFileNameWithoutExtension(((SourceDetailsInsertedSeparator)page.SourceDocument!.SourceFile!.SourceDetails).SourceLocation)));
    }

    /// <summary>The job editor saves a job with no import file types as an empty list; the import dialog then offers All Files.</summary>
    [Fact]
    public void A_job_with_no_import_file_types_offers_all_files()
    {
        var context = Desktop.Context(Path.Combine(_root, "data"));
        var dialog = new PriraTor.Windows.Native.OIFileDialog();
        Assert.True(PriraTor.Desktop.Jobs.Input.ImportFileManager.AddFileTypesToOpenFileDialog(dialog, "".Split('|'), context, Desktop.Log));
        var types = (List<(string, string)>)typeof(PriraTor.Windows.Native.OIFileDialog).GetField("_fileTypes", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(dialog)!;
        Assert.Equal([("All Files", "*.*")], types);
    }

    /// <summary>A document whose output state list is empty has no KFI context (the main viewer asks for each page it shows).</summary>
    [Fact]
    public void A_document_with_no_output_states_has_no_kfi_context()
    {
        var document = new BatchDocument { Guid = Guid.NewGuid(), ExtendedProperties = new DocumentExtendedProperties { OutputStates = [] } };
        Assert.Null(KfiContextQuery.GetDocumentKfiContextOrNull(document));
    }
}
