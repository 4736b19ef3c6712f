/*
 * Builds the list of client action descriptors a connector registers, tagging each with an action
 * kind looked up from its interface type. RegisterType is the entry point. Registrations for the
 * synchronous IKfiBrowse and IUploadDocument are rerouted, so the stored descriptor is for the
 * async interface, and its factory wraps each new provider in an adapter. Every path ends in
 * RegisterTypeCore, which checks the arguments and appends to Items in call order, with no check
 * for duplicates.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.Manifest.Client
{
    public class ActionDescriptorRegistrar : Sdk.Client.IConnectorActions
    {
        /// <summary>
        /// Types not listed here are rejected by RegisterTypeCore. A sync interface and its async
        /// counterpart map to the same kind, so a browse registered either way is reported as
        /// KfiBrowse.
        /// </summary>
        static readonly IReadOnlyDictionary<Type, ClientActionTypes> _actionTypesMap = new Dictionary<Type, ClientActionTypes>
        {
            { typeof(IJobImportDocument), ClientActionTypes.JobImportDocument },
            { typeof(IJobImportDocuments), ClientActionTypes.JobBulkImportDocuments },
            { typeof(IJobOutputDocument), ClientActionTypes.JobOutputDocument },
            { typeof(IKfiBrowse), ClientActionTypes.KfiBrowse },
            { typeof(IAsyncKfiBrowse), ClientActionTypes.KfiBrowse },
            { typeof(IDataSourceLookup), ClientActionTypes.DataSourceLookup },
            { typeof(IRoutingImportDocuments), ClientActionTypes.RoutingBulkImportDocuments },
            { typeof(IRoutingOutputDocument), ClientActionTypes.RoutingOutputDocument },
            { typeof(ITableQuery), ClientActionTypes.TableQuery },
            { typeof(IUploadDocument), ClientActionTypes.UploadDocument },
            { typeof(IAsyncUploadDocument), ClientActionTypes.UploadDocument },
            { typeof(IValidation), ClientActionTypes.KfiValidation }
        };

        public void RegisterType<TAction, TProvider>(Func<TProvider> provider_factory, Sdk.ActionDescription action_description)
            where TAction : Sdk.Client.IActionProvider
            where TProvider : class, TAction
        {
            // Adapt the legacy action types to their async counterparts
            if (typeof(TAction) == typeof(IKfiBrowse))
            {
                // The return keeps the sync type from also reaching RegisterTypeCore, so one call
                // adds exactly one descriptor.
                RegisterKfiBrowseAsAsync<TProvider>(provider_factory, action_description);
                return;
            }
            else if (typeof(TAction) == typeof(IUploadDocument))
            {
                RegisterUploadDocumentAsAsync(provider_factory, action_description);
                return;
            }

            // Every other action type is stored under the interface it was registered with.
            RegisterTypeCore<TAction, TProvider>(provider_factory, action_description);
        }

        void RegisterKfiBrowseAsAsync<TProvider>(Func<TProvider> provider_factory, Sdk.ActionDescription action_descriptor)
            where TProvider : class, Sdk.Client.IActionProvider
        {
            // Wrap any sync IKfiBrowse implementation in the IAsyncKfiBrowse interface
            RegisterTypeCore<IAsyncKfiBrowse, Adapters.AsyncKfiBrowseAdapter>(() =>
            {
                // The factory runs each time an instance is created, not at registration. Each
                // adapter therefore wraps a fresh provider. The cast holds because this path is
                // only taken when TProvider derives from IKfiBrowse.
                return new Adapters.AsyncKfiBrowseAdapter((IKfiBrowse)provider_factory());
            }, action_descriptor);
        }

        void RegisterUploadDocumentAsAsync<TProvider>(Func<TProvider> provider_factory, Sdk.ActionDescription action_descriptor)
            where TProvider : class, Sdk.Client.IActionProvider
        {
            // Wrap any sync IUploadDocument implementation in the IAsyncUploadDocument interface
            RegisterTypeCore<IAsyncUploadDocument, Adapters.AsyncUploadDocumentAdapter>(() =>
            {
                // As with browse, each created instance wraps a newly built sync provider. The
                // cast holds because this path is only taken for IUploadDocument registrations.
                return new Adapters.AsyncUploadDocumentAdapter((IUploadDocument)provider_factory());
            }, action_descriptor);
        }

        void RegisterTypeCore<TAction, TProvider>(Func<TProvider> provider_factory, Sdk.ActionDescription action_descriptor)
            where TAction : Sdk.Client.IActionProvider
            where TProvider : class, TAction
        {
            if (provider_factory == null)
            {
                throw new ArgumentNullException(nameof(provider_factory));
            }
            if (action_descriptor == null)
            {
                throw new ArgumentNullException(nameof(action_descriptor));
            }
            // The check comes before the indexer on the next step, so an unsupported type gives an
            // ArgumentException naming the type instead of a KeyNotFoundException.
            if (!_actionTypesMap.ContainsKey(typeof(TAction)))
            {
                throw new ArgumentException($"Action type '{typeof(TAction).Name}' is not supported", nameof(provider_factory));
            }

            ClientActionTypes action_type = _actionTypesMap[typeof(TAction)];
            var descriptor = new ActionDescriptor<TAction>(action_descriptor, action_type, provider_factory);

            Items.Add(descriptor);
        }


        /// <summary>
        /// Shared by every registration on this instance and read back by callers after
        /// registration. It starts empty and only grows.
        /// </summary>
        public List<IActionDescriptor> Items { get; } = new List<IActionDescriptor>();
    }
}
