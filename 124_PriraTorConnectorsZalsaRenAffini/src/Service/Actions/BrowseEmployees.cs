/*
 * Presents Affinity employees as a two-level browse tree: a fixed, non-selectable root with one
 * selectable leaf per employee. GetChildrenAsync reads the Max Results setting, asks the shared
 * Connector for a client limited to that count, lists the employees and turns each into a leaf
 * node. Each leaf's id is the employee's NetworkId, and its name, phone, active flag, department
 * and branch become columns.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Service.Actions;

internal class BrowseEmployees : IBrowse
{
    private Connector _connector;

    public BrowseEmployees(Connector connector)
    {
        _connector = connector;
    }
    /// <summary>
    /// The definitions come from BrowseSettingsManager, so this browser and the document-type
    /// browser share the Max Results option.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        return BrowseSettingsManager.SettingDefinitions(context, search_settings);
    }

    /// <summary>
    /// node_id is not consulted, so every call yields the same "employees" root container with no
    /// properties.
    /// </summary>
    public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id,
        CancellationToken cancellation_token)
    {
        var properties = new List<NodeProperty>();

        var node = new BrowseNode
        {
            Id = "employees",
            Name = "Employees",
            CanSelect = false,
            IsContainer = true,
            HasChildren = true
        };

        return Task.FromResult(new GetNodeResult(StatusCodes.Ok, properties, node));
    }

    public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id,
        CancellationToken cancellation_token)
    {
        var settings = BrowseSettingsManager.LoadSettings(browse_settings);

        // The status code is checked before the client is used; on failure the connector's message
        // is passed straight back.
        var statusCode = _connector.CreateClient(context, connection_settings, out AffinityClient? client, out string? message, settings.MaxResults);

        if (statusCode != StatusCodes.Ok)
        {
            return new GetChildrenResult(statusCode, message);
        }

        // No request object is passed, so the limit applies only through the client configured
        // above.
        var result = await client!.ListEmployeesAsync<BasePaginatedRequest>(null).ConfigureAwait(false);

        // Every failed call maps to ConnectionFailed, whatever the underlying cause, with the
        // client's error text.
        if (result.Success == false)
        {
            return new GetChildrenResult(StatusCodes.ConnectionFailed, result.ErrorMessage);
        }

        // Both Value and Items are null-checked, so a missing list gives a null node list under an
        // Ok status instead of an exception.
        var nodes = result.Value?.Items?.Select(MakeBrowseNode).ToList();

        // Each key must match one in MakeBrowseNode's Properties dictionary. Active is declared as
        // a string column because the employee's Active value is stored as a string.
        var properties = new List<NodeProperty>
        {
            new ("Name", "Name", NodePropertyTypes.String128),
            new ("Phone", "Phone", NodePropertyTypes.String128),
            new ("Active", "Active", NodePropertyTypes.String128),
            new ("Department", "Department", NodePropertyTypes.String128),
            new ("Branch", "Branch", NodePropertyTypes.String128)
        };

        return new GetChildrenResult(StatusCodes.Ok, properties, nodes);
    }

    /// <summary>
    /// NetworkId, not the display name, becomes the node id, so a selection refers to the employee
    /// by that identifier.
    /// </summary>
    private BrowseNode MakeBrowseNode(Employee employee)
    {
        return new BrowseNode
        {
            Id = employee.NetworkId,
            Name = employee.Name,
            CanSelect = true,
            IsContainer = false,
            HasChildren = false,
            Properties = new Dictionary<string, string>
            {
                { "Name", employee.Name},
                { "Phone", employee.Phone},
                { "Active", employee.Active},
                { "Department", employee.Department},
                { "Branch", employee.Branch}
            }
        };
    }
}
