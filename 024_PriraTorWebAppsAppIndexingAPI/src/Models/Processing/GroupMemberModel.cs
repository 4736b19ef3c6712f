/*
 * Member of a group with string id, name and an enabled flag.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models.Processing
{
    public class GroupMemberModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
    }
}
