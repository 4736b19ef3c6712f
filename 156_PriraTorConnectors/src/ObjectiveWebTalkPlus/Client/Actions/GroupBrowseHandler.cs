/*
 * Opens the Objective group/user browse form limited to groups, passing on the caller's form
 * position and parent group, and returns the picked item as an object id and name string.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

internal class GroupBrowseHandler : IMemberBrowseHandler
{
    public (ActionResult, string) ShowDialog(IContext context, EcmHttpClient client,
        MemberBrowseSettings browse_settings)
    {
        var form_settings = new GroupUserBrowseFormSettings
        {
            BrowseMode = GroupUserBrowseModeEnum.GroupsOnly,
            FormPosition = browse_settings.FormPosition,
            ParentGroupId = browse_settings.ParentGroupId
        };

        // The helper's result pair is returned unchanged, so cancel and error handling stays with
        // the caller.
        return ObjectiveHelper.ShowObjectiveGroupUserBrowseForm(context, client, form_settings,
            ReturnValueTypeEnum.ObjectIdNameString);
    }
}
