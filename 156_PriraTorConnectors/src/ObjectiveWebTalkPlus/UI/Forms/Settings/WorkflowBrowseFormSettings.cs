using System.Collections.Generic;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

/// <summary>
/// Record of workflow browse form options; the property cannot be reassigned, but the list it holds
/// can still change.
/// </summary>
internal record WorkflowBrowseFormSettings
{
	public WindowPosition FormPosition{ get; init; }
	public IList<string> WorkflowObjectTypes{ get; init; }
}
