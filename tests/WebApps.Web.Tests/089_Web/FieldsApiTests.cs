using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WebApps.Web.Tests;

/// <summary>The fields API (089's FieldsController, api/pages/{pageId}/fields) over HTTP, on pages an administrator made
/// through the administration API.</summary>
[Collection("Web app")]
public class FieldsApiTests(WebApp app)
{
    [Fact]
    public async Task A_forms_page_s_metadata_lists_each_of_its_custom_fields_by_kind()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""
                {"id":"fields-api-order","name":"Order","fields":[
                  {"type":"custom","id":"customer","name":"Customer","display":"text"},
                  {"type":"custom","id":"size","name":"Size","display":"dropdown","values":"S;M;L"},
                  {"type":"custom","id":"extras","name":"Extras","display":"check","values":"Bag;Card"}]}
                """))).StatusCode);

            var metadata = await admin.GetAsync("/api/pages/fields-api-order/fields/metadata");
            Assert.Equal(HttpStatusCode.OK, metadata.StatusCode);
            var definitions = JArray.Parse(await metadata.Content.ReadAsStringAsync());
            Assert.Equal(new[] { ("customer", "single", null), ("size", "single", null), ("extras", "collection", "value") },
                definitions.Select(d => ((string?)d["id"], (string?)d["type"], (string?)d["member"]?["id"])));
        }
    }

    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");
}
