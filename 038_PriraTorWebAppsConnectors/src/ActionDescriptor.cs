/*
 * Records one action that a connector registered: its description, its action type, the interface
 * it was registered under and a factory for the provider. CreateInstance calls that factory only
 * when asked for exactly that interface.
 */
using System;
using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors
{
    internal class ActionDescriptor<TAction> : IActionDescriptor
        where TAction : IActionProvider
    {
        public ActionDescriptor(ActionDescription actionDescription, ActionTypes actionType, Func<TAction> providerFactory)
        {
            Id = actionDescription.Id;
            Name = actionDescription.Name;
            Description = actionDescription.Description;
            ActionType = actionType;
            InterfaceType = typeof(TAction);
            ProviderFactory = providerFactory;
        }

        public string Id { get; }

        public string Name { get; }

        public string Description { get; }

        public ActionTypes ActionType { get; }

        public Type InterfaceType { get; }

        public Func<TAction> ProviderFactory { get; }

        public T CreateInstance<T>()
            where T : class, IActionProvider
        {
            // Exact type equality is required, so asking for a base interface such as
            // IActionProvider throws even though the provider implements it.
            if (typeof(T) != InterfaceType)
            {
                throw new Exception($"Unable to create instance of action as type '{typeof(T).Name}', action was registered as '{InterfaceType.Name}'");
            }

            return this.ProviderFactory.Invoke() as T;
        }
    }
}
