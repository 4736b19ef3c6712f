/*
 * Defines how a registered client action is described and instantiated. ActionDescriptor keeps the
 * metadata copied from the SDK description, the interface type it was registered under and a
 * factory. CreateInstance builds a new provider on each call, but only when asked for that exact
 * interface type.
 */
using System;

namespace PriraTor.Connectors.Manifest.Client
{
    public interface IActionDescriptor
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        ClientActionTypes ActionType { get; }
        Type InterfaceType { get; }

        T CreateInstance<T>()
            where T : class, Sdk.Client.IActionProvider;
    }

    internal class ActionDescriptor<TAction> : IActionDescriptor
        where TAction : Sdk.Client.IActionProvider
    {
        /// <summary>
        /// Id, Name and Description are copied now. Later changes to action_description don't reach
        /// the descriptor.
        /// </summary>
        public ActionDescriptor(Sdk.ActionDescription action_description, ClientActionTypes action_type, Func<TAction> provider_factory)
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
        public ClientActionTypes ActionType { get; }
        public Type InterfaceType { get; }
        public Func<TAction> ProviderFactory { get; }

        public T CreateInstance<T>()
            where T : class, Sdk.Client.IActionProvider
        {
            // The types must match exactly; being assignable is not enough. For example, a browse
            // registered as IAsyncKfiBrowse can't be requested as IKfiBrowse, and this throws.
            if (typeof(T) != InterfaceType)
            {
                throw new Exception($"Unable to create instance of action as type '{typeof(T).Name}', action was registered as '{InterfaceType.Name}'");
            }

            // Each call invokes the factory again, so callers get a new provider every time.
            TAction instance = ProviderFactory();
            T? specific_instance = instance as T;
            // A factory that returns null also fails the as-cast and ends up here.
            if (specific_instance == null)
            {
                throw new InvalidCastException($"Could not cast action provider of type {instance.GetType().FullName} to {typeof(T).FullName}");
            }

            return specific_instance;
        }
    }
}
