/*
 * Limits a member browse to groups, users, or both.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;

public enum GroupUserBrowseModeEnum
{
    GroupsOnly,
    UsersOnly,
    Both
}
