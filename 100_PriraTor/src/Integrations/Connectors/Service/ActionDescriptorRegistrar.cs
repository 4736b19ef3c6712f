/*
 * Records each action a service connector registers as an ActionDescriptor in Items, tagged with
 * the ServiceActionTypes value for its interface. Unlike the client registrar, every interface is
 * stored as given, with no adapter wrapping.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Integrations.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Integrations.Connectors.Service
{
  public class ActionDescriptorRegistrar : IConnectorActions
  {
    private static readonly IReadOnlyDictionary<Type, ServiceActionTypes> _actionTypesMap = new Dictionary<Type, ServiceActionTypes>()
    {
      { typeof(IDownload), ServiceActionTypes.DownloadDocument },
      { typeof(ILookup), ServiceActionTypes.LookupValues },
      { typeof(IBrowse), ServiceActionTypes.BrowseNodes },
      { typeof(ISearch), ServiceActionTypes.SearchNodes },
      { typeof(IUpload), ServiceActionTypes.UploadDocument },
    };

    public List<IActionDescriptor> Items { get; } = new List<IActionDescriptor>();

    public void RegisterType<TAction, TProvider>(Func<TProvider> provider_factory, ActionDescription action_description)
      where TAction : IActionProvider
      where TProvider : class, TAction
    {
      if (provider_factory == null)
      {
        throw new ArgumentNullException(nameof(provider_factory));
      }

      if (action_description == null)
      {
        throw new ArgumentNullException(nameof(action_description));
      }

      // Lookup is by exact TAction, so a provider registered under any interface other than the
      // five keys, even one deriving from them, is rejected before anything is added.
      if (!_actionTypesMap.ContainsKey(typeof(TAction)))
      {
        throw new ArgumentException($"Action type '{typeof(TAction).Name}' is not supported", nameof(provider_factory));
      }

      var action_type = _actionTypesMap[typeof(TAction)];
      var action_descriptor = new ActionDescriptor<TAction>(action_description, action_type, provider_factory);

      // Appended in call order; duplicate ids are kept.
      Items.Add(action_descriptor);
    }
  }
}
