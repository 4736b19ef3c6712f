/*
 * Defines the two browse object kinds used by the Outlook browse window, mailbox and folder; a
 * constructor called with no definitions registers both as defaults.
 */
using System.Linq;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI;

public class BrowseTypes : BrowseObjectDefinitions
{
    public static readonly BrowseObjectDefinition MAILBOX = new BrowseObjectDefinition("Mailbox");
    public static readonly BrowseObjectDefinition FOLDER = new BrowseObjectDefinition("Folder");

    public BrowseTypes(params IBrowseObjectDefinition[] args) : base(args)
    {
        if (!args.Any())
        {
            Add(MAILBOX);
            Add(FOLDER);
        }
    }
}
