/*
 * One member of a group: a string id, a name and an enabled flag.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class GroupMemberModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
