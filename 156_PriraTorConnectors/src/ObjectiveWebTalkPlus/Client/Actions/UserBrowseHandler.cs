/*
 * Opens the shared group and user browse form restricted to users, passing through the caller's
 * form position and parent group, and returns the form's result together with the chosen user,
 * requested as an object ID and name string.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;
using ObjectiveCommon = PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using ObjectiveUiForms = PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal class UserBrowseHandler : IMemberBrowseHandler
    {
        public (ActionResult, string) ShowDialog(IContext context, EcmHttpClient client, MemberBrowseSettings browse_settings)
        {
            var browse_form_settings = new ObjectiveUiForms.Settings.GroupUserBrowseFormSettings
            {
                BrowseMode = ObjectiveUiForms.Settings.GroupUserBrowseModeEnum.UsersOnly,
                FormPosition = browse_settings.FormPosition,
                ParentGroupId = browse_settings.ParentGroupId
            };
            // Both values are passed back unchanged with no check here, so callers must test
            // browse_result before relying on user_id.
            var (browse_result, user_id) = ObjectiveCommon.ObjectiveHelper.ShowObjectiveGroupUserBrowseForm(context, client, browse_form_settings, ObjectiveCommon.ReturnValueTypeEnum.ObjectIdNameString);
            return (browse_result, user_id);
        }
    }
}
