/*
 * Name and id of a user, both plain strings.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class IndexingUserModel
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
