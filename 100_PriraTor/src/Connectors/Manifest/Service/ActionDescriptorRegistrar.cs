/*
 * Collects service action descriptors as a connector registers them. RegisterType checks the
 * factory and description, maps the action interface to its ServiceActionTypes value and appends a
 * descriptor to Items. Unlike the client registrar, no types are adapted; each descriptor keeps
 * the interface type it was registered with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Service.Actions;

namespace PriraTor.Connectors.Manifest.Service
{
    public  class ActionDescriptorRegistrar : Sdk.Service.IConnectorActions
    {
        /// <summary>
        /// Only these five interfaces can be registered, and each maps to a distinct kind.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, ServiceActionTypes> _actionTypesMap = new Dictionary<Type, ServiceActionTypes>
        {
            { typeof(IDownload), ServiceActionTypes.DownloadDocument },
            { typeof(ILookup), ServiceActionTypes.LookupValues },
            { typeof(IBrowse), ServiceActionTypes.BrowseNodes },
            { typeof(ISearch), ServiceActionTypes.SearchNodes },
            { typeof(IUpload), ServiceActionTypes.UploadDocument }
            
        };

        public List<IActionDescriptor> Items { get; } = new List<IActionDescriptor>();

        /// <summary>
        /// Calls fail on a null factory, a null description or an interface missing from the map.
        /// Items is unchanged when a call throws.
        /// </summary>
        public void RegisterType<TAction, TProvider>(Func<TProvider> provider_factory, Sdk.ActionDescription action_description)
            where TAction : Sdk.Service.IActionProvider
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
            if (!_actionTypesMap.ContainsKey(typeof(TAction)))
            {
                throw new ArgumentException($"Action type '{typeof(TAction).Name}' is not supported", nameof(provider_factory));
            }

            ServiceActionTypes action_type = _actionTypesMap[typeof(TAction)];
            var descriptor = new ActionDescriptor<TAction>(action_description, action_type, provider_factory);

            // Appended in call order. Registering the same action twice adds two entries.
            Items.Add(descriptor);
        }
    }
}
