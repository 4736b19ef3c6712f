/*
 * User search request, listing search types and a filter, and each matching result, including the
 * value used to fill the field.
 */
namespace PriraTor.WebApps.Web.Models.Fields
{
    public class UserSearchPayload
    {
        public string[] SearchTypes { get; set; }

        public string Filter { get; set; }
    }

    public class UserSearchResultModel
    {
        public string Type { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string PopulateValue { get; set; }
    }
}
