// Stand-in for the SKY API client library's General Ledger API (not served by any registry here): the account and
// project searches the Financial Edge NXT connectors (174, 249) make, over HTTP at generalledger/v1/.
namespace Blackbaud.SkyApi.GeneralLedger;

public class GeneralLedgerApi(HttpClient http_client) : ApiClientBase(http_client)
{
    private const string ROOT = "generalledger/v1/";

    public Task<ApiCollectionOfAccountDetail> SearchAccountsAsync(int? offset = null, int? limit = null, string? accountNumber = null, string? accountType = null,
        string? classification = null, DateTime? createdDateMax = null, DateTime? createdDateMin = null, string? description = null,
        CancellationToken cancellationToken = default) =>
        GetAsync<ApiCollectionOfAccountDetail>(Query(ROOT + "accounts", ("offset", offset), ("limit", limit), ("account_number", accountNumber),
            ("account_type", accountType), ("classification", classification), ("created_date_max", createdDateMax), ("created_date_min", createdDateMin),
            ("description", description)), cancellationToken);

    public Task<ApiCollectionOfProjectSummary> SearchProjectsAsync(int? offset = null, int? limit = null, string? search_text = null,
        CancellationToken cancellation_token = default) =>
        GetAsync<ApiCollectionOfProjectSummary>(Query(ROOT + "projects", ("offset", offset), ("limit", limit), ("search_text", search_text)), cancellation_token);
}

public class AccountDetail
{
    public int? AccountId { get; set; }
    public string? AccountNumber { get; set; }
    public string? Description { get; set; }
}

public class ApiCollectionOfAccountDetail
{
    public int? Count { get; set; }
    public List<AccountDetail> Value { get; set; } = [];
}

public class ProjectSummary
{
    public int? ProjectId { get; set; }
    public string? UiProjectId { get; set; }
    public string? Description { get; set; }
}

public class ApiCollectionOfProjectSummary
{
    public int? Count { get; set; }
    public List<ProjectSummary> Value { get; set; } = [];
}
