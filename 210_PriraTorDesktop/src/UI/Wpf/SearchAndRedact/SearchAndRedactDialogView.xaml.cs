/*
 * Three immutable display items for the search-and-redact dialog. Each pairs a label with the
 * value it stands for: a connector and action id pair, a redaction colour, or a page choice. The
 * values are set once in the constructor and read through get-only properties.
 */
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Contracts;
using Microsoft.Extensions.Logging;
using MediatR;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact;

class ConnectorActionItem
{
    public string ConnectorId { get; }
    public string ActionId { get; }
    public string DisplayName { get; }

    public ConnectorActionItem(string connector_id, string action_id, string display_name)
    {
        ConnectorId = connector_id;
        ActionId    = action_id;
        DisplayName = display_name;
    }
}

class SearchAndRedactColourItem
{
    public string Name { get; }
    public RedactColour Value { get; }

    public SearchAndRedactColourItem(string name, RedactColour value)
    {
        Name  = name;
        Value = value;
    }
}

class SearchAndRedactPageItem
{
    public string Name { get; }
    public RedactPages Value { get; }

    public SearchAndRedactPageItem(string name, RedactPages value)
    {
        Name  = name;
        Value = value;
    }
}
