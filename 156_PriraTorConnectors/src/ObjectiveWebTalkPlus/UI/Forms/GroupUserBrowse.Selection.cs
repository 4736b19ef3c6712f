/*
 * Holds the id and displayed name of the group or user the browse dialog returns.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;
internal record GroupUserBrowseSelection(string Id, string Name);
