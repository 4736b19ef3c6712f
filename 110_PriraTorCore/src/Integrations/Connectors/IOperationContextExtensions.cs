// Joined from 222_PriraTorConnectorHost/src/Client (the connector host's copy), in the namespace Core's callers name.
using System;
using System.Collections.Generic;
using System.Linq;

using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Connectors.Client;

using Microsoft.Extensions.Logging;
using IActionDescriptor = PriraTor.Connectors.Manifest.Client.IActionDescriptor;

namespace PriraTor.Core.Integrations.Connectors;

public static class IOperationContextExtensions
{
    /// <summary>
    /// Searches the specified operation context for action descriptors of the specified type
    /// </summary>
    /// <typeparam name="TActionProvider">The type of the action</typeparam>
    /// <param name="operation_context">The operation context to search</param>
    /// <returns>The collection of action descriptors found</returns>
    public static IEnumerable<IActionDescriptor> GetActionDescriptorsOfType<TActionProvider>(this IOperationContext operation_context) where TActionProvider : IActionProvider =>

        operation_context.ActionDescriptors.Where(i => i.InterfaceType == typeof(TActionProvider));

    /// <summary>
    /// Searches the specified operation context for an action descriptor of the specified type with the specified id
    /// </summary>
    /// <typeparam name="TActionProvider">The type of the action</typeparam>
    /// <param name="operation_context">The operation context to search</param>
    /// <param name="id">The unique id of the action descriptor to find</param>
    /// <returns>The action descriptor found, else null</returns>
    public static IActionDescriptor? GetActionDescriptorById<TActionProvider>(this IOperationContext operation_context, string id) where TActionProvider : IActionProvider =>

        operation_context.GetActionDescriptorsOfType<TActionProvider>()
                         .FirstOrDefault(descriptor => string.Equals(descriptor.Id, id, StringComparison.CurrentCultureIgnoreCase));

    /// <summary>
    /// Searches the specified operation context for an action descriptor of the specified type with the specified id, returning the first action descriptor if none found by id
    /// </summary>
    /// <typeparam name="TActionProvider">The type of the action</typeparam>
    /// <param name="operation_context">The operation context to search</param>
    /// <param name="action_id">The unique id of the action descriptor to find. Set to the id of the returned action</param>
    /// <param name="logger">The logger</param>
    /// <returns>The action descriptor found, else null</returns>
    public static IActionDescriptor? GetActionDescriptorByIdAllowingDefault<TActionProvider>(this IOperationContext operation_context, ref string action_id, ILogger logger) where TActionProvider : class, IActionProvider
    {
        // A null id is searched as empty, but the original value is still what the checks below
        // and the log messages see.
        var temp_id = action_id ?? string.Empty;

        logger.LogInformation($"Getting {typeof(TActionProvider).Name} action provider '{action_id}'");

        var result = operation_context.GetActionDescriptorById<TActionProvider>(temp_id);

        if (result is null)
        {
            // The fallback applies only when no id was given; an unknown non-empty id returns null
            // instead of a default.
            if (string.IsNullOrEmpty(action_id))
            {
                result = operation_context.GetActionDescriptorsOfType<TActionProvider>().FirstOrDefault();

                if (result is not null)
                {
                    logger.LogInformation($"Falling back to first {typeof(TActionProvider).Name} action provider '{result.Id}'");

                    // Writes the chosen id back so the caller knows which provider was picked.
                    action_id = result.Id;
                }
            }

            if (result is null)
            {
                logger.LogWarning($"Could not find {typeof(TActionProvider).Name} action provider '{action_id}'");
            }
        }

        return result;
    }

    /// <summary>
    /// Searches the specified operation context for an action descriptor of the specified type with the specified id and 'converts' the action descriptor to an action provider
    /// </summary>
    /// <typeparam name="TActionProvider">The type of the action provider to search and return</typeparam>
    /// <param name="operation_context">The operation context to search</param>
    /// <param name="id">The unique id of the action descriptor to search and convert</param>
    /// <returns>An instance of <typeparamref name="TActionProvider"/> if found, else null</returns>
    public static TActionProvider? GetActionProviderById<TActionProvider>(this IOperationContext operation_context, string id) where TActionProvider : class, IActionProvider
    {
        // Type and id are matched in one pass; the id compare uses current-culture and ignores
        // case.
        var action_descriptor = operation_context.ActionDescriptors
                                                 .FirstOrDefault(descriptor =>
                                                                     descriptor.InterfaceType == typeof(TActionProvider) &&
                                                                     string.Equals(descriptor.Id, id, StringComparison.CurrentCultureIgnoreCase));

        if (action_descriptor is null)
        {
            return null;
        }

        return action_descriptor.CreateInstance<TActionProvider>();
    }
}
