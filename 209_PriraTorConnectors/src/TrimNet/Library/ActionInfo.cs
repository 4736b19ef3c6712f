/*
 * Converts a TRIM.SDK action definition into a plain object holding the action name and its
 * assignee as a LocationInfo. A null action gives null, and a null assignee leaves RespLocation
 * null.
 */
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class ActionInfo
    {
        internal static ActionInfo? FromActionDef(ActionDef? action)
        {
            if (action == null)
            {
                return null;
            }

            var action_info = new ActionInfo
            {
                ActionName = action.ActionName,
                RespLocation = LocationInfo.FromLocation(action.Assignee),
            };

            return action_info;
        }

        public string ActionName { get; set; }

        public LocationInfo RespLocation { get; set; }
    }
}
