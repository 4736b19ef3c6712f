/*
 * Immutable record carrying a window position and a list of workflow object type strings; its
 * equality compares the list by reference.
 */
using PriraTor.Connectors.Sdk.UI;
using System.Collections.Generic;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal record WorkflowBrowseSettings
    {
        public WindowPosition FormPosition { get; init; }
        public IList<string> WorkflowObjectTypes { get; init; }
    }
}
