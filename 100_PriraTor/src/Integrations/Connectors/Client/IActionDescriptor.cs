/*
 * Describes one client-side connector action by identity, display text and type, and creates
 * provider instances of a requested class type.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Models;
using System;

namespace PriraTor.Integrations.Connectors.Client
{
    public interface IActionDescriptor
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        ClientActionTypes ActionType { get; }

        Type InterfaceType { get; }

        T CreateInstance<T>() where T :class ,  IActionProvider;
    }
}
