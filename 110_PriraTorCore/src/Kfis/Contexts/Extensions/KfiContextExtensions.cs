/*
 * Extension helpers over KfiContext: one reports whether any field state carries exceptions, and
 * the others build a per-field value manager or data-source lookup factories from the context's
 * own dependencies. The factories use null-forgiving access, so the context's FieldViewManager,
 * ConnectorActionExecutorFactory and ConnectorUIContext must be set before they are called.
 */
using PriraTor.Core.Actions.Contexts;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Kfis.Behaviours;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Contexts.Extensions;

public static class KfiContextExtensions
{
    public static bool HasFieldExceptions(this KfiContext kfi_context)
    {
        // Comparing ?.Any() with true treats a null exception collection as having no exceptions.
        return kfi_context.Fields.Any(field => field.State.Exceptions?.Any() == true);
    }

    public static FieldValueManager CreateValueManagerForField(this KfiContext kfi_context, int field_index, ILogger logger)
    {
        // The field index picks the state from State.Fields, so it must be within that list's
        // range.
        return new FieldValueManager(field_index,
            kfi_context.State.Fields[field_index],
            kfi_context.FieldViewManager!, logger);
    }

    public static IDataSourceLookupHandlerFactory CreateDataSourceLookupHandlerFactory(this KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ILogger logger)
    {
        return new DataSourceLookupHandlerFactory(kfi_context.ConnectorActionExecutorFactory!,
            placeholder_replacer,
            kfi_context.ConnectorUIContext!,
            logger);
    }

    /// <summary>
    /// Takes the UI context from the caller rather than from the context, so only
    /// ConnectorActionExecutorFactory has to be set on the context.
    /// </summary>
    public static IDataSourceLookupHandlerFactory CreateDataSourceLookupHandlerFactory(this KfiContext kfi_context,
        PlaceholderReplacer placeholder_replacer,
        ConnectorUIContext ui_context,
        ILogger logger)
    {
        return new DataSourceLookupHandlerFactory(kfi_context.ConnectorActionExecutorFactory!,
            placeholder_replacer, 
            ui_context, 
            logger);
    }
}
