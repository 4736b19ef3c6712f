/*
 * Service-side twin of the client descriptor: it holds the metadata copied from the SDK
 * description, the registered interface type and the factory. CreateInstance calls the factory
 * anew on each request, but only for the exact interface it was registered under.
 */
using System;

namespace PriraTor.Connectors.Manifest.Service
{
    public interface IActionDescriptor
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        ServiceActionTypes ActionType { get; }
        Type InterfaceType { get; }

        T CreateInstance<T>()
            where T : class, Sdk.Service.IActionProvider;
    }

    internal class ActionDescriptor<TAction> : IActionDescriptor
        where TAction : Sdk.Service.IActionProvider
    {
        public ActionDescriptor(Sdk.ActionDescription action_description, ServiceActionTypes action_type, Func<TAction> provider_factory)
        {
            this.Id = action_description.Id;
            this.Name = action_description.Name;
            this.Description = action_description.Description;
            this.ActionType = action_type;
            this.InterfaceType = typeof(TAction);
            this.ProviderFactory = provider_factory;
        }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; }
        public ServiceActionTypes ActionType { get; }
        public Type InterfaceType { get; }
        public Func<TAction> ProviderFactory { get; }

        public T CreateInstance<T>()
            where T : class, Sdk.Service.IActionProvider
        {
            // The match must be exact; a base or derived interface type is refused.
            if (typeof(T) != InterfaceType)
            {
                throw new Exception($"Unable to create instance of action as type '{typeof(T).Name}', action was registered as '{InterfaceType.Name}'");
            }

            // Once the check passes, T is TAction, so the cast yields the provider the factory
            // built. A null from the factory is returned as null.
            return ProviderFactory() as T;
        }
    }
}
