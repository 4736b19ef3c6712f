/*
 * Adapts a legacy indexing page (the inherited Page) to IIndexingPage by translating its stored
 * queues, imports, pre-processing stages and custom actions into the administration-side model
 * types. Most members are computed on every access rather than stored. Queue types go through a
 * shared AutoMapper instance and then receive watch directories. Imports, pre-processors and
 * actions are projected lazily with Select through switch-based mapper methods, which throw on
 * unrecognised configuration subtypes. Each custom action is assembled through an
 * ActionConfigurationBuilder that receives its flags, frontend dialogs, processing stages and
 * enabled visibility rules before Build is called, and the page group is looked up in the settings
 * passed to the constructor.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Pages.Indexing.Frontends;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing.Visibility;
using Group = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Group;
using Processing = PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

/// <summary>
/// Nothing mapped here is cached. Every enumeration of Actions, PreProcessors or Imports, and every
/// read of QueueTypes or Group, builds new objects from the page data. Callers that compare or
/// modify the results should enumerate once and keep what they get.
/// </summary>
public class LegacyIndexingPage : LegacyPage<RIAPage>, IIndexingPage
{
    /// <summary>
    /// Created once in the constructor around the page, so Display returns the same instance on
    /// every read, unlike Capture and Transform.
    /// </summary>
    private readonly LegacyDisplayConfiguration _displayConfiguration;
    /// <summary>
    /// Also created once in the constructor, so Notifications always hands back this single
    /// wrapper.
    /// </summary>
    private readonly LegacyNotifications _notifications;
    /// <summary>
    /// Application settings, read only by getPageGroup to find which page group lists this page.
    /// </summary>
    private readonly SettingsModel _settings;
    /// <summary>
    /// Built once for the type and shared by all instances. It holds only the mappings declared
    /// below. Any other Map call in this class, such as the depth, email mode and queue selection
    /// conversions, must be covered by these maps or by AutoMapper's built-in conversions, or it
    /// fails at runtime.
    /// </summary>
    private static IMapper StaticMapper { get; } = new MapperConfiguration(cfg =>
    {
        cfg.CreateMap<Infrastructure.Models.Pages.Indexing.PersonalQueue, PersonalQueueType>();
        
        cfg.CreateMap<Infrastructure.Models.Pages.Indexing.SharedQueue, SharedQueueType>();
        
        // The interface maps redirect a request for IQueueType, through As, to the concrete map
        // for the source queue kind. Mapping to a list of IQueueType therefore yields
        // SharedQueueType or PersonalQueueType objects, which getQueueTypes can switch on.
        cfg.CreateMap<Infrastructure.Models.Pages.Indexing.SharedQueue, IQueueType>()
            .AsProxy()
            .As<SharedQueueType>();

        cfg.CreateMap<Infrastructure.Models.Pages.Indexing.PersonalQueue, IQueueType>()
            .AsProxy()
            .As<PersonalQueueType>();

        // ReverseMap registers both directions. getActionConfigurations uses the one from the
        // stored selection type to FrontEndQueueSelectionType.
        cfg.CreateMap<Infrastructure.Models.Pages.Indexing.Frontends.QueueSelectionType, Processing.FrontEndQueueSelectionType>()
            .ReverseMap();

        // Declared from ActionRedirect to CustomActionRedirect. getActionConfigurations uses the
        // reverse half, added by ReverseMap, to turn a stored action's Redirect into an
        // ActionRedirect.
        cfg.CreateMap<ActionRedirect, Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionRedirect>()
            .ReverseMap();
    }).CreateMapper();
    /// <summary>
    /// Instance alias of the shared static mapper, so every instance uses the same IMapper object.
    /// </summary>
    private readonly IMapper _mapper = StaticMapper;

    /// <summary>
    /// Nothing is mapped up front: the constructor only stores the settings for Group and builds
    /// the display wrapper, the notification wrapper and the decorated field list. Everything else
    /// is read from the page when accessed.
    /// </summary>
    public LegacyIndexingPage(RIAPage ria, SettingsModel settings)
        : base(ria)
    {
        _settings = settings;
        _displayConfiguration = new LegacyDisplayConfiguration(Page);
        _notifications = new LegacyNotifications(Page);
        // Fields is fixed at construction. The decorator wraps the page's field collection once,
        // and later reads go through that same wrapper.
        Fields = new FindFieldConverterDecorator(Page.Fields);
    }

    /// <summary>
    /// Each read maps the queues again. The null fallback guarantees callers an empty sequence
    /// rather than null.
    /// </summary>
    public IEnumerable<IQueueType> QueueTypes => getQueueTypes() ?? Enumerable.Empty<IQueueType>();

    public bool Enabled => Page.Enabled;
    public IEnumerable<Field> Fields { get; }

    /// <summary>
    /// Select is deferred, so each enumeration of Actions, PreProcessors or Imports re-runs the
    /// mapping and can throw at that moment if the stored data contains an unsupported subtype.
    /// </summary>
    public IEnumerable<IActionConfiguration> Actions => getActionConfigurations();

    public IEnumerable<IPreProcessorStage> PreProcessors => getPreProcessors();
    public IEnumerable<IImportConfiguration> Imports => getImportConfigs();
    /// <summary>
    /// Recomputed on every read by scanning the settings' page groups.
    /// </summary>
    public IPageGroup? Group => getPageGroup();
    public string MetadataPath => Page.ExistingFieldsBasePath;
    public bool RequireImportMetadata => Page.RequireImportMetadata;
    public IEnumerable<Guid> ScanProfiles => Page.ScanProfiles;
    public IDisplayConfiguration Display => _displayConfiguration;

    public INotificaitons Notifications => _notifications;

    /// <summary>
    /// Capture and Transform return a new wrapper on each read, so two reads give two distinct
    /// objects over the same page.
    /// </summary>
    public ICapture Capture => new Capture(Page);

    public IDocumentTransform Transform => new LegacyDocumentTransform(Page);
    public int ColumnCount => Page.ColumnCount;

    /// <summary>
    /// Maps the non-deleted queues to IQueueType, then gives each one a watch directory derived
    /// from the page's PendingDirectory. The mapped result is a materialised List, so the
    /// assignments in the loop persist in what is returned.
    /// </summary>
    private IEnumerable<IQueueType> getQueueTypes()
    {
        // Deleted queues are filtered out before mapping, so they never appear in QueueTypes.
        var queues = _mapper.Map<List<IQueueType>>(Page.Queues.Where(q => !q.Deleted));

        foreach (var queue in queues)
        {
            // The switch has no default case. A queue object of any other IQueueType
            // implementation passes through without its WatchDirectory being set.
            switch (queue)
            {
                // Personal queues watch the pending directory itself, whatever its value,
                // including null or empty.
                case PersonalQueueType personal:
                    personal.WatchDirectory = Page.PendingDirectory;
                    break;
                // Shared queues watch a subfolder named after the queue. For example,
                // PendingDirectory "pending" and Name "Claims" give "pending/Claims" with the
                // platform separator. A null or empty PendingDirectory gives null rather than a
                // bare relative name. As with Path.Combine in general, a rooted Name replaces the
                // base.
                case SharedQueueType shared:
                    shared.WatchDirectory = string.IsNullOrEmpty(Page.PendingDirectory) ? null : Path.Combine(Page.PendingDirectory, shared.Name);
                    break;
            }
        }

        return queues;
    }

    /// <summary>
    /// Returns the first settings group that lists a page whose Identifier equals this page's Id,
    /// wrapped in a new PageGroup. If the page appears in several groups, only the first in
    /// settings order counts. Null means the page belongs to no group.
    /// </summary>
    private PageGroup? getPageGroup()
    {
        var group = _settings.AppPageGroups.FirstOrDefault(g => g.Pages.Any(p => p.Identifier == Id));
        if (group != null)
        {
            return new PageGroup(group);
        }

        return null;
    }

    /// <summary>
    /// Lazily maps every stored import through mapImports, in stored order. Enumeration stops with
    /// an exception at the first unsupported kind.
    /// </summary>
    private IEnumerable<IImportConfiguration> getImportConfigs()
    {
        return Page.Imports.Select(mapImports);
    }

    /// <summary>
    /// Chooses the administration import type from the runtime type of the stored configuration.
    /// Each of the three kinds copies the common identity, enabled, extension, target, cleanup and
    /// schedule values, and then adds its own location and mode fields.
    /// </summary>
    private IImportConfiguration mapImports(Infrastructure.Models.Pages.Indexing.Imports.ImportConfiguration import)
    {
        switch (import)
        {
            // File-system imports keep the import directory, metadata settings and depth. The
            // depth is converted through the shared mapper into FileSystemDepthMode.
            case Infrastructure.Models.Pages.Indexing.Imports.FileSystemImportConfiguration fsConfig:
                return new FileSystemImport
                {
                    Id = fsConfig.Id,
                    Enabled = fsConfig.Enabled,
                    FileExtensions = fsConfig.FileExtensions,
                    ImportDirectory = fsConfig.ImportDirectory,
                    Name = fsConfig.Name,
                    TargetConfiguration = fsConfig.TargetConfiguration,
                    Cleanup = mapCleanup(fsConfig.Cleanup),
                    FrequencyMinutes = fsConfig.FrequencyMinutes,
                    MetadataXPath = fsConfig.MetadataXPath,
                    RequireImportMetadata = fsConfig.RequireImportMetadata,
                    Depth = _mapper.Map<FileSystemDepthMode>(fsConfig.Depth),
                };
            // A missing ExternalConnectionId becomes Guid.Empty, so the result always carries a
            // Guid value, with Guid.Empty standing in for an absent id in the source. Container,
            // directory and depth are blob-specific; the depth is converted to AzureDepthMode.
            case Infrastructure.Models.Pages.Indexing.Imports.AzureBlobImportConfiguration blobConfig:
                return new AzureBlobImport()
                {
                    Id = blobConfig.Id,
                    Enabled = blobConfig.Enabled,
                    FileExtensions = blobConfig.FileExtensions,
                    Name = blobConfig.Name,
                    TargetConfiguration = blobConfig.TargetConfiguration,
                    ExternalConnectionId = blobConfig.ExternalConnectionId ?? Guid.Empty,
                    Container = blobConfig.Container,
                    Directory = blobConfig.Directory,
                    Cleanup = mapCleanup(blobConfig.Cleanup),
                    FrequencyMinutes = blobConfig.FrequencyMinutes,
                    MetadataXPath = blobConfig.MetadataXPath,
                    RequireImportMetadata = blobConfig.RequireImportMetadata,
                    Depth = _mapper.Map<AzureDepthMode>(blobConfig.Depth)
                };
            // Email imports copy no directory, metadata XPath or depth settings.
            // ExternalConnectionId is copied as it is, mailbox and source folder describe where
            // mail is read, and the import mode is converted with the shared mapper.
            case Infrastructure.Models.Pages.Indexing.Imports.MicrosoftEmailImportConfiguration emailImport:
                return new MicrosoftEmailImport()
                {
                    Id = emailImport.Id,
                    Enabled = emailImport.Enabled,
                    FileExtensions = emailImport.FileExtensions,
                    Name = emailImport.Name,
                    TargetConfiguration = emailImport.TargetConfiguration,
                    ExternalConnectionId = emailImport.ExternalConnectionId,
                    Cleanup = mapCleanup(emailImport.Cleanup),
                    FrequencyMinutes = emailImport.FrequencyMinutes,
                    MailBox = emailImport.MailBox,
                    SourceFolder = emailImport.SourceFolder,
                    SaveEmailMetadata = emailImport.SaveEmailMetadata,
                    EmailImportMode = _mapper.Map<EmailImportModes>(emailImport.EmailImportMode)
                };
            // Any other configuration subtype, and null, lands here: type patterns never match
            // null. The mapping then ends with an ArgumentException.
            default:
                throw new ArgumentException(nameof(import));
        }
    }

    /// <summary>
    /// Turns an optional cleanup setting into its administration counterpart. Null or an
    /// unrecognised cleanup kind yields null, meaning no cleanup, instead of throwing as the other
    /// mappers do.
    /// </summary>
    private IImportCleanup? mapCleanup(CleanupConfiguration? cleanup)
    {
        switch (cleanup)
        {
            // A delete cleanup carries no settings, so creating the matching type is all that is
            // needed.
            case DeleteCleanupConfiguration:
                return new DeleteCleanup();
            // File moves keep a destination path, while email moves keep a destination folder.
            // Both copy that single value across.
            case MoveCleanupConfiguration mc:
                return new MoveCleanup
                {
                    MoveDestination = mc.MoveDestination
                };
            case MoveEmailCleanupConfiguration mec:
                return new MoveEmailCleanup()
                {
                    MoveDestinationFolder = mec.MoveDestinationFolder
                };
            default:
                return null;
        }
    }
        
    /// <summary>
    /// Stages are taken in stored order from PreProcessing.Stages and mapped lazily, so their order
    /// in PreProcessors matches the stored order.
    /// </summary>
    private IEnumerable<IPreProcessorStage> getPreProcessors()
    {
        return Page.PreProcessing.Stages.Select(mapPreProcessor);
    }

    /// <summary>
    /// Each stored stage is a wrapper whose Processor holds the type-specific settings. The switch
    /// dispatches on that inner object. Id, Name, ShortName, Enabled and SkipOnFailure are always
    /// taken from the wrapper, and only the remaining values come from the matched inner stage.
    /// </summary>
    private IPreProcessorStage mapPreProcessor(Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage processor)
    {
        switch (processor.Processor)
        {
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.ConverterPreProcessingStage conv:
                // The file conversion stage copies each per-format conversion flag and Recursive
                // one to one from the inner stage.
                return new Administration.Pages.Indexing.PreProcessing.FileConversionStage(processor.Id)
                {
                    Name = processor.Name,
                    ConvertEmail = conv.ConvertEmail,
                    ConvertExcel = conv.ConvertExcel,
                    ConvertCsv = conv.ConvertCsv,
                    ConvertPowerPoint = conv.ConvertPowerPoint,
                    ConvertTiff = conv.ConvertTiff,
                    ConvertImages = conv.ConvertImages,
                    ConvertWord = conv.ConvertWord,
                    Recursive = conv.Recursive,
                    Enabled = processor.Enabled,
                    ShortName = processor.ShortName,
                    SkipOnFailure = processor.SkipOnFailure
                };
            // Several OCR settings are renamed on the way: Rotate becomes AutoRotatePages,
            // RemoveBlank becomes DeleteBlankPages, Resolution becomes PageResolution, and
            // SkipText becomes SkipPagesWithText. The area percentages, compression, quality and
            // thread limit keep their names.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.OCRPreProcessingStage ocrStage:
                return new OcrStage(processor.Id)
                {
                    Name = processor.Name,
                    ProcessSubject = ocrStage.ProcessSubject,
                    ProcessAttachments = ocrStage.ProcessAttachments,
                    ProcessGenerated = ocrStage.ProcessGenerated,
                    AutoRotatePages = ocrStage.Rotate,
                    DeleteBlankPages = ocrStage.RemoveBlank,
                    PageResolution = ocrStage.Resolution,
                    SkipPagesWithText = ocrStage.SkipText,
                    AddTextLayer = ocrStage.AddTextLayer,
                    Deskew = ocrStage.Deskew,
                    BlankAreaWhitePercent = ocrStage.BlankAreaWhitePercent,
                    VerticalAreaPercent = ocrStage.VerticalAreaPercent,
                    HorizontalAreaPercent = ocrStage.HorizontalAreaPercent,
                    Optimization = ocrStage.Optimization,
                    ImageCompression = ocrStage.ImageCompression,
                    ImageQuality = ocrStage.ImageQuality,
                    Enabled = processor.Enabled,
                    ShortName = processor.ShortName,
                    TextLayerDebugEnabled = ocrStage.TextLayerDebugEnabled,
                    SkipOnFailure = processor.SkipOnFailure,
                    MaxConcurrentThreads = ocrStage.MaxConcurrentThreads
                };
            // The instance id, route id and route name are constructor arguments. A null RouteId
            // is passed as Guid.Empty, while RouteName goes through unchanged.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.PriraTorServerPreProcessingStage s:
                return new Administration.Pages.Indexing.PreProcessing.PriraTorServerStage(processor.Id, s.InstanceId, s.RouteId ?? Guid.Empty, s.RouteName)
                {
                    Name = processor.Name,
                    ReturnType = s.ReturnType,
                    Enabled = processor.Enabled,
                    ShortName = processor.ShortName,
                    SkipOnFailure = processor.SkipOnFailure
                };
            // Metadata updates carry the mapping values together with the clear-existing and
            // copy-attributes flags.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.UpdateMetadataPreProcessorStage up:
                return new UpdateMetadataStage(processor.Id)
                {
                    Name = processor.Name, MappingValues = up.MappingValues, ClearExistingMetadata = up.ClearExistingMetadata, CopyAttributes = up.CopyAttributes, ShortName = processor.ShortName, Enabled = processor.Enabled, SkipOnFailure = processor.SkipOnFailure
                };
            // Auto-processing copies the referenced ActionId, the minimum confidence level and the
            // flag for failing on validation issues.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AutoProcessPreProcessorStage ap:
                return new AutoProcessStage(processor.Id)
                {
                    Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, ActionId = ap.ActionId, FailOnValidationIssue = ap.FailOnValidationIssue, MinimumConfidenceLevel = ap.MinimumConfidenceLevel, SkipOnFailure = processor.SkipOnFailure
                };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.PopulateDefaultPreProcessorStage pd:
                return new PopulateDefaultStage(processor.Id)
                {
                    Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, AllFields = pd.AllFields, Fields = pd.Fields, SkipOnFailure = processor.SkipOnFailure
                };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AddNotePreProcessorStage an:
                return new AddNoteStage(processor.Id)
                {
                    Name = processor.Name,
                    Enabled = processor.Enabled,
                    ShortName = processor.ShortName,
                    Icon = an.Icon,
                    Message = an.Message,
                    Priority = an.Priority,
                    Sticky = an.Sticky,
                    Title = an.Title,
                    SkipOnFailure = processor.SkipOnFailure
                };
            // The compact cases that follow use the same pattern: type-specific values from the
            // inner stage, and common values from the wrapper.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.SplitPreProcessorStage split:
                return new SplitStage(processor.Id) { Name = processor.Name, SplitConfig = split.SplitConfig, ShortName = processor.ShortName, Enabled = processor.Enabled, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.PageCountPreProcessorStage pc:
                return new PageCountStage(processor.Id) { Name = processor.Name, OutputMetadataId = pc.OutputMetadataId, ShortName = processor.ShortName, Enabled = processor.Enabled, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.IncrementCounterPreProcessorStage inc:
                return new IncrementCounterStage(processor.Id) { Name = processor.Name, IdCounterName = inc.IdCounterName, OutputMetadataId = inc.OutputMetadataId, ShortName = processor.ShortName, Enabled = processor.Enabled, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.SqlQueryPreProcessorStage db:
                return new QueryStage(processor.Id) { Name = processor.Name, OutputMetadataId = db.OutputMetadataId, DataQueryId = db.DataQueryId, DataSourceId = db.DataSourceId, ShortName = processor.ShortName, Enabled = processor.Enabled, Provider = db.Provider, SingleResultParse = db.SingleResultParse, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.MapMetadataPreProcessorStage map:
                return new MapMetadataStage(processor.Id) { Name = processor.Name, GridMappingValues = map.GridMappingValues, MappingValues = map.MappingValues, ShortName = processor.ShortName, Enabled = processor.Enabled, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.ModifyPdfDocumentPreProcessorStage pdf:
                return new ModifyPdfDocumentStage(processor.Id)
                {
                    Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, DocumentAuthor = pdf.DocumentAuthor, DocumentSubject = pdf.DocumentSubject, DocumentKeywords = pdf.DocumentKeywords, DocumentTitle = pdf.DocumentTitle, SkipOnFailure = processor.SkipOnFailure
                };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.MergeAttachmentsPreProcessorStage mas:
                return new MergeAttachmentsStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Configs = mas.Configs, SkipOnFailure = processor.SkipOnFailure };
            // RemoveUnsupportedObjects is set to false here whatever the stored stage holds; only
            // the three processing-scope flags are copied from it.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.PdfCompatibilityProcessingStage pc:
                return new Administration.Pages.Indexing.PreProcessing.PdfComplianceStage(processor.Id) { Name = processor.Name, ProcessAttachments = pc.ProcessAttachments, ProcessGenerated = pc.ProcessGenerated, ProcessSubject = pc.ProcessSubject, RemoveUnsupportedObjects = false, Enabled = processor.Enabled, ShortName = processor.ShortName, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.IdentifyInfoProcessingStage ii:
                return new IdentifyInfoStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Configuration = ii.Configuration, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.RenameItemPreProcessorStage ri:
                return new RenameItemStage(processor.Id) { Name = processor.Name, NewName = ri.NewName, Enabled = processor.Enabled, ShortName = processor.ShortName, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AzureFormsRecognizerPreProcessingStage afr:
                return new AzureFormsRecognizerStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, ExternalConnectionId = afr.ExternalConnectionId, ModelId = afr.ModelId, SelectedPageRange = afr.SelectedPageRange, SelectedPages = afr.SelectedPages, KeyValuePairsFeatureEnabled = afr.KeyValuePairsFeatureEnabled, TextLayerMode = afr.TextLayerMode, TextLayerDebugEnabled = afr.TextLayerDebugEnabled, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.BarcodeRecognizerPreProcessingStage brps:
                return new BarcodeRecognizerStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, SelectedPageRange = brps.SelectedPageRange, SelectedPages = brps.SelectedPages, BarcodeType = brps.BarcodeType, TargetMetadataId = brps.TargetMetadataId, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.ClassificationPreProcessorStage cps:
                return new ClassificationStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Action = cps.Action, Classification = cps.Classification, ClassificationPageId = cps.ClassificationPageId, MinimumConfidenceLevel = cps.MinimumConfidenceLevel, ConfidenceDifferenceLevel = cps.ConfidenceDifferenceLevel, OutputMetadataId = cps.OutputMetadataId, RouteToPredictionResult = cps.RouteToPredictionResult, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.DownloadLinkPreProcessorStage dlps:
                return new DownloadLinkStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Action = dlps.Action, DomainWhitelist = dlps.DomainWhitelist, DownloadLinkPlaceholder = dlps.DownloadLinkPlaceholder, CreateNoteForFailedLinks = dlps.CreateNoteForFailedLinks, FailedLinkMetadataTarget = dlps.FailedLinkMetadataTarget, SkipOnFailure = processor.SkipOnFailure };
            // This is the only pre-processing mapping that also copies the wrapper's Cascade flag;
            // no other case sets Cascade.
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.ConditionPreProcessorStage cps:
                return new ConditionStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, ConditionOperator = cps.ConditionOperator, Conditions = cps.Conditions, FailIfConditionImpossible = cps.FailIfConditionImpossible, Cascade = processor.Cascade, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.ConditionEndPreProcessorStage cps:
                return new ConditionEndStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, ConditionStageId = cps.ConditionStageId, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.AzureOpenAIPreProcessorStage cps:
                return new AzureOpenAIStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, ExternalConnectionId = cps.ExternalConnectionId, Model = cps.Model, Instructions = cps.Instructions, Prompt = cps.Prompt, Concept = cps.Concept, TargetMetadataId = cps.TargetMetadataId, ParseResponseAsJson = cps.ParseResponseAsJson, TokenCount = cps.TokenCount, OverwriteValues = cps.OverwriteValues, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.DuplicateItemPreProcessorStage dip:
                return new DuplicateItemStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Target = dip.Target, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.EmailContentExtractorPreProcessingStage ecps:
                return new EmailContentExtractorStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, ExtractionType = ecps.ExtractionType, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.MovePagePreProcessorStage ecps:
                return new MovePageStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Configurations = ecps.Configurations, SkipOnFailure = processor.SkipOnFailure };
            case Infrastructure.Models.Pages.Indexing.PreProcessing.Stages.DeletePagePreProcessorStage ecps:
                return new DeletePageStage(processor.Id) { Name = processor.Name, Enabled = processor.Enabled, ShortName = processor.ShortName, Configurations = ecps.Configurations, SkipOnFailure = processor.SkipOnFailure };
            // An unknown inner stage type, or a null Processor, throws ArgumentException, which
            // ends the enumeration of PreProcessors at that point.
            default:
                throw new ArgumentException(nameof(processor));
        }
            
    }

    /// <summary>
    /// Lazily builds one IActionConfiguration per stored action, in stored order. Each action's
    /// basic values, display flags, frontends, processing stages and visibility rules are passed to
    /// an ActionConfigurationBuilder, and then Build is called.
    /// </summary>
    private IEnumerable<IActionConfiguration> getActionConfigurations()
    {
        return Page.Actions.Select(a =>
        {
            // Uses the reverse half of the ActionRedirect map declared in the static mapper
            // configuration.
            var redirect = _mapper.Map<ActionRedirect>(a.Redirect);
            
            // Identity, redirect and the run-pre-processors and hidden flags are fixed at
            // construction. The remaining settings are applied through the builder calls below
            // before Build.
            var actionBuilder = new ActionConfigurationBuilder(a.Id, a.Name, a.Alias, a.Enabled, redirect, a.RunPreProcessors, a.Hidden);
            
            actionBuilder.HasColour(a.Display.Variant);
            actionBuilder.HasIcon(a.Display.Icon);
            actionBuilder.IsOutline(a.Display.Outline);
            actionBuilder.HasName(a.Display?.Name);
            actionBuilder.RequiresValidation(a.RequireValidation);
            actionBuilder.AutomaticallyFault(a.AutomaticallyFault);
            actionBuilder.RemoveTemporaryNotes(a.RemoveTemporaryNotes);
            actionBuilder.BulkAction(a.BulkAction);
            
            // Each stored frontend becomes a dialog, added in stored order. The four supported
            // kinds are matched by runtime type.
            actionBuilder.WithFrontend(frontendBuilder =>
            {
                foreach (var frontend in a.Frontends)
                {
                    switch (frontend)
                    {
                        // A capture frontend copies its field list and heading into a
                        // MetadataCaptureFrontend.
                        case Infrastructure.Models.Pages.Frontends.CaptureFrontend captureFrontend:
                            frontendBuilder.AddDialog(new Processing.MetadataCaptureFrontend()
                            {
                                Id = captureFrontend.Id,
                                Name = captureFrontend.Name,
                                Alias = captureFrontend.Alias,
                                Fields = captureFrontend.Fields,
                                Heading = captureFrontend.Heading,
                            });
                            break;
                        // Confirmation dialogs copy their title, icon, message, acceptance
                        // requirement and text, variant and heading unchanged.
                        case Infrastructure.Models.Pages.Indexing.Frontends.ConfirmationFrontend confirmationFrontend:
                            frontendBuilder.AddDialog(new ConfirmationFrontEnd()
                            {
                                Name = confirmationFrontend.Name,
                                Alias = confirmationFrontend.Alias,
                                Id = confirmationFrontend.Id,
                                Title = confirmationFrontend.Title,
                                Icon = confirmationFrontend.Icon,
                                Message = confirmationFrontend.Message,
                                RequireAcceptance = confirmationFrontend.RequireAcceptance,
                                AcceptanceMessage = confirmationFrontend.AcceptanceMessage,
                                Variant = confirmationFrontend.Variant,
                                Heading = confirmationFrontend.Heading
                            });
                            break;
                        // The selection type is converted with the ReverseMap-registered mapping
                        // between the stored and administration selection types. The other values
                        // are copied directly.
                        case Infrastructure.Models.Pages.Indexing.Frontends.QueueSelectionFrontend queueSelectionFrontend:
                            frontendBuilder.AddDialog(new Processing.QueueSelectionFrontend
                            {
                                Id = queueSelectionFrontend.Id,
                                Name = queueSelectionFrontend.Name,
                                Alias = queueSelectionFrontend.Alias,
                                DefaultPage = queueSelectionFrontend.DefaultPage,
                                Required = queueSelectionFrontend.Required,
                                RestrictedPageIds = queueSelectionFrontend.RestrictedPageIds,
                                FriendlyPersonalQueueNames = queueSelectionFrontend.FriendlyPersonalQueueNames,
                                SpecificGroupId = queueSelectionFrontend.SpecificGroupId,
                                SelectionType = _mapper.Map<FrontEndQueueSelectionType>(queueSelectionFrontend.SelectionType),
                                Heading = queueSelectionFrontend.Heading
                            });
                            break;
                        case Infrastructure.Models.Pages.Indexing.Frontends.AttachmentSelectionFrontend attachmentSelectionFrontend:
                            frontendBuilder.AddDialog(new Processing.AttachmentSelectionFrontend
                            {
                                Id = attachmentSelectionFrontend.Id,
                                Name = attachmentSelectionFrontend.Name,
                                Alias = attachmentSelectionFrontend.Alias,
                                SelectAllDefault = attachmentSelectionFrontend.SelectAllDefault,
                                Heading = attachmentSelectionFrontend.Heading
                            });
                            break;
                        // Any other frontend kind throws ArgumentOutOfRangeException. Unlike
                        // stages and visibility rules, a null frontend entry is not skipped and
                        // also ends up here.
                        default:
                            throw new ArgumentOutOfRangeException(nameof(frontend));
                    }
                }
            });
            
            // Stages are added in stored order. Null entries are skipped rather than mapped, so
            // they leave no gap in the processing list.
            actionBuilder.WithProcessing(processingBuilder =>
            {
                foreach (var customActionStage in a.Stages)
                {
                    if(customActionStage is null) continue;
                    
                    var mappedActionStage = mapStage(customActionStage);

                    processingBuilder.AddStage(mappedActionStage);
                }
            });
            
            // A missing Visibility object counts as having no rules. Null and disabled rules are
            // dropped, so only enabled rules reach the builder, and every mapped rule carries
            // Enabled true.
            actionBuilder.WithVisibility(visibilityBuilder =>
            {
                foreach (var customVisibilityRule in a.Visibility?.VisibilityRules ?? Enumerable.Empty<Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules.CustomActionVisibilityRule>())
                {
                    if(customVisibilityRule is null || !customVisibilityRule.Enabled) continue;
                    
                    var mappedVisibilityRule = mapVisibility(customVisibilityRule);

                    visibilityBuilder.AddVisibility(mappedVisibilityRule);
                }
            });

            // Build is called only after the frontend, processing and visibility callbacks have
            // been registered on the builder.
            return actionBuilder.Build();
        });
    }
    
    /// <summary>
    /// Converts an enabled stored visibility rule into either a comparison rule or a query rule.
    /// Both copy the id, name, enabled flag and failure message, and store the success and failure
    /// actions as their ToString text. Downstream code therefore receives these actions as strings
    /// rather than typed values.
    /// </summary>
    private IVisibilityRule mapVisibility(Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules.CustomActionVisibilityRule rule)
    {
        switch (rule)
        {
            // Each comparison check is copied one to one, and its LogicOperator is also turned
            // into a string. The checks are materialised with ToList, so the rule holds a fixed
            // snapshot rather than a deferred query over the stored rule.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules.CustomActionVisibilityComparison comparison:
                return new ActionComparisonVisibility()
                {
                    Id = comparison.Id,
                    Name = comparison.Name,
                    Enabled = comparison.Enabled,
                    FailureAction = comparison.FailureAction.ToString(),
                    FailureMessage = comparison.FailureMessage,
                    SuccessfulAction = comparison.SuccessfulAction.ToString(),
                    Comparisons = comparison.Comparisons.Select(a => new ActionComparisonVisibilityCheck()
                    {
                        Comparison = a.Comparison,
                        Input = a.Input,
                        InputIsFieldId = a.InputIsFieldId,
                        LogicOperator = a.LogicOperator.ToString(),
                        Target = a.Target,
                        TargetIsFieldId = a.TargetIsFieldId
                    }).ToList()
                };
            // Query rules copy the data query, data source and provider instead of a list of
            // comparisons.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules.CustomActionVisibilityQuery query:
                return new ActionQueryVisibility()
                {
                    Id = query.Id,
                    Name = query.Name,
                    Enabled = query.Enabled,
                    FailureAction = query.FailureAction.ToString(),
                    FailureMessage = query.FailureMessage,
                    SuccessfulAction = query.SuccessfulAction.ToString(),
                    DataQueryId = query.DataQueryId,
                    DataSourceId = query.DataSourceId,
                    Provider = query.Provider
                };
            // Any other rule type throws ArgumentOutOfRangeException. Null rules never arrive
            // here, because the visibility callback skips them.
            default:
                throw new ArgumentOutOfRangeException(nameof(rule));
        }
    }
    
    /// <summary>
    /// Maps one stored custom-action stage to its processor stage by runtime type. Cascade is true
    /// for every kind except the condition pair: ConditionActionStage keeps its stored Cascade, and
    /// ConditionEndActionStage is forced to false. Id, Alias and Disabled are copied in every
    /// branch, but which other common values, such as Name and Index, are copied varies from branch
    /// to branch.
    /// </summary>
    private IProcessorStage mapStage(Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage stage)
    {
        switch (stage)
        {
            // Forms output copies the target page, form id placeholder, form action and its
            // comment, and the metadata mapping flag.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.AppFormsActionStage oafs:
                return new OutputToFormsProcessorStage()
                {
                    Id = oafs.Id,
                    Name = oafs.Name,
                    Cascade = true,
                    Disabled = oafs.Disabled,
                    Index = oafs.Index,
                    Alias = oafs.Alias,
                    Page = oafs.Page,
                    FormIdPlaceholder = oafs.FormIdPlaceholder,
                    FormAction = oafs.FormAction,
                    MapMetadata = oafs.MapMetadata,
                    FormActionComment = oafs.FormActionComment
                };
            // Comments are passed to the constructor. Target and queue creation are set as
            // properties.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.AppIndexingActionStage oiis:
                return new OutputToIndexingProcessorStage(oiis?.Comments)
                {
                    Id = oiis.Id,
                    Name = oiis.Name,
                    Cascade = true,
                    Disabled = oiis.Disabled,
                    Index = oiis.Index,
                    Alias = oiis.Alias,
                    Target = oiis.Target,
                    CreateQueue = oiis.CreateQueue
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.DeleteActionStage actionStage:
                return new DeleteStage()
                {
                    Id = actionStage.Id, Name = actionStage.Name, Cascade = true, Alias = actionStage.Alias, Disabled = actionStage.Disabled,
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.RenameItemActionStage rps:
                return new RenameItemProcessorStage()
                {
                    Id = rps.Id, Name = rps.Name, Cascade = true, Alias = rps.Alias, Disabled = rps.Disabled, NewName = rps.NewName
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.RedactionActionStage rps:
                return new RedactionProcessorStage()
                {
                    Id = rps.Id, Name = rps.Name, Cascade = true, Alias = rps.Alias, Disabled = rps.Disabled, Source = rps.Source, Mask  = rps.Mask, Destination = rps.Destination
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.IncrementCounterActionStage ips:
                return new IncrementCounterProcessorStage()
                {
                    Id = ips.Id, Name = ips.Name, Cascade = true, Alias = ips.Alias, Disabled = ips.Disabled, IdCounterName = ips.IdCounterName
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.ClassificationActionStage cps:
                return new ClassificationProcessorStage()
                {
                    Id = cps.Id,
                    Name = cps.Name,
                    Cascade = true,
                    Alias = cps.Alias,
                    Disabled = cps.Disabled,
                    Action = cps.Action,
                    Classification = cps.Classification,
                    ClassificationPageId = cps.ClassificationPageId,
                    MinimumConfidenceLevel = cps.MinimumConfidenceLevel,
                    ConfidenceDifferenceLevel = cps.ConfidenceDifferenceLevel,
                    Index = cps.Index
                };
            // History stages keep their event type and comment alongside the common values.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.HistoryActionStage hps:
                return new HistoryStage()
                {
                    Id = hps.Id, Name = hps.Name, Cascade = true, EventType = hps.EventType, Comment = hps.Comment, Alias = hps.Alias, Disabled = hps.Disabled
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.SqlQueryActionStage sqlStage:
                return new QueryProcessorStage()
                {
                    Id = sqlStage.Id,
                    Name = sqlStage.Name,
                    Cascade = true,
                    Index = sqlStage.Index,
                    DataQueryId = sqlStage.DataQueryId,
                    DataSourceId = sqlStage.DataSourceId,
                    Alias = sqlStage.Alias,
                    Disabled = sqlStage.Disabled,
                    Provider = sqlStage.Provider
                };
            // Note stages copy icon, message, priority, stickiness and title, as the
            // pre-processing note stage does.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.NoteActionStage noteActionStage:
                return new NoteStage()
                {
                    Id = noteActionStage.Id,
                    Name = noteActionStage.Name,
                    Cascade = true,
                    Index = noteActionStage.Index,
                    Alias = noteActionStage.Alias,
                    Icon = noteActionStage.Icon,
                    Message = noteActionStage.Message,
                    Priority = noteActionStage.Priority,
                    Sticky = noteActionStage.Sticky,
                    Title = noteActionStage.Title,
                    Disabled = noteActionStage.Disabled
                };
            // Integration, outputs, naming and metadata export settings are constructor arguments.
            // Id is read through the stage parameter, which refers to the same object as uta.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.BrilelinCustomActionStage uta:
                return new IntegrationUploadStage(uta.Integration, uta.Outputs, uta.Naming, uta.MetadataExportConfig)
                {
                    Id = stage.Id,
                    Cascade = true,
                    Index = uta.Index,
                    Alias = uta.Alias,
                    Disabled = uta.Disabled
                };
            // Configuration may be null. In that case every value taken from it, including Type
            // and DocumentQueueId, is passed as null.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.PriraTorServerActionStage sfa:
                return new Administration.Pages.Indexing.PriraTorServerStage(sfa.Configuration?.TargetId, sfa.Configuration?.RouteId, sfa.Configuration?.RouteName, sfa.Outputs, sfa.Naming, sfa.MetadataExportConfig)
                {
                    Id = sfa.Id,
                    Cascade = true,
                    Index = sfa.Index,
                    Alias = sfa.Alias,
                    Disabled = sfa.Disabled,
                    Type = sfa.Configuration?.Type,
                    DocumentQueueId = sfa.Configuration?.DocumentQueueId
                };
            // The directory, outputs, naming, metadata flag and export configuration are
            // constructor arguments. UniqueFilename appears on the processor stage as Unique.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.FilesystemActionStage fs:
                return new ExportFileProcessorStage(fs.Directory, fs.Outputs, fs.Naming, fs.IncludeMetadata, fs.MetadataExportConfig)
                {
                    Unique = fs.UniqueFilename,
                    Id = fs.Id,
                    Cascade = true,
                    Index = fs.Index,
                    Alias = fs.Alias,
                    Disabled = fs.Disabled
                };
            // All location and export settings are constructor arguments. Only the common values
            // are set as properties afterwards.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.AzureBlobStorageActionStage abs:
                return new AzureBlobStorageProcessorStage(abs.ExternalConnectionId, abs.Directory, abs.Container, abs.IncludeMetadata, abs.UniqueFilename, abs.MetadataExportConfig, abs.Outputs, abs.Naming)
                {
                    Id = abs.Id,
                    Cascade = true,
                    Index = abs.Index,
                    Alias = abs.Alias,
                    Disabled = abs.Disabled
                };
            // Routing copies comments, queue creation and target, like the indexing output stage,
            // but sets all three as properties.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.RouteActionStage ras:
                return new RouteProcessorStage()
                {
                    Id = ras.Id,
                    Cascade = true,
                    Comments = ras.Comments,
                    CreateQueue = ras.CreateQueue,
                    Target = ras.Target,
                    Alias = ras.Alias,
                    Disabled = ras.Disabled
                    
                };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.UpdateMetadataActionStage ums:
                return new UpdateMetadataProcessorStage()
                {
                    Id = ums.Id, Cascade = true, Index = ums.Index, Alias = ums.Alias, MappingValues = ums.MappingValues, UpdateMetadata = ums.UpdateMetadata, Disabled = ums.Disabled, ClearExistingMetadata = ums.ClearExistingMetadata, CopyAttributes = ums.CopyAttributes
                };
            // The SMTP stage copies every addressing, subject, body, template and attachment
            // setting directly, along with Name and Index.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.SmtpActionStage sas:
                return new SmtpProcessorStage()
                {
                    Id = sas.Id,
                    Name = sas.Name,
                    Alias = sas.Alias,
                    Cascade = true,
                    To = sas.To,
                    ReplyTo = sas.ReplyTo,
                    Cc = sas.Cc,
                    Bcc = sas.Bcc,
                    From = sas.From,
                    FromName = sas.FromName,
                    Subject = sas.Subject,
                    Selection = sas.Selection,
                    Body = sas.Body,
                    Naming = sas.Naming,
                    Index = sas.Index,
                    IncludeAttachments = sas.IncludeAttachments,
                    IncludeMetadata = sas.IncludeMetadata,
                    Disabled = sas.Disabled,
                    BodyType = sas.BodyType,
                    EmailTemplateId = sas.EmailTemplateId
                };
            // Conditions keep their stored Cascade flag instead of the fixed true used by the
            // other stages.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.ConditionActionStage cas:
                return new ConditionProcessorStage() { Id = cas.Id, Cascade = cas.Cascade, Alias = cas.Alias, Disabled = cas.Disabled, Conditions = cas.Conditions, Index = cas.Index, Name = cas.Name, ConditionOperator = cas.ConditionOperator, FailIfConditionImpossible = cas.FailIfConditionImpossible };
            // The end of a condition block always gets Cascade false, whatever was stored.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.ConditionEndActionStage cas:
                return new ConditionEndProcessorStage() { Id = cas.Id, Cascade = false, Alias = cas.Alias, Disabled = cas.Disabled, Index = cas.Index, Name = cas.Name, ConditionStageId = cas.ConditionStageId };
            // The remaining cases share one pattern: their type-specific settings, plus Id, Name,
            // Alias, Disabled and Index, with Cascade true.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.MergeAttachmentsActionStage mas:
                return new MergeAttachmentsProcessorStage() { Configs = mas.Configs, Id = mas.Id, Cascade = true, Alias = mas.Alias, Disabled = mas.Disabled, Index = mas.Index, Name = mas.Name };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.DuplicateItemActionStage dis:
                return new DuplicateItemProcessorStage() { Id = dis.Id, Cascade = true, Alias = dis.Alias, Disabled = dis.Disabled, Index = dis.Index, Name = dis.Name, Target = dis.Target };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.GenerateAttachmentActionStage ppis:
                return new GenerateAttachmentProcessorStage() { Configuration = ppis.Configuration, Id = ppis.Id, Cascade = true, Alias = ppis.Alias, Disabled = ppis.Disabled, Index = ppis.Index, Name = ppis.Name };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.MovePageActionStage rsvfs:
                return new MovePageProcessorStage() { Configurations = rsvfs.Configurations, Id = rsvfs.Id, Cascade = true, Alias = rsvfs.Alias, Disabled = rsvfs.Disabled, Index = rsvfs.Index, Name = rsvfs.Name };
            case Infrastructure.Models.Pages.Indexing.DeletePageActionStage sa:
                return new DeletePageProcessorStage() { Configurations = sa.Configurations, Id = sa.Id, Cascade = true, Alias = sa.Alias, Disabled = sa.Disabled, Index = sa.Index, Name = sa.Name };
            // Every value except Configuration is read through the stage parameter, which refers
            // to the same object as i.
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.IdentifyInfoActionStage i:
                return new IdentifyInfoProcessorStage() { Configuration = i.Configuration, Id = stage.Id, Cascade = true, Alias = stage.Alias, Disabled = stage.Disabled, Index = stage.Index, Name = stage.Name };
            case Infrastructure.Models.Pages.Indexing.CustomActions.Stages.ApiEndpointStage a:
                return new ApiEndpointProcessorStage() { EndpointUrl = a.EndpointUrl, Body = a.Body, BodyType = a.BodyType, Headers = a.Headers, HttpMethod = a.HttpMethod, ParseResponseAsJson = a.ParseResponseAsJson, Id = a.Id, Cascade = true, Alias = a.Alias, Disabled = a.Disabled, Index = a.Index, Name = a.Name };
            // Any other stage type throws ArgumentOutOfRangeException. Null stages are filtered
            // out by the processing callback before this call, so from there only unknown kinds
            // reach this branch.
            default:
                throw new ArgumentOutOfRangeException(nameof(stage));
        }
    }
}
