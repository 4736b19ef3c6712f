/*
 * Holds one registered client action: its description fields, its ClientActionTypes value, the
 * interface it was registered under and the factory that builds its provider.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Models;
using System;

namespace PriraTor.Integrations.Connectors.Client
{
  internal class ActionDescriptor<TAction> : IActionDescriptor where TAction : IActionProvider
  {
    public ActionDescriptor(ActionDescription action_description, ClientActionTypes action_type, Func<TAction> provider_factory)
    {
      Id = action_description.Id;
      Name = action_description.Name;
      Description = action_description.Description;
      ActionType = action_type;

      InterfaceType = typeof(TAction);
      ProviderFactory = provider_factory;
    }

    public string Id { get; }

    public string Name { get; }

    public string Description { get; }

    public ClientActionTypes ActionType { get; }

    public Type InterfaceType { get; }
    public Func<TAction> ProviderFactory { get; }

    public T CreateInstance<T>() where T : class, IActionProvider
    {
      // Requires the exact registered interface, not a base or derived one, so asking for
      // IActionProvider throws; each successful call invokes the factory once and returns whatever
      // it produces.
      if (typeof(T) != InterfaceType)
      {
        throw new Exception($"Unable to create instance of action as type '{typeof(T).Name}', action was registered as '{InterfaceType.Name}'");
      }

      return ProviderFactory.Invoke() as T;
    }
  }
}
