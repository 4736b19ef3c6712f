/*
 * Collects the actions a connector declares while it registers them. RegisterType checks its
 * arguments, maps the action interface to an ActionTypes value and appends an ActionDescriptor
 * that keeps the provider factory for later use. Items holds every registration in the order it
 * was made, duplicates included.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Validation;

namespace PriraTor.WebApps.Connectors
{
    internal class ActionDescriptorRegistrar : IConnectorActions
    {
        public ActionDescriptorRegistrar()
        {
            this.Items = new List<IActionDescriptor>();
        }

        /// <summary>
        /// Only these seven interfaces can be registered, and the key must be the interface itself,
        /// not a provider class that implements it.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, ActionTypes> _actionTypesMap = new Dictionary<Type, ActionTypes>
        {
            { typeof(IDownload), ActionTypes.DownloadDocument },
            { typeof(ILookup), ActionTypes.LookupValues },
            { typeof(IBrowse), ActionTypes.BrowseNodes },
            { typeof(ISearch), ActionTypes.SearchNodes },
            { typeof(ITableQuery), ActionTypes.TableQuery },
            { typeof(IUpload), ActionTypes.UploadDocument },
            { typeof(IValidator), ActionTypes.Validation }
        };

        public void RegisterType<TAction, TProvider>(Func<TProvider> providerFactory, ActionDescription actionDescription)
            where TAction : IActionProvider
            where TProvider : class, TAction
        {
            if (providerFactory == null) { throw new ArgumentNullException(nameof(providerFactory)); }
            if (actionDescription == null) { throw new ArgumentNullException(nameof(actionDescription)); }

            if (!_actionTypesMap.ContainsKey(typeof(TAction)))
            {
                throw new ArgumentException($"Action type '{typeof(TAction).Name}' is not supported", nameof(providerFactory));
            }

            var actionType = _actionTypesMap[typeof(TAction)];
            // The descriptor is typed by TAction, so its CreateInstance later succeeds only for
            // that interface and not for TProvider.
            var actionDescriptor = new ActionDescriptor<TAction>(actionDescription, actionType, providerFactory);

            this.Items.Add(actionDescriptor);
        }

        public List<IActionDescriptor> Items { get; }
    }
}
