/*
 * Filter and response shapes for the user audit log. The filter carries a search term and a sort
 * string. The response returns one page of login entries with the total count and page size, so
 * callers can page through the log.
 */
namespace PriraTor.WebApps.Administration.API.Models.UserAudit
{
    public class GetUserAuditLogFilter
    {
        public string Term { get; set; }
        public string Sort { get; set; }
    }

    public class GetUserAuditLogResponse
    {
        public List<UserLoginLogModel> Logs { get; set; } = new List<UserLoginLogModel>();

        public int TotalCount { get; set; }

        public int PageSize { get; set; }
    }

    public class UserLoginLogModel
    {
        public Guid? ProfileId { get; set; }
        public string Action { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string Status { get; set; }
        public string IpAddress { get; set; }
        public string UserAgent { get; set; }
        public DateTimeOffset LoginDateTime { get; set; }
    }
}
