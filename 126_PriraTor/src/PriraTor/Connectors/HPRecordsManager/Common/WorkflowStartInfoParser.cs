using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.HPRecordsManager.Forms;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.HPRecordsManager.Common;

internal static class WorkflowStartInfoParser
{
    /// <summary>
    /// Expects "template || title || assignee uri", with the spaces around "||" optional. A missing
    /// title becomes null, a missing assignee gives no assignee, and a missing or blank template
    /// throws.
    /// </summary>
    public static WorkflowStartInfo ParseFromString(IContext context, IRecordsManagerClient client, string input_value)
    {
        if (String.IsNullOrEmpty(input_value))
        {
            throw new ArgumentNullException(nameof(input_value));
        }

        var parts = Regex.Split(input_value, " ?\\|\\| ?");
        
        var info = new WorkflowStartInfo
        {
            Template = ResolveTemplateFromName(context, client, parts.ElementAtOrDefault(0)),
            Title = parts.ElementAtOrDefault(1),
            NextAssignee = ResolveNextAssigneeFromName(context, client, parts.ElementAtOrDefault(2))
        };

        return info;
    }

    public static List<WorkflowStartInfo> ParseAllFromString(IContext context, IRecordsManagerClient client, string input_value)
    {
        // Entries are separated by "|||"; blank ones are skipped, and an entry that fails to parse
        // is logged and left out rather than failing the whole list.
        var parts = Regex.Split(input_value ?? "", " ?\\|\\|\\| ?").Where(part => !String.IsNullOrWhiteSpace(part));

        List<WorkflowStartInfo> infos = new List<WorkflowStartInfo>();

        foreach (var item in parts)
        {
            try
            {
                var info = ParseFromString(context, client, item);
                
                infos.Add(info);
            }
            catch(Exception ex)
            {
                context.Logger.LogWarning($"Parse workflow start info '{item}' failed - {ex.Message}");
            }
        }

        return infos;
    }

    private static IWorkflowTemplateInfo ResolveTemplateFromName(IContext context, IRecordsManagerClient client, string input_value)
    {
        if (String.IsNullOrWhiteSpace(input_value))
        {
            throw new ArgumentException($"Template name '{input_value}' is not valid", nameof(input_value));
        }

        context.Logger.LogInformation($"Resolving workflow template by name '{input_value}'");
        return client.GetWorkflowTemplate(input_value);
    }

    private static ILocationInfo ResolveNextAssigneeFromName(IContext context, IRecordsManagerClient client, string input_value)
    {
        if (!String.IsNullOrWhiteSpace(input_value))
        {
            // The assignee is given as a numeric location URI, not a name; a non-integer value
            // throws.
            if (!int.TryParse(input_value, out int uri))
            {
                throw new ArgumentException($"Next assignee uri '{input_value}' is not valid", nameof(input_value));
            }
        
            context.Logger.LogInformation($"Resolving next assignee by name '{input_value}'");
            return client.GetLocationByUri(uri);
        }

        return null;
    }

    /// <summary>
    /// Produces the form ParseFromString reads; with no assignee it ends in "|| " and an empty
    /// value.
    /// </summary>
    public static string FormatAsString(WorkflowStartInfo selection)
    {
        return 
            String.Format("{0} || {1} || {2}",
                selection.Template.Name,
                selection.Title,
                selection.NextAssignee?.Uri);
    }

    public static string FormatAllAsString(List<WorkflowStartInfo> selections)
    {
        // Entries are joined with "|||" and no spaces, which the optional spaces in the split
        // pattern accept.
        return String.Join("|||", selections.Select(item => String.Format("{0} || {1} || {2}", item.Template.Name, item.Title, item.NextAssignee?.Uri)));
    }
}
