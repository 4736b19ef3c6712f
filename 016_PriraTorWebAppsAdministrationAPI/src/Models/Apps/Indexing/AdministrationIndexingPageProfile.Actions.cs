using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility.Rules;
using Stored = PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using StoredActions = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using StoredStages = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using StoredRules = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// Custom actions of an indexing page between the API model (IndexingCustomAction, JSON with
/// discriminators) and the stored CustomAction (XML). Each stage, frontend and visibility rule is
/// paired with its stored class below and copied by its same-named members. An item whose type has
/// no stored counterpart, or whose members do not convert, keeps the stored item of the same id;
/// stored items the model cannot show are kept in place on update. The per-action permission lists
/// (Permission[] in the model, PermissionModel when stored) are not converted: the stored lists stay.
/// </summary>
internal partial class AdministrationIndexingPageProfile
{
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

    private static readonly (Type Model, Type Stored)[] FrontendPairs =
    [
        (typeof(IndexingCustomActionCaptureFrontend), typeof(Stored.Frontends.CaptureFrontend)),
        (typeof(IndexingCustomActionQueueSelectionFrontend), typeof(Stored.Indexing.Frontends.QueueSelectionFrontend)),
        (typeof(IndexingCustomActionConfirmationFrontend), typeof(Stored.Indexing.Frontends.ConfirmationFrontend)),
        (typeof(IndexingCustomActionAttachmentSelectionFrontEnd), typeof(Stored.Indexing.Frontends.AttachmentSelectionFrontend)),
    ];

    private static readonly (Type Model, Type Stored)[] RulePairs =
    [
        (typeof(IndexingActionVisibilityComparison), typeof(StoredRules.CustomActionVisibilityComparison)),
        (typeof(IndexingActionVisibilityQuery), typeof(StoredRules.CustomActionVisibilityQuery)),
    ];

    private static readonly JsonSerializer ActionSerializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        Converters = { new StringEnumConverter() }
    });

    private static readonly JsonSerializer NumericSerializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore
    });

    private static readonly string[] ItemMembers =
    [
        nameof(IndexingCustomAction.Stages), nameof(IndexingCustomAction.Frontends), nameof(IndexingCustomAction.Visibility)
    ];

    private static StoredActions.CustomAction[] toStoredActions(IndexingCustomAction[]? models, StoredActions.CustomAction[]? existing)
    {
        return (models ?? []).Select(model =>
        {
            var previous = existing?.FirstOrDefault(a => model.Id != null && a.Id == model.Id);
            var json = JObject.FromObject(model, ActionSerializer);
            foreach (var member in ItemMembers)
            {
                json.Remove(member);
            }
            ((JObject?)json[nameof(IndexingCustomAction.Permissions)])?.Remove(nameof(IndexingCustomActionPermissions.ActionPermissions));
            ((JObject?)json[nameof(IndexingCustomAction.Permissions)])?.Remove(nameof(IndexingCustomActionPermissions.BulkActionPermissions));

            var action = json.ToObject<StoredActions.CustomAction>(ActionSerializer)!;
            action.Id = model.Id ?? Guid.NewGuid();
            if (previous != null)
            {
                action.Permissions.ActionPermissions = previous.Permissions?.ActionPermissions ?? action.Permissions.ActionPermissions;
                action.Permissions.BulkActionPermissions = previous.Permissions?.BulkActionPermissions ?? action.Permissions.BulkActionPermissions;
            }

            action.Stages = toStored(model.Stages, previous?.Stages, StagePairs, s => s.Id, s => s.Id);
            action.Frontends = toStored(model.Frontends, previous?.Frontends, FrontendPairs, f => f.Id, f => f.Id);
            action.Visibility = new StoredActions.CustomActionVisibility
            {
                VisibilityRules = toStored(model.Visibility?.VisibilityRules.ToArray(), previous?.Visibility?.VisibilityRules?.ToArray(), RulePairs, r => r.Id, r => r.Id).ToList()
            };
            return action;
        }).ToArray();
    }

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
            model.Frontends = toModel<StoredActions.CustomActionFrontend, IndexingCustomActionFrontend>(action.Frontends, FrontendPairs);
            model.Visibility = new IndexingCustomActionVisibility
            {
                VisibilityRules = toModel<StoredRules.CustomActionVisibilityRule, IndexingCustomActionVisibilityRule>(action.Visibility?.VisibilityRules?.ToArray(), RulePairs).ToList()
            };
            return model;
        }).ToArray();
    }

    /// <summary>
    /// Model items in their order, each converted to its paired stored class, or (no pair, or a
    /// member that does not convert) the stored item of the same id; stored items the model cannot
    /// show (see toModel) go back at their old position.
    /// </summary>
    private static TStored[] toStored<TModel, TStored>(TModel[]? models, TStored[]? existing, (Type Model, Type Stored)[] pairs,
        Func<TModel, Guid?> modelId, Func<TStored, Guid> storedId)
        where TModel : class where TStored : class
    {
        var result = new List<TStored>();
        foreach (var model in models ?? [])
        {
            var stored = convert(model, pairs.Where(p => p.Model == model.GetType()).Select(p => p.Stored), typeof(TStored), null) as TStored
                         ?? existing?.FirstOrDefault(s => modelId(model) == storedId(s));
            if (stored != null)
            {
                result.Add(stored);
            }
        }

        var kept = (existing ?? []).Select((stored, index) => (stored, index))
            .Where(s => toModel<TStored, TModel>([s.stored], pairs).Length == 0);
        foreach (var (stored, index) in kept)
        {
            result.Insert(Math.Min(index, result.Count), stored);
        }
        return result.ToArray();
    }

    private static TModel[] toModel<TStored, TModel>(IEnumerable<TStored>? items, (Type Model, Type Stored)[] pairs)
        where TModel : class
    {
        return (items ?? []).Select(item => convert(item!, pairs.Where(p => p.Stored == item.GetType()).Select(p => p.Model).Take(1), typeof(TModel),
                discriminatorOf(pairs, item.GetType())) as TModel)
            .Where(model => model != null)
            .ToArray()!;
    }

    private static object? convert(object item, IEnumerable<Type> targets, Type baseType, string? discriminator)
    {
        var target = targets.FirstOrDefault(baseType.IsAssignableFrom);
        if (target == null)
        {
            return null;
        }

        // Enum values go by name first; where a name (e.g. an alias) has no member of that name on the
        // other side, by number.
        return convert(item, target, baseType, discriminator, ActionSerializer)
               ?? convert(item, target, baseType, discriminator, NumericSerializer);
    }

    private static object? convert(object item, Type target, Type baseType, string? discriminator, JsonSerializer serializer)
    {
        try
        {
            var json = JObject.FromObject(item, serializer);
            if (discriminator != null)
            {
                json["discriminator"] = discriminator;
                return json.ToObject(baseType, serializer);
            }
            json.Remove("discriminator");
            return json.ToObject(target, serializer);
        }
        catch (JsonException)
        {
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
        var model = pairs.FirstOrDefault(p => p.Stored == stored).Model;
        if (model == null)
        {
            return null;
        }
        return model.BaseType!.GetCustomAttributes(typeof(NJsonSchema.NewtonsoftJson.Converters.JsonInheritanceAttribute), true)
            .Cast<NJsonSchema.NewtonsoftJson.Converters.JsonInheritanceAttribute>()
            .FirstOrDefault(a => a.Type == model)?.Key;
    }
}
