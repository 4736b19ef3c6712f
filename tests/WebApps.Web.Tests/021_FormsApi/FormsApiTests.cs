using System.Net;
using System.Security.Claims;
using System.Text;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.Authentication;

namespace WebApps.Web.Tests;

/// <summary>
/// The forms API (021) on the started app: over HTTP an unknown page gets its not-found answer and a known one the
/// unlicensed app's licence refusal; behind that check, a campaign is created through the mediator (051's command over
/// the forms store) and listed from the forms read model.
/// </summary>
[Collection("Web app")]
public class FormsApiTests(WebApp app)
{
    [Fact]
    public async Task A_campaign_created_on_a_forms_page_is_listed_and_over_HTTP_the_unlicensed_app_refuses()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page",
                new StringContent("""{"id":"forms-api-leave","name":"Leave","fields":[]}""", Encoding.UTF8, "application/json"))).StatusCode);
            var refused = await admin.GetAsync("/api/page/forms/forms-api-leave/management/campaigns");
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
            Assert.Equal("Module DFA unlicensed", (await refused.Content.ReadAsStringAsync()).Trim('"'));
        }

        await using var scope = RunUsers.AdminScope(app);
        var mediator = scope.Resolve<IMediator>();
        var campaignId = await mediator.Send(new CreateCampaignRequest("forms-api-leave", new CreateCampaignRequestPayload { Name = "Spring" }));
        Assert.NotEqual(Guid.Empty, campaignId);

        // The forms read model projects the stored events when the bus hands them on.
        for (var waited = 0; waited < 100; waited++)
        {
            await using var read = RunUsers.AdminScope(app);
            var campaigns = await read.Resolve<IMediator>().Send(new GetCampaignsRequest("forms-api-leave"));
            if (campaigns.Campaigns.Any(c => c.Id == campaignId))
                return;
            await Task.Delay(100);
        }
        Assert.Fail("The campaign never reached the forms read model");
    }

    [Fact]
    public async Task An_unknown_forms_page_gets_not_found()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync("/api/page/forms/no-such-page/management/campaigns")).StatusCode);
    }
}
