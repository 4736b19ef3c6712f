/*
 * Collects the actions a client connector registers into Items, one ActionDescriptor per call,
 * each tagged with the ClientActionTypes value looked up from its interface type. Synchronous
 * browse and upload providers are not stored as given: RegisterType wraps their factories so each
 * produced instance is an adapter, and records them under the asynchronous interface, so consumers
 * must request IAsyncKfiBrowse or IAsyncUploadDocument.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.Connectors.Client.Adapters;
using PriraTor.Integrations.Models;
using System;
using System.Collections.Generic;

namespace PriraTor.Integrations.Connectors.Client
{
  public class ActionDescriptorRegistrar : IConnectorActions
  {
    /// <summary>
    /// Keyed by the exact action interface; any interface not listed is rejected. Sync and async
    /// variants share one action type, so IKfiBrowse and IAsyncKfiBrowse both give KfiBrowse.
    /// </summary>
    private static readonly IReadOnlyDictionary<Type, ClientActionTypes> _actionTypesMap = new Dictionary<Type, ClientActionTypes>()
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

    /// <summary>
    /// Entries are appended in call order with no check for duplicate ids, so registering the same
    /// description twice yields two entries.
    /// </summary>
    public List<IActionDescriptor> Items { get; } = new List<IActionDescriptor>();

    public void RegisterType<TAction, TProvider>(Func<TProvider> provider_factory, ActionDescription action_description)
      where TAction : IActionProvider
      where TProvider : class, TAction
    {
      // Compares exact types, so a provider registered directly under IAsyncKfiBrowse or
      // IAsyncUploadDocument skips the adapter and goes straight to RegisterTypeCore.
      if (typeof(TAction) == typeof(IKfiBrowse))
      {
        RegisterKfiBrowseAsAsync(provider_factory, action_description);
        return;
      }
      else if (typeof(TAction) == typeof(IUploadDocument))
      {
        RegisterUploadDocumentAsAsync(provider_factory, action_description);
        return;
      }

      RegisterTypeCore<TAction, TProvider>(provider_factory, action_description);
    }

    private void RegisterKfiBrowseAsAsync<TProvider>(Func<TProvider> provider_factory, ActionDescription action_descriptor)
      where TProvider : class, IActionProvider
    {
      // The adapter factory calls the connector's factory only when an instance is requested, once
      // per adapter. The cast through object is needed because TProvider is only known to be an
      // IActionProvider here; it holds at run time because RegisterType routes here only when
      // TAction is IKfiBrowse and TProvider derives from it.
      RegisterTypeCore<IAsyncKfiBrowse, AsyncKfiBrowseAdapter>(
        () => new AsyncKfiBrowseAdapter((IKfiBrowse)(object)provider_factory()),
        action_descriptor
      );
    }

    private void RegisterUploadDocumentAsAsync<TProvider>(Func<TProvider> provider_factory, ActionDescription action_descriptor)
      where TProvider : class, IActionProvider
    {
      // Same wrapping for uploads: the stored descriptor's InterfaceType is IAsyncUploadDocument,
      // so CreateInstance<IUploadDocument>() on it throws.
      RegisterTypeCore<IAsyncUploadDocument, AsyncUploadDocumentAdapter>(
        () => new AsyncUploadDocumentAdapter((IUploadDocument)(object)provider_factory()),
        action_descriptor
      );
    }


    private void RegisterTypeCore<TAction, TProvider>(Func<TProvider> provider_factory, ActionDescription action_descriptor)
      where TAction : IActionProvider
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

      if (!_actionTypesMap.ContainsKey(typeof(TAction)))
      {
        throw new ArgumentException($"Action type '{typeof(TAction).Name}' is not supported", nameof(provider_factory));
      }

      // Example: registering under ITableQuery stores ClientActionTypes.TableQuery with
      // InterfaceType ITableQuery.
      var action_type = _actionTypesMap[typeof(TAction)];
      var action_descriptor_instance = new ActionDescriptor<TAction>(action_descriptor, action_type, provider_factory);

      Items.Add(action_descriptor_instance);
    }
  }
}
