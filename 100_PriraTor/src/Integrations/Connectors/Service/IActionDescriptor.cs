/*
 * Service-side counterpart of the client descriptor: carries a ServiceActionTypes value and
 * creates instances constrained to the service SDK's IActionProvider.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Integrations.Models;
using System;

namespace PriraTor.Integrations.Connectors.Service
{
    public interface IActionDescriptor
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        ServiceActionTypes ActionType { get; }

        Type InterfaceType { get; }


        T CreateInstance<T>() where T : class, IActionProvider;
    }
}
