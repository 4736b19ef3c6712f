/*
 * Group settings for a page: its members, a move-items flag and a control name.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class GroupModel
    {
        public bool CanMoveItems { get; set; }
        public GroupMemberModel[] Members { get; set; }
        public string ControlName { get; set; }
    }
}
