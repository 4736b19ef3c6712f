using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NodaTime;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Response;

namespace Foundation.Tests.AuthorityServerContracts;

public class ContractsTests
{
    [Fact]
    public void A_conflict_answer_carries_its_code_and_the_stored_item()
    {
        var stored = new GridProfile { Name = "stored" };
        var answer = WebApiResult<GridProfile>.Conflict(stored, ErrorCodes.ConcurrentModification, "changed elsewhere");

        Assert.False(answer.ok);
        Assert.Same(stored, answer.result);
        Assert.Equal("CONCURRENT_MODIFICATION", answer.ErrorCode);
        Assert.Null(WebApiResult.Failure("x").ErrorCode);
    }

    [Fact]
    public void A_cloned_meta_is_independent_of_its_source()
    {
        var meta = new PrimaryMetaSettings { Uid = "1", CreatedBy = "a", CreatedTime = Instant.FromUnixTimeSeconds(10) };
        var clone = meta.Clone();
        clone.CreatedBy = "b";
        clone.CreatedTime = Instant.FromUnixTimeSeconds(20);

        Assert.Equal("a", meta.CreatedBy);
        Assert.Equal(Instant.FromUnixTimeSeconds(10), meta.CreatedTime);
        Assert.Equal("1", clone.Uid);
    }

    [Fact]
    public void CurrentUser_serialises_with_the_fixed_json_names()
    {
        var json = JObject.Parse(JsonConvert.SerializeObject(new CurrentUser { DisplayName = "Admin", Claims = new List<Claim>() }));

        Assert.Equal("Admin", (string)json["displayName"]!);
        Assert.NotNull(json["claims"]);
    }
}
