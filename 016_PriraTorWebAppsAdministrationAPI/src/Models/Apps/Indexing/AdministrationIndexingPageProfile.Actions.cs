/*
 * Converts an indexing page's custom actions, pre-processing stages and import sources in both
 * directions between the API model classes and the stored classes, by round-tripping each object
 * through a Newtonsoft JObject. The pair tables say which class becomes which. pairOf finds an
 * item's pair; convert serializes the item, strips any nested member handled elsewhere, sets or
 * removes the discriminator and deserializes the result as the target. The toModel helpers drop
 * items that do not convert, and the toStored helpers re-insert exactly those stored items, so
 * each toStored call's shown predicate must match the converter its toModel counterpart uses.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility.Rules;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
using Stored = PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using StoredActions = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using StoredStages = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using StoredRules = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;
using StoredPre = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using StoredProcessors = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using StoredImports = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using StoredCleanups = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports.Cleanups;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// Custom actions, pre-processing stages and import sources of an indexing page between the API
/// model (JSON with discriminators) and the stored classes (XML). For custom actions
/// (IndexingCustomAction to CustomAction) each stage, frontend and visibility rule is
/// paired with its stored class below and copied by its same-named members. An item whose type has
/// no stored counterpart, or whose members do not convert, keeps the stored item of the same id;
/// stored items the model cannot show are kept in place on update. The per-action permission lists
/// (Permission[] in the model, PermissionModel when stored) are not converted: the stored lists stay.
/// </summary>
internal partial class AdministrationIndexingPageProfile
{
    /// <summary>
    /// Looked up by exact runtime type in pairOf. Both query model classes map to
    /// SqlQueryActionStage, and a stored class converts back only to the first model class listed
    /// for it, so a stored SQL query stage is shown as IndexingCustomActionQueryStage. Reordering
    /// these two entries changes which class is shown.
    /// </summary>
    private static readonly (Type Model, Type Stored)[] StagePairs =
    [
        (typeof(IndexingCustomActionBrilelinUploadStage), typeof(StoredStages.BrilelinCustomActionStage)),
        (typeof(IndexingCustomActionPriraTorServerStage), typeof(StoredStages.PriraTorServerActionStage)),
        (typeof(IndexingCustomActionRouteStage), typeof(StoredStages.RouteActionStage)),
        (typeof(IndexingCustomActionAppIndexingStage), typeof(StoredStages.AppIndexingActionStage)),
        (typeof(IndexingCustomActionAppFormsStage), typeof(StoredStages.AppFormsActionStage)),
        (typeof(IndexingCustomActionConditionStage), typeof(StoredStages.ConditionActionStage)),
        (typeof(IndexingCustomActionConditionEndStage), typeof(StoredStages.ConditionEndActionStage)),
        (typeof(IndexingCustomActionQueryStage), typeof(StoredStages.SqlQueryActionStage)),
        (typeof(IndexingCustomActionSqlQueryStage), typeof(StoredStages.SqlQueryActionStage)),
        (typeof(IndexingCustomActionUpdateMetadataStage), typeof(StoredStages.UpdateMetadataActionStage)),
        (typeof(IndexingCustomActionFilesystemStage), typeof(StoredStages.FilesystemActionStage)),
        (typeof(IndexingCustomActionAzureBlobStorageStage), typeof(StoredStages.AzureBlobStorageActionStage)),
        (typeof(IndexingCustomActionDeleteStage), typeof(StoredStages.DeleteActionStage)),
        (typeof(IndexingCustomActionHistoryStage), typeof(StoredStages.HistoryActionStage)),
        (typeof(IndexingCustomActionSmtpStage), typeof(StoredStages.SmtpActionStage)),
        (typeof(IndexingCustomActionNoteStage), typeof(StoredStages.NoteActionStage)),
        (typeof(IndexingCustomActionMergeAttachmentsStage), typeof(StoredStages.MergeAttachmentsActionStage)),
        (typeof(IndexingCustomActiobelnoLorAttachmentStage), typeof(StoredStages.GenerateAttachmentActionStage)),
        (typeof(IndexingCustomActionRenameItemStage), typeof(StoredStages.RenameItemActionStage)),
        (typeof(IndexingCustomActionIncrementCounterStage), typeof(StoredStages.IncrementCounterActionStage)),
        (typeof(IndexingCustomActionClassificationStage), typeof(StoredStages.ClassificationActionStage)),
        (typeof(IndexingCustomActionMovePageStage), typeof(StoredStages.MovePageActionStage)),
        (typeof(IndexingCustomActionDuplicateItemStage), typeof(StoredStages.DuplicateItemActionStage)),
        (typeof(IndexingCustomActionApiEndpointStage), typeof(StoredStages.ApiEndpointStage)),
        (typeof(IndexingCustomActionRedactionStage), typeof(StoredStages.RedactionActionStage)),
        (typeof(IndexingCustomActionDeletePageStage), typeof(Stored.Indexing.DeletePageActionStage)),
        (typeof(IndexingCustomActionIdentifyInfoStage), typeof(StoredStages.IdentifyInfoActionStage)),
    ];

    /// <summary>
    /// Frontends go through toStoredFrontend and toModelFrontend rather than the generic helpers,
    /// because a capture frontend's Fields need the field mapper.
    /// </summary>
    private static readonly (Type Model, Type Stored)[] FrontendPairs =
    [
        (typeof(IndexingCustomActionCaptureFrontend), typeof(Stored.Frontends.CaptureFrontend)),
        (typeof(IndexingCustomActionQueueSelectionFrontend), typeof(Stored.Indexing.Frontends.QueueSelectionFrontend)),
        (typeof(IndexingCustomActionConfirmationFrontend), typeof(Stored.Indexing.Frontends.ConfirmationFrontend)),
        (typeof(IndexingCustomActionAttachmentSelectionFrontEnd), typeof(Stored.Indexing.Frontends.AttachmentSelectionFrontend)),
    ];

    /// <summary>
    /// A stored visibility rule of any class not listed here is hidden from the model and kept at
    /// its position on update.
    /// </summary>
    private static readonly (Type Model, Type Stored)[] RulePairs =
    [
        (typeof(IndexingActionVisibilityComparison), typeof(StoredRules.CustomActionVisibilityComparison)),
        (typeof(IndexingActionVisibilityQuery), typeof(StoredRules.CustomActionVisibilityQuery)),
    ];

    /// <summary>
    /// Null members are left out of the JSON, so they never overwrite the target class's own
    /// initial values; enums are written by name.
    /// </summary>
    private static readonly JsonSerializer ActionSerializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        Converters = { new StringEnumConverter() }
    });

    /// <summary>
    /// Same as ActionSerializer except that enums are written as numbers; it is used only as the
    /// second attempt in convert.
    /// </summary>
    private static readonly JsonSerializer NumericSerializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore
    });

    /// <summary>
    /// Removed from an action's JSON before the whole-action copy, because these polymorphic lists
    /// need the pair tables and are converted item by item afterwards.
    /// </summary>
    private static readonly string[] ItemMembers =
    [
        nameof(IndexingCustomAction.Stages), nameof(IndexingCustomAction.Frontends), nameof(IndexingCustomAction.Visibility)
    ];

    /// <summary>
    /// Each model action is copied to a stored action by its plain members, then its item lists are
    /// converted against the stored action with the same id, if there is one.
    /// </summary>
    private static StoredActions.CustomAction[] toStoredActions(IndexingCustomAction[]? models, StoredActions.CustomAction[]? existing)
    {
        return (models ?? []).Select(model =>
        {
            // A model action without an id never matches, so it is treated as new: no permissions
            // and no hidden items are carried over.
            var previous = existing?.FirstOrDefault(a => model.Id != null && a.Id == model.Id);
            var json = JObject.FromObject(model, ActionSerializer);
            foreach (var member in ItemMembers)
            {
                json.Remove(member);
            }
            ((JObject?)json[nameof(IndexingCustomAction.Permissions)])?.Remove(nameof(IndexingCustomActionPermissions.ActionPermissions));
            ((JObject?)json[nameof(IndexingCustomAction.Permissions)])?.Remove(nameof(IndexingCustomActionPermissions.BulkActionPermissions));

            // The permission lists were stripped above because their model and stored types
            // differ, so at this point the new action holds only the stored class's own values for
            // them.
            var action = json.ToObject<StoredActions.CustomAction>(ActionSerializer)!;
            action.Id = model.Id ?? Guid.NewGuid();
            if (previous != null)
            {
                // Existing permission lists win; a null list on the previous action leaves the
                // newly built one in place.
                action.Permissions.ActionPermissions = previous.Permissions?.ActionPermissions ?? action.Permissions.ActionPermissions;
                action.Permissions.BulkActionPermissions = previous.Permissions?.BulkActionPermissions ?? action.Permissions.BulkActionPermissions;
            }

            // previous?.Stages is null for a new action, so only the model's stages are kept. For
            // an existing action, stored stages with no model pair come back at their old
            // positions.
            action.Stages = toStored(model.Stages, previous?.Stages, StagePairs, s => s.Id, s => s.Id);
            action.Frontends = toStored(model.Frontends, previous?.Frontends, f => f.Id, f => f.Id, toStoredFrontend, f => toModelFrontend(f) != null);
            // The visibility object is built anew and holds only the converted rules. A null model
            // Visibility contributes no model rules, leaving just the stored rules the model
            // cannot show.
            action.Visibility = new StoredActions.CustomActionVisibility
            {
                VisibilityRules = toStored(model.Visibility?.VisibilityRules.ToArray(), previous?.Visibility?.VisibilityRules?.ToArray(), RulePairs, r => r.Id, r => r.Id).ToList()
            };
            return action;
        }).ToArray();
    }

    /// <summary>
    /// Reverse of toStoredActions: plain members are copied and the item lists converted through
    /// the same pair tables. Items with no model class or that fail to convert are silently
    /// dropped, and the permission lists keep whatever the model class initialises them to.
    /// </summary>
    private static IndexingCustomAction[] toModelActions(StoredActions.CustomAction[]? actions)
    {
        return (actions ?? []).Select(action =>
        {
            var json = JObject.FromObject(action, ActionSerializer);
            foreach (var member in ItemMembers)
            {
                json.Remove(member);
            }
            ((JObject?)json[nameof(IndexingCustomAction.Permissions)])?.Remove(nameof(IndexingCustomActionPermissions.ActionPermissions));
            ((JObject?)json[nameof(IndexingCustomAction.Permissions)])?.Remove(nameof(IndexingCustomActionPermissions.BulkActionPermissions));

            var model = json.ToObject<IndexingCustomAction>(ActionSerializer)!;
            model.Stages = toModel<StoredActions.CustomActionStage, IndexingCustomActionStage>(action.Stages, StagePairs);
            model.Frontends = toModel<StoredActions.CustomActionFrontend, IndexingCustomActionFrontend>(action.Frontends, toModelFrontend);
            model.Visibility = new IndexingCustomActionVisibility
            {
                VisibilityRules = toModel<StoredRules.CustomActionVisibilityRule, IndexingCustomActionVisibilityRule>(action.Visibility?.VisibilityRules?.ToArray(), RulePairs).ToList()
            };
            return model;
        }).ToArray();
    }

    /// <summary>
    /// Frontends by FrontendPairs; a capture frontend's fields go through the field converters, as the page's own do.
    /// </summary>
    private static StoredActions.CustomActionFrontend? toStoredFrontend(IndexingCustomActionFrontend model)
    {
        // Fields is removed from the JSON before the generic copy, because model and stored field
        // classes differ, and is assigned afterwards; a null model Fields list maps as empty.
        var stored = pairOf<StoredActions.CustomActionFrontend>(model, FrontendPairs, nameof(IndexingCustomActionCaptureFrontend.Fields));
        if (stored is Stored.Frontends.CaptureFrontend capture && model is IndexingCustomActionCaptureFrontend captureModel)
        {
            capture.Fields = FieldMapper.Map<Administration.Fields.Field[]>(captureModel.Fields ?? []);
        }
        return stored;
    }

    private static IndexingCustomActionFrontend? toModelFrontend(StoredActions.CustomActionFrontend stored)
    {
        // Same split as toStoredFrontend: Fields is stripped from the generic copy, then mapped
        // from the stored frontend's own list.
        var model = pairOf<IndexingCustomActionFrontend>(stored, FrontendPairs, nameof(Stored.Frontends.CaptureFrontend.Fields));
        if (model is IndexingCustomActionCaptureFrontend capture && stored is Stored.Frontends.CaptureFrontend storedCapture)
        {
            capture.Fields = FieldMapper.Map<Shared.Fields.Models.Field[]>(storedCapture.Fields);
        }
        return model;
    }

    /// <summary>
    /// As with StagePairs, QueryProcessor and SqlQueryProcessor share SqlQueryPreProcessorStage. A
    /// stored SQL query stage therefore reads back as QueryProcessor, the first one listed.
    /// </summary>
    private static readonly (Type Model, Type Stored)[] ProcessorPairs =
    [
        (typeof(PriraTorProcessor), typeof(StoredProcessors.PriraTorServerPreProcessingStage)),
        (typeof(ConverterProcessor), typeof(StoredProcessors.ConverterPreProcessingStage)),
        (typeof(OCRProcessor), typeof(StoredProcessors.OCRPreProcessingStage)),
        (typeof(UpdataMetadataProcessor), typeof(StoredProcessors.UpdateMetadataPreProcessorStage)),
        (typeof(ModifyPdfDocumentProcessor), typeof(StoredProcessors.ModifyPdfDocumentPreProcessorStage)),
        (typeof(PdfComplianceProcessor), typeof(StoredProcessors.PdfCompatibilityProcessingStage)),
        (typeof(AzureFormsRecognizerProcessor), typeof(StoredProcessors.AzureFormsRecognizerPreProcessingStage)),
        (typeof(MapMetadataProcessor), typeof(StoredProcessors.MapMetadataPreProcessorStage)),
        (typeof(IncrementCounterProcessor), typeof(StoredProcessors.IncrementCounterPreProcessorStage)),
        (typeof(RenameItemProcessor), typeof(StoredProcessors.RenameItemPreProcessorStage)),
        (typeof(SplitProcessor), typeof(StoredProcessors.SplitPreProcessorStage)),
        (typeof(BarcodeRecognizerProcessor), typeof(StoredProcessors.BarcodeRecognizerPreProcessingStage)),
        (typeof(AutoProcessProcessor), typeof(StoredProcessors.AutoProcessPreProcessorStage)),
        (typeof(QueryProcessor), typeof(StoredProcessors.SqlQueryPreProcessorStage)),
        (typeof(SqlQueryProcessor), typeof(StoredProcessors.SqlQueryPreProcessorStage)),
        (typeof(PageCountProcessor), typeof(StoredProcessors.PageCountPreProcessorStage)),
        (typeof(ClassificationProcessor), typeof(StoredProcessors.ClassificationPreProcessorStage)),
        (typeof(ConditionProcessor), typeof(StoredProcessors.ConditionPreProcessorStage)),
        (typeof(ConditionEndProcessor), typeof(StoredProcessors.ConditionEndPreProcessorStage)),
        (typeof(AzureOpenAIProcessor), typeof(StoredProcessors.AzureOpenAIPreProcessorStage)),
        (typeof(MovePageProcessor), typeof(StoredProcessors.MovePagePreProcessorStage)),
        (typeof(DuplicateItemProcessor), typeof(StoredProcessors.DuplicateItemPreProcessorStage)),
        (typeof(EmailContentExtractorProcessor), typeof(StoredProcessors.EmailContentExtractorPreProcessingStage)),
        (typeof(DownloadLinkProcessor), typeof(StoredProcessors.DownloadLinkPreProcessorStage)),
        (typeof(MergeAttachmentsProcessor), typeof(StoredProcessors.MergeAttachmentsPreProcessorStage)),
        (typeof(AddNoteProcessor), typeof(StoredProcessors.AddNotePreProcessorStage)),
        (typeof(PopulateDefaultProcessor), typeof(StoredProcessors.PopulateDefaultPreProcessorStage)),
        (typeof(IdentifyInfoProcessor), typeof(StoredProcessors.IdentifyInfoProcessingStage)),
        (typeof(DeletePageProcessor), typeof(StoredProcessors.DeletePagePreProcessorStage)),
    ];

    private static readonly (Type Model, Type Stored)[] ImportPairs =
    [
        (typeof(IndexingFileSystemImportModel), typeof(StoredImports.FileSystemImportConfiguration)),
        (typeof(IndexingAzureBlobImportModel), typeof(StoredImports.AzureBlobImportConfiguration)),
        (typeof(IndexingMicrosoftEmailImportModel), typeof(StoredImports.MicrosoftEmailImportConfiguration)),
    ];

    /// <summary>
    /// Sources and cleanups are paired independently, but a source counts as converted only if its
    /// cleanup, when present, converts too.
    /// </summary>
    private static readonly (Type Model, Type Stored)[] CleanupPairs =
    [
        (typeof(IndexingDeleteCleanupModel), typeof(StoredCleanups.DeleteCleanupConfiguration)),
        (typeof(IndexingMoveCleanupModel), typeof(StoredCleanups.MoveCleanupConfiguration)),
        (typeof(IndexingMoveEmailCleanupModel), typeof(StoredCleanups.MoveEmailCleanupConfiguration)),
    ];

    /// <summary>
    /// Pre-processing stages: the stage's same-named members (Id, Name, Description, ShortName, Enabled)
    /// are copied, its processor goes by ProcessorPairs; Cascade and SkipOnFailure, which the model
    /// does not show, stay as stored. A stage whose processor does not convert keeps the stored stage.
    /// </summary>
    private static List<StoredPre.PreProcessingStage> toStoredPreProcessing(Pipeline? model, StoredPre.PreProcessing? existing)
    {
        // Kept as an array for two lookups: the same-id fallback inside toStored and the Cascade
        // and SkipOnFailure lookup below. Stages are shown exactly when toModelStage converts
        // them, matching what toModelPreProcessing drops.
        var previous = existing?.Stages?.ToArray();
        return toStored(model?.Stages, previous, s => s.Id, s => s.Id, stage =>
        {
            // A missing processor, or one with no pair, gives null, so the whole stage falls back
            // to the stored stage with the same id.
            var processor = pairOf<StoredPre.StageProcessor>(stage.Processor, ProcessorPairs);
            // The stage is copied by its plain members with Processor removed from the JSON.
            // Target and base are both PreProcessingStage, so no discriminator is involved.
            if (processor == null || convert(stage, [typeof(StoredPre.PreProcessingStage)], typeof(StoredPre.PreProcessingStage), null,
                    nameof(PipelineStage.Processor)) is not StoredPre.PreProcessingStage stored)
            {
                return null;
            }
            var old = previous?.FirstOrDefault(s => s.Id == stored.Id);
            // A stage with no stored match keeps the values it was deserialized with.
            stored.Cascade = old?.Cascade ?? stored.Cascade;
            stored.SkipOnFailure = old?.SkipOnFailure ?? stored.SkipOnFailure;
            stored.Processor = processor;
            return stored;
        }, stored => toModelStage(stored) != null).ToList();
    }

    /// <summary>
    /// A null stored pre-processing gives a pipeline with an empty stage array.
    /// </summary>
    private static Pipeline toModelPreProcessing(StoredPre.PreProcessing? stored) => new()
    {
        Stages = toModel<StoredPre.PreProcessingStage, PipelineStage>(stored?.Stages, toModelStage)
    };

    /// <summary>
    /// A stage is shown only if both its processor and the stage itself convert; either failure
    /// hides it from the model and keeps it in place on update.
    /// </summary>
    private static PipelineStage? toModelStage(StoredPre.PreProcessingStage stored)
    {
        var processor = pairOf<StageProcessor>(stored.Processor, ProcessorPairs);
        if (processor == null || convert(stored, [typeof(PipelineStage)], typeof(PipelineStage), null,
                nameof(StoredPre.PreProcessingStage.Processor)) is not PipelineStage model)
        {
            return null;
        }
        model.Processor = processor;
        return model;
    }

    /// <summary>
    /// Import sources by ImportPairs, their cleanup by CleanupPairs. A source whose type or cleanup does
    /// not convert keeps the stored source of the same id; a new source (empty id) gets a fresh one.
    /// </summary>
    private static StoredImports.ImportConfiguration[] toStoredImports(IndexingImportModel[]? models, StoredImports.ImportConfiguration[]? existing)
    {
        return toStored(models, existing, i => i.Id, i => i.Id, model =>
        {
            var stored = pairOf<StoredImports.ImportConfiguration>(model, ImportPairs, nameof(IndexingImportModel.Cleanup));
            if (stored == null)
            {
                return null;
            }
            if (stored.Id == Guid.Empty)
            {
                stored.Id = Guid.NewGuid();
            }
            // A model without a cleanup gives a null stored cleanup, because pairOf returns null
            // for a null item.
            stored.Cleanup = pairOf<StoredCleanups.CleanupConfiguration>(model.Cleanup, CleanupPairs);
            // A cleanup that was present but did not convert rejects the whole source, so toStored
            // uses the stored source with the same id instead.
            return model.Cleanup != null && stored.Cleanup == null ? null : stored;
        }, stored => toModelImport(stored) != null);
    }

    private static IndexingImportModel[] toModelImports(StoredImports.ImportConfiguration[]? stored) =>
        toModel<StoredImports.ImportConfiguration, IndexingImportModel>(stored, toModelImport);

    private static IndexingImportModel? toModelImport(StoredImports.ImportConfiguration stored)
    {
        var model = pairOf<IndexingImportModel>(stored, ImportPairs, nameof(StoredImports.ImportConfiguration.Cleanup));
        if (model == null)
        {
            return null;
        }
        // Cleanup can still be null here despite the null-forgiving operator: a stored source
        // without cleanup leaves it null, and one whose cleanup does not convert is hidden by the
        // next line.
        model.Cleanup = pairOf<IndexingCleanupModel>(stored.Cleanup, CleanupPairs)!;
        return stored.Cleanup != null && model.Cleanup == null ? null : model;
    }

    /// <summary>
    /// Model items in their order, each converted to its paired stored class, or (no pair, or a
    /// member that does not convert) the stored item of the same id; stored items the model cannot
    /// show (see toModel) go back at their old position.
    /// </summary>
    private static TStored[] toStored<TModel, TStored>(TModel[]? models, TStored[]? existing, (Type Model, Type Stored)[] pairs,
        Func<TModel, Guid?> modelId, Func<TStored, Guid> storedId)
        where TModel : class where TStored : class
        => toStored(models, existing, modelId, storedId, model => pairOf<TStored>(model, pairs), stored => pairOf<TModel>(stored, pairs) != null);

    /// <summary>
    /// Updated stored lists are produced in two passes: first every model item in model order, then
    /// the hidden stored items re-inserted at their old indices.
    /// </summary>
    private static TStored[] toStored<TModel, TStored>(TModel[]? models, TStored[]? existing, Func<TModel, Guid?> modelId,
        Func<TStored, Guid> storedId, Func<TModel, TStored?> convertItem, Func<TStored, bool> shown)
        where TModel : class where TStored : class
    {
        var result = new List<TStored>();
        foreach (var model in models ?? [])
        {
            // A model item that does not convert falls back to the stored item with the same id,
            // so its old settings survive unchanged. One with no id or no stored match is dropped.
            var stored = convertItem(model) ?? existing?.FirstOrDefault(s => modelId(model) == storedId(s));
            if (stored != null)
            {
                result.Add(stored);
            }
        }

        // Hidden items are taken in ascending index order, so each insert sees the earlier hidden
        // items already placed.
        var kept = (existing ?? []).Select((stored, index) => (stored, index)).Where(s => !shown(s.stored));
        foreach (var (stored, index) in kept)
        {
            // Example: existing [A, X, B], where X has no model class, and the model sends [B',
            // A']. The loop gives [B', A'], then X (index 1) goes in at 1, giving [B', X, A']. If
            // the model sent nothing, X goes in at Math.Min(1, 0) = 0, so hidden items survive
            // even when every shown item is deleted.
            result.Insert(Math.Min(index, result.Count), stored);
        }
        return result.ToArray();
    }

    private static TModel[] toModel<TStored, TModel>(IEnumerable<TStored>? items, (Type Model, Type Stored)[] pairs)
        where TModel : class
        => toModel(items, item => pairOf<TModel>(item, pairs));

    /// <summary>
    /// A null list gives an empty array, and items whose conversion returns null are dropped rather
    /// than kept as nulls.
    /// </summary>
    private static TModel[] toModel<TStored, TModel>(IEnumerable<TStored>? items, Func<TStored, TModel?> convertItem)
        where TModel : class
        => (items ?? []).Select(convertItem).Where(model => model != null).ToArray()!;

    /// <summary>
    /// A model item converted to its paired stored class, or a stored item to its (first) paired
    /// model class; null where the type has no pair or a member does not convert. The nested member
    /// (an item of another paired family) is left out for the caller to convert.
    /// </summary>
    private static T? pairOf<T>(object? item, (Type Model, Type Stored)[] pairs, string? nested = null) where T : class
    {
        if (item == null)
        {
            return null;
        }
        // Matching is by exact runtime type, so a subclass of a paired class finds no pair and
        // gives null.
        var type = item.GetType();
        // An item of a model type is converted to the stored classes paired with it. Any other
        // item is treated as stored and converted to its first paired model class, carrying that
        // model's discriminator.
        return pairs.Any(p => p.Model == type)
            ? convert(item, pairs.Where(p => p.Model == type).Select(p => p.Stored), typeof(T), null, nested) as T
            : convert(item, pairs.Where(p => p.Stored == type).Select(p => p.Model).Take(1), typeof(T), discriminatorOf(pairs, type), nested) as T;
    }

    private static object? convert(object item, IEnumerable<Type> targets, Type baseType, string? discriminator, string? nested = null)
    {
        // Only a target assignable to the requested base type is used; a type found in neither
        // column leaves no targets and gives null.
        var target = targets.FirstOrDefault(baseType.IsAssignableFrom);
        if (target == null)
        {
            return null;
        }

        // Enum values go by name first; where a name (e.g. an alias) has no member of that name on the
        // other side, by number.
        return convert(item, target, baseType, discriminator, nested, ActionSerializer)
               ?? convert(item, target, baseType, discriminator, nested, NumericSerializer);
    }

    private static object? convert(object item, Type target, Type baseType, string? discriminator, string? nested, JsonSerializer serializer)
    {
        try
        {
            // The serializer passed in decides how enums are written and read for this attempt.
            var json = JObject.FromObject(item, serializer);
            if (nested != null)
            {
                json.Remove(nested);
            }
            if (discriminator != null)
            {
                // Deserializing as the base type with this key set lets the base type's
                // inheritance handling pick the subclass the key names.
                json["discriminator"] = discriminator;
                return json.ToObject(baseType, serializer);
            }
            // A direct conversion drops any discriminator the source wrote, since the concrete
            // target is already chosen.
            json.Remove("discriminator");
            return json.ToObject(target, serializer);
        }
        catch (JsonException)
        {
            // Each failure becomes null. The caller then retries with numeric enums, and a second
            // null marks the item as not converting.
            return null;
        }
        catch (ArgumentException)
        {
            return null;
        }
        catch (InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>
    /// The model's JsonInheritance key of the class paired with a stored class.
    /// </summary>
    private static string? discriminatorOf((Type Model, Type Stored)[] pairs, Type stored)
    {
        // A stored class missing from the table yields the default tuple, whose Model is null.
        var model = pairs.FirstOrDefault(p => p.Stored == stored).Model;
        if (model == null)
        {
            return null;
        }
        // When no attribute names the model class, the key is null, and convert then deserializes
        // straight into that model class instead.
        return model.BaseType!.GetCustomAttributes(typeof(NJsonSchema.NewtonsoftJson.Converters.JsonInheritanceAttribute), true)
            .Cast<NJsonSchema.NewtonsoftJson.Converters.JsonInheritanceAttribute>()
            .FirstOrDefault(a => a.Type == model)?.Key;
    }
}
