/*
 * Registers four actions with the host: browse, property lookup, search and upload. Each comes
 * with a factory lambda that builds a new action around the shared IApiClientFactory, so every
 * action creates its API clients through the connector.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service;

internal class RegisterActions
{
    private readonly IApiClientFactory _clientFactory;

    public RegisterActions(IApiClientFactory client_factory)
    {
        _clientFactory = client_factory;
    }

    public void Register(IConnectorActions actions)
    {
        // Each action is registered under its SDK interface with an id, a display name and, here,
        // a description. The lambda defers construction, and each call builds a separate instance.
        actions.RegisterType<Sdk.Service.Actions.IBrowse, DocumentAndFolderBrowse>(
            () => new DocumentAndFolderBrowse(_clientFactory),
            new ActionDescription(
                "DocumentAndFolder",
                "Browse Documents and Folders",
                    "Browse for a document, file or folder."));

        actions.RegisterType<Sdk.Service.Actions.ILookup, LookupObjectProperties>(
            () => new LookupObjectProperties(_clientFactory),
            new ActionDescription(
                "LookupObjectProperties",
                "Lookup Object Properties",
                "Lookup object properties."));

        // The search and upload registrations supply only an id and a display name, with no
        // description text.
        actions.RegisterType<Sdk.Service.Actions.ISearch, ObjectSearch>(
            () => new ObjectSearch(_clientFactory),
            new ActionDescription(
                "ObjectSearch",
                "Search Objects"));

        actions.RegisterType<Sdk.Service.Actions.IUpload, DocumentUpload>(
            () => new DocumentUpload(_clientFactory),
            new ActionDescription(
                "DocumentUpload",
                "Document Upload"));
    }
}
