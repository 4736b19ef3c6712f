/*
 * Over HTTP against the started app, a signed-in user saves the in-tray summary settings and reads
 * the account back. The repeated intrayDays query parameters must all be kept.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace WebApps.Web.Tests;

/// <summary>The account API (012) on the started app, over HTTP, for a signed-in user.</summary>
[Collection("Web app")]
public class AccountApiTests(WebApp app)
{
    [Fact]
    public async Task The_in_tray_days_a_user_saves_are_read_back()
    {
        var (user, _) = await RunUsers.SignedIn(app, "intray-days", "Intray-Pass-1");
        using (user)
        {
            Assert.Equal(HttpStatusCode.OK, (await user.PostAsync("/api/account/intraySummary?intrayTime=09:00&intrayDays=1&intrayDays=5", null)).StatusCode);
            var account = JObject.Parse(await user.GetStringAsync("/api/account"));
            // The sequence is compared in order, so the days must come back as 1 then 5, as they
            // were posted.
            Assert.Equal(new[] { "1", "5" }, account["intrayDays"]!.Values<string>());
        }
    }
}
