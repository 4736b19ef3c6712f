using System.Reflection;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Contexts.Extensions;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Placeholders;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Session.Extensions;
using static Desktop.Tests.Desktop.JobFlowTests;
using DocumentOutputTargets = PriraTor.Core.Jobs.Managers.DocumentOutputTargets;

namespace Desktop.Tests.Desktop;

/// <summary>
/// A KFI job's document through Job.Process's order as far as it runs without the Windows desktop
/// runtime: its targets, the document's start, the KFI target JobProfileAction makes and the steps of
/// its ProcessState up to the submit. KfiProfileCore.CreateKfiContext, OutputToKfiTarget.Execute's
/// profile context, ProcessState.Process and KfiProfileCore.SubmitDocument name Windows Forms or WPF
/// types in their bodies, so the test builds their contexts without the window pieces and takes
/// ProcessState.Process's and SubmitDocument's steps itself.
/// </summary>
[Collection("Desktop start")]
public sealed class KfiSubmitTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("kfisubmit-").FullName;

    /// <summary>The job's KFI, with the KFI form's settings as it saves them.</summary>
    private readonly KfiConfiguration _kfi = new() { Name = "Invoice" };

    public KfiSubmitTests()
    {
        Drarivan.ImagXpressEngine.ImagXpressEngine.Install();
        typeof(PriraTor.Core.Common.ExternalLicensingProxy).GetMethod("RegisterProxy", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new NoUnlock()]);
    }

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>A one-page document named after the file through a KFI job with the fields given, up to ProcessState.Process's
    /// steps: the returned call sets the user action as IdleState does (null for the document's first run) and runs them.</summary>
    private async Task<(KfiContext, ProfileContext, IMemoryServices, Func<IKfiUserAction?, Task<KfiProcessResult>>)> Process(string file_name, params KfiFieldConfiguration[] fields)
    {
        // The start's context (StartupUtil initialises it with the desktop's sign-in and WebView2 factories).
        var context = Desktop.Context(Path.Combine(_root, "data"));
        var web_view = new WebView2EnvironmentFactory(Desktop.Log, new WebView2UserDataFolder(context));
        Assert.True(context.Initialise(new PriraTor.Desktop.Integrations.Connectors.UI.DesktopSignInHandlerFactory(context, web_view, Desktop.Log), web_view, new NullEventNotifier()));

        var kfi = _kfi;
        kfi.Meta.Uid = Guid.NewGuid().ToString("D");
        kfi.Fields.AddRange(fields);
        context.AppConfig.Kfis.Add(kfi);
        var output = Path.Combine(_root, "out");
        var job = NewJob(context, new JobConfiguration { Name = "Invoices", IntegrationType = "KFI", DefOutputDirectory = new PathSetting(output) { Value = output },
            Kfi = new NamedObjectReference<KfiConfiguration> { Name = kfi.Name, Uid = kfi.Meta.Uid } });

        // A one-page TIFF imported into a new batch.
        Call(job, "CreateBatchContext", Batch.CreateNew(BatchSources.File, _root, () => new BatchExtendedProperties()));
        var path = Path.Combine(_root, file_name + ".tif");
        WriteTiff(path);
        var files = new List<InputDocument> { new() { SourceFile = SourceFile.CreateNew(new SourceDetailsInsertedSeparator { SourceLocation = path }, FileSources.ImportFile, FileUtil.GetFileSize(path), FileUtil.GetCreationDateTime(path), null!) } };
        job.BatchContext!.BatchRepository!.StoreDocuments(job.BatchContext.Batch, files);
        await Acquire(context, job, files, BatchPageActions.Append);
        var document = Assert.Single(job.BatchContext.Batch.Documents);

        // Job.Process: the document's targets, then its start as the ProfileDocument step makes it.
        var state = Assert.Single((List<DocumentOutputState>)Call(job, "DetermineTargets", document)!);
        Assert.Equal(DocumentOutputTargets.Kfi, state.Target);
        Call(job, "OnDocumentStarted", document);

        // JobProfileAction.MakeOutputManager's KFI target, over the KFI context that
        // KfiProfileCore.CreateKfiContext builds (its window, WinForms progress and connector UI
        // replaced by a null window, the job's progress and no UI; no spelling, line items or grid
        // services: the field uses none).
        var batch_context = job.BatchContext;
        var kfi_context = KfiContext.FromKfi(kfi, KfiProfileCore.CreateBatchSummary(batch_context), KfiProfileCore.CreateDocumentSummary(context, job, state, batch_context, document),
            job.KfiSessions.GetOrAddFromKfi(kfi), null!, context.Integrations, context.DependencyGraphManager,
            (PriraTor.Core.Common.IWrappedWindowReference)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(PriraTor.Desktop.Common.WrappedWindowReference)),
            null, new PriraTor.Core.Settings.JobOrRoute(job.JobConfiguration), Desktop.Log);
        kfi_context.OdbcImageViewer = job.ProfileViewManager;
        kfi_context.IntegrationEvents = PriraTor.Core.Integrations.NullIntegrationEvents.Instance;
        kfi_context.ConnectorActionExecutorFactory = context.ConnectorServices.CreateConnectorActionExecutorFactory(kfi_context.IntegrationEvents);
        kfi_context.ViewManager = job.KfiViewManager;
        kfi_context.FieldViewManager = DispatchProxy.Create<PriraTor.Kfis.ViewManagers.IKfiFieldViewManager, View>();
        kfi_context.UserPrompts = job.ProfileViewManager;
        kfi_context.EventNotifier = new NullEventNotifier();
        kfi_context.ItemProgressFactory = job.ItemProgressFactory;
        kfi_context.ConnectorUIContext = PriraTor.Core.Integrations.Connectors.ConnectorUIContext.NoUI(Desktop.Log);
        var memory = (IMemoryServices)typeof(Job).GetField("_memoryServices", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(job)!;
        var target = new OutputToKfiTarget(kfi, kfi_context, false, [], memory, Desktop.Log);

        // The profile context OutputToKfiTarget.Execute makes (no owner window).
        var profile_context = new ProfileContext { OutputTarget = target, AppContext = context, EventNotifier = new NullEventNotifier(), AvailableKfiNames = [],
            BatchPropertiesForKfi = batch_context.GetOrCreateBatchPropertiesForKfi(Guid.Parse(kfi.Meta.Uid)), DocumentGuid = document.Guid, OutputTargetCount = 1,
            DocumentOutputState = state, Job = job, ProfileViewManager = job.ProfileViewManager };

        // ProcessState.Process: the options, the placeholder replacer and Core's KFI manager.
        return (kfi_context, profile_context, memory, user_action =>
        {
            kfi_context.UserAction = user_action;
            var options = KfiProfileCore.GetProcessKfiOptions(job.JobConfiguration, kfi, document, state.SourceIndexFile, state.ZoneExceptionsFile);
            var replacer = KfiPlaceholderReplacerFactory.CreateFromProfileContext(profile_context, kfi_context, false, Desktop.Log);
            return new KfiManagerFactory(kfi_context, profile_context, memory, Desktop.Log).Create().Execute(kfi_context, replacer, options, CancellationToken.None);
        });
    }

    /// <summary>
    /// KfiProfileCore.SubmitDocument's steps after a good submit: the KFI output, its preparation for the submit, the
    /// replacer that names the output folder, then the index files beside the output file. Its output step,
    /// JobOutput.GenerateOutputs, takes an IWin32Window owner window, so no call to it binds here: the output file's
    /// name is the test's. Answers the index file's text.
    /// </summary>
    private string Submit(KfiContext kfi_context, ProfileContext profile_context, IMemoryServices memory, string name)
    {
        var (context, job, state) = (profile_context.AppContext, profile_context.Job, profile_context.DocumentOutputState);
        var output = KfiOutputManager.CreateOutput(kfi_context);
        var prepared = KfiProfileCore.PrepareKfiOutput(context, job, kfi_context, output, profile_context.BatchPropertiesForKfi, new KfiProcessResult { Outcome = KfiProcessOutcome.Accept },
            profile_context.Document, state, KfiOutputActions.Submit, new NullEventNotifier(), memory, Desktop.Log);
        Assert.True(prepared.Success, prepared.ErrorMessage);
        var replacer = KfiPlaceholderReplacerFactory.Create(context, job, profile_context.Document, state, prepared.SkipDiscardPages, kfi_context, profile_context.BatchPropertiesForKfi, Desktop.Log);
        var folder = replacer.Replace(new PriraTor.Core.Settings.JobDefaultValues(context).ExpandOutputDirectoryOrDefault(job.JobConfiguration.DefOutputDirectory));
        Assert.Equal(Path.Combine(_root, "out"), folder);
        var written = KfiOutputManager.ProcessOutput(kfi_context, output, replacer, new PriraTor.Kfis.KfiOutputSettings { RootFolderPath = folder, OutputBaseName = name,
            IndexesOutputType = IndexesOutputType.KfiFilesOnly, ProfileExtension = ".tif", DestinationFolder = folder, SaveFileName = name + ".tif" }, null, context, Desktop.Log);
        Assert.True(written.Success, written.FailureReason);
        return File.ReadAllText(Assert.Single(written.IndexFilePathsCombined()));
    }

    /// <summary>The value typed in the current field, as the panel's BeginAction hands it on with each action.</summary>
    private static PendingFieldValue Typed(KfiContext kfi_context, string value) => new() { FieldIndex = kfi_context.CurrentFieldIndex, FieldValue = value, SelectedIndex = -1 };

    /// <summary>Three fields that are not mandatory and have no validation.</summary>
    private static KfiFieldConfiguration[] OptionalFields() => [new() { Name = "Customer" }, new() { Name = "Amount" }, new() { Name = "Reference" }];

    [Fact]
    public async Task A_good_kfi_submit_takes_the_outcome_on_which_the_desktop_submits_and_prepares_the_output_into_the_jobs_folder()
    {
        // A KFI whose key field takes, while empty, the import file name without its extension.
        var (kfi_context, profile_context, memory, run) = await Process("ACC-7731", new KfiFieldConfiguration { Name = "Account", ReplaceInputStringFrom = "E_M_P_T_Y", ReplaceInputStringTo = "<<S6(-EXT)>>" });
        Assert.Equal(KfiProcessOutcome.Completed, (await run(null)).Outcome);

        // The field took its value and waits for the operator; on Submit Core submits, and ProcessState hands the
        // document to HandleSubmit (KfiProfileCore.SubmitDocument) only on the Submit outcome.
        Assert.Equal("ACC-7731", kfi_context.Fields[0].State.FieldValue);
        Assert.False(kfi_context.State.IsCompleted);
        var result = await run(new SubmitDocumentUserAction { PendingFieldValue = Typed(kfi_context, "ACC-7731") });
        Assert.True(kfi_context.State.IsCompleted);
        Assert.Equal(KfiProcessOutcome.Submit, result.Outcome);
        Assert.Contains("ACC-7731", Submit(kfi_context, profile_context, memory, "ACC-7731"));
    }

    [Fact]
    public async Task Values_typed_in_the_kfi_panel_move_the_document_from_field_to_field_up_to_its_submit()
    {
        // Three mandatory fields: the document stops at the first empty one for the operator.
        var (kfi_context, profile_context, memory, run) = await Process("scan-0001", new KfiFieldConfiguration { Name = "Account", IsMandatory = true },
            new KfiFieldConfiguration { Name = "Invoice", IsMandatory = true }, new KfiFieldConfiguration { Name = "Amount", IsMandatory = true });
        Assert.Equal(KfiProcessOutcome.Completed, (await run(null)).Outcome);
        Assert.Equal(0, kfi_context.CurrentFieldIndex);

        // The panel's actions as IdleState hands them on, each with the value typed in the current field:
        // Enter on the first, a click on the third field from the second, the third's reset, then Submit on the third.
        Assert.Equal(KfiProcessOutcome.Completed, (await run(new NextFieldUserAction { PendingFieldValue = Typed(kfi_context, "ACC-7731") })).Outcome);
        Assert.Equal(1, kfi_context.CurrentFieldIndex);
        Assert.Equal(KfiProcessOutcome.Completed, (await run(new MoveToFieldUserAction { PendingFieldValue = Typed(kfi_context, "INV-0042"), MoveToFieldIndex = 2, StopOnField = true })).Outcome);
        Assert.Equal(2, kfi_context.CurrentFieldIndex);
        await run(new InvokeFieldUserAction { PendingFieldValue = Typed(kfi_context, "999"), FieldIndex = 2, FieldAction = new ResetFieldUserAction() });
        Assert.Equal((2, ""), (kfi_context.CurrentFieldIndex, kfi_context.Fields[2].State.FieldValue));
        Assert.Equal(KfiProcessOutcome.Submit, (await run(new SubmitDocumentUserAction { PendingFieldValue = Typed(kfi_context, "118.50") })).Outcome);

        var index = Submit(kfi_context, profile_context, memory, "scan-0001");
        Assert.All(new[] { "ACC-7731", "INV-0042", "118.50" }, value => Assert.Contains(value, index));
    }

    [Fact]
    public async Task Optional_fields_wait_for_the_operator_and_submit_on_the_last_field_with_one_left_empty()
    {
        var (kfi_context, profile_context, memory, run) = await Process("scan-0002", OptionalFields());
        Assert.Equal(KfiProcessOutcome.Completed, (await run(null)).Outcome);
        Assert.Equal((0, false), (kfi_context.CurrentFieldIndex, kfi_context.State.IsCompleted));

        await run(new NextFieldUserAction { PendingFieldValue = Typed(kfi_context, "Initech") });
        await run(new NextFieldUserAction { PendingFieldValue = Typed(kfi_context, "42.00") });
        Assert.Equal((2, false), (kfi_context.CurrentFieldIndex, kfi_context.State.IsCompleted));
        Assert.Equal(KfiProcessOutcome.Submit, (await run(new SubmitDocumentUserAction { PendingFieldValue = Typed(kfi_context, "") })).Outcome);

        Assert.Contains("\"Initech\",\"42.00\",\"\"", Submit(kfi_context, profile_context, memory, "scan-0002"));
    }

    [Fact]
    public async Task A_submit_before_the_last_field_finishes_the_fields_and_submits_with_the_rest_empty()
    {
        var (kfi_context, profile_context, memory, run) = await Process("scan-0003", OptionalFields());
        await run(null);
        await run(new NextFieldUserAction { PendingFieldValue = Typed(kfi_context, "Umbrella") });

        // Submit on the second field (the KFI does not ignore a submit before the last field).
        Assert.Equal(KfiProcessOutcome.Submit, (await run(new SubmitDocumentUserAction { PendingFieldValue = Typed(kfi_context, "7.25") })).Outcome);
        Assert.Contains("\"Umbrella\",\"7.25\",\"\"", Submit(kfi_context, profile_context, memory, "scan-0003"));
    }

    [Fact]
    public async Task A_wizard_kfi_that_ignores_a_submit_until_the_last_field_keeps_an_early_submit_at_its_field()
    {
        // The form's Indexing Method "Wizard" (saved as the combo's index, 0) and its box "Ignore Submit Until Last Field" ticked.
        (_kfi.KfiProcessingMode, _kfi.IgnoreKfiSubmitUntilLastField) = (KfiProcessingModes.WizardLayoutMode, true);
        var (kfi_context, profile_context, memory, run) = await Process("scan-0004", OptionalFields());
        await run(null);
        await run(new NextFieldUserAction { PendingFieldValue = Typed(kfi_context, "Soylent") });

        // Submit on the second field is ignored: the document stays at its field and is not handed to the submit.
        Assert.Equal(KfiProcessOutcome.Completed, (await run(new SubmitDocumentUserAction { PendingFieldValue = Typed(kfi_context, "3.10") })).Outcome);
        Assert.Equal((1, false), (kfi_context.CurrentFieldIndex, kfi_context.State.IsCompleted));
        Assert.False(Directory.Exists(Path.Combine(_root, "out")));

        // Enter on to the last field, and Submit there.
        await run(new NextFieldUserAction { PendingFieldValue = Typed(kfi_context, "3.10") });
        Assert.Equal(KfiProcessOutcome.Submit, (await run(new SubmitDocumentUserAction { PendingFieldValue = Typed(kfi_context, "REF-9") })).Outcome);
        Assert.Contains("\"Soylent\",\"3.10\",\"REF-9\"", Submit(kfi_context, profile_context, memory, "scan-0004"));
    }

    [Fact]
    public async Task A_value_that_fails_its_checksum_redisplays_the_kfi_for_the_operator_instead_of_submitting()
    {
        // Mod 10 weighted 2121: 77312 is the valid number, 77313 fails (a job with no data exception job redisplays the KFI).
        var (kfi_context, _, _, run) = await Process("77313", new KfiFieldConfiguration { Name = "Account", ModuloValue = "10", ModuloWeightingMask = "2121",
            ReplaceInputStringFrom = "E_M_P_T_Y", ReplaceInputStringTo = "<<S6(-EXT)>>" });
        var result = await run(null);

        Assert.False(kfi_context.State.IsCompleted);
        Assert.Equal(KfiProcessOutcome.Completed, result.Outcome);
    }
}
