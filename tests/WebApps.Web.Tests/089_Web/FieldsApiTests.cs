/*
 * In each test an administrator creates a page through the administration API. The test then calls
 * one fields API endpoint for that page: metadata, lookup search, action visibility, user search,
 * placeholder filling or find-field search constraints. customerByCode writes a two-row SQLite
 * table over ODBC and registers a data source and a query over it, so the lookup and visibility
 * rules run a real query. Every test uses its own page id because all of them share one started
 * app.
 */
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
    public async Task A_forms_page_s_metadata_lists_each_of_its_custom_fields_and_its_single_text_box_lookup_by_kind()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The page ids and field ids here are the ones the metadata assertion below expects,
            // in the same order.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""
                {"id":"fields-api-order","name":"Order","fields":[
                  {"type":"custom","id":"customer","name":"Customer","display":"text"},
                  {"type":"custom","id":"size","name":"Size","display":"dropdown","values":"S;M;L"},
                  {"type":"custom","id":"extras","name":"Extras","display":"check","values":"Bag;Card"},
                  {"type":"lookup","id":"account","name":"Account","display":"singleTextbox"}]}
                """))).StatusCode);

            var metadata = await admin.GetAsync("/api/pages/fields-api-order/fields/metadata");
            Assert.Equal(HttpStatusCode.OK, metadata.StatusCode);
            var definitions = JArray.Parse(await metadata.Content.ReadAsStringAsync());
            // Text and dropdown fields hold one value, so they are "single". The check-box field
            // with its values list becomes a "collection" whose member id is "value". The
            // single-text-box lookup is also "single". The order follows the page's fields.
            Assert.Equal(new[] { ("customer", "single", null), ("size", "single", null), ("extras", "collection", "value"), ("account", "single", null) },
                definitions.Select(d => ((string?)d["id"], (string?)d["type"], (string?)d["member"]?["id"])));
        }
    }

    [Fact]
    public async Task A_lookup_field_s_search_answers_the_row_of_its_data_query_that_matches_the_posted_value()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var (source, query) = await customerByCode(admin, "lookup");
            // A $$ raw string, so {{source}} and {{query}} interpolate the ids that customerByCode
            // returned.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json($$"""
                {"id":"fields-api-lookup","name":"Customer","fields":[
                  {"type":"custom","id":"code","name":"Code","display":"text"},
                  {"type":"lookup","id":"customer","name":"Customer","display":"dropdown","provider":"System.Data.Odbc","dataSourceId":"{{source}}","dataQueryId":"{{query}}"}]}
                """))).StatusCode);

            // The posted code B2 fills the query's code slot, which selects the one row ('B2',
            // 'Bolt').
            var found = await admin.PostAsync("/api/pages/fields-api-lookup/fields/customer/lookup/search", json("""{"fields":{"code":"B2"}}"""));
            Assert.Equal(HttpStatusCode.OK, found.StatusCode);
            var row = Assert.Single(JObject.Parse(await found.Content.ReadAsStringAsync())["rows"]!);
            Assert.Equal(("B2", "Bolt"), ((string?)row["code"], (string?)row["name"]));
        }
    }

    [Fact]
    public async Task An_indexing_action_s_query_visibility_rule_shows_it_only_for_a_code_its_query_finds()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var (source, query) = await customerByCode(admin, "action");
            // New Guids on each run, so the action and the rule ids the URL names are unique.
            var actionId = Guid.NewGuid();
            var ruleId = Guid.NewGuid();
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/indexing/page", json($$$"""
                {"id":"fields-api-actions","name":"Customers","fields":[{"type":"custom","id":"code","name":"Code","display":"text"}],
                 "actions":[{"id":"{{{actionId}}}","name":"Approve","stages":[],"visibility":{"visibilityRules":[{"discriminator":"query","id":"{{{ruleId}}}",
                   "name":"Known customer","enabled":true,"provider":"System.Data.Odbc","dataSourceId":"{{{source}}}","dataQueryId":"{{{query}}}"}]}}]}
                """))).StatusCode);

            // B2 is in the table, so the query finds a row and the action shows. Z9 finds none.
            // The body is a bare JSON boolean, compared as text.
            foreach (var (code, shown) in new[] { ("B2", "true"), ("Z9", "false") })
            {
                var visible = await admin.PostAsync($"/api/pages/fields-api-actions/fields/action/{actionId}/queryVisibility?ruleId={ruleId}",
                    json($$$"""{"fields":{"code":"{{{code}}}"}}"""));
                Assert.Equal(HttpStatusCode.OK, visible.StatusCode);
                Assert.Equal(shown, await visible.Content.ReadAsStringAsync());
            }
        }
    }

    /// <summary>An ODBC data source over two customers in a SQLite database (Debian's SQLite ODBC driver) and a data
    /// query for the customer whose code the form's "code" field holds, made through the admin API.</summary>
    private async Task<(string Source, string Query)> customerByCode(HttpClient admin, string name)
    {
        // The database lives under the app's folder and is named after the caller, so the lookup
        // test and the action test each build their own.
        var database = Path.Combine(app.Folder, $"{name}-customers.db");
        // The table is created directly over ODBC, with the same connection string the data source
        // registered below uses.
        using (var connection = new System.Data.Odbc.OdbcConnection($"Driver=SQLite3;Database={database};"))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = "create table customers (code text, name text); insert into customers values ('A1', 'Acme'); insert into customers values ('B2', 'Bolt');";
            command.ExecuteNonQuery();
        }

        var source = JObject.Parse(await (await admin.PostAsync("/administration/connections/datasources",
            json($$"""{"name":"Customers {{name}}","description":"","connectionString":"Driver=SQLite3;Database={{database}};","type":"odbc"}"""))).Content.ReadAsStringAsync());
        // {{fields[\"code\"]}} stays literal in this $$$ string. It is the query's slot for the
        // form's code field.
        var query = JObject.Parse(await (await admin.PostAsync("/administration/connections/dataqueries",
            json($$$"""{"name":"Customer by code {{{name}}}","description":"","query":"select code, name from customers where code = {{fields[\"code\"]}}","type":"odbc"}"""))).Content.ReadAsStringAsync());
        // Both ids are read from the administration API's JSON responses.
        return ((string)source["id"]!, (string)query["id"]!);
    }

    [Fact]
    public async Task A_user_field_s_search_finds_a_user_by_name_with_the_value_its_info_type_fills_in()
    {
        // The user must exist before the search. Its name begins with the filter "fields-api-own".
        await RunUsers.Ensure(app, "fields-api-owner", "Owner-Pass-1");
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""
                {"id":"fields-api-users","name":"Owner","fields":[{"type":"user","id":"owner","name":"Owner","infoType":"email","userSearchMode":true}]}
                """))).StatusCode);

            var found = await admin.PostAsync("/api/pages/fields-api-users/fields/owner/user/search", json("""{"filter":"fields-api-own"}"""));
            Assert.Equal(HttpStatusCode.OK, found.StatusCode);
            var user = Assert.Single(JArray.Parse(await found.Content.ReadAsStringAsync()));
            // infoType "email" makes populateValue the user's email rather than the name.
            Assert.Equal(("fields-api-owner", "fields-api-owner@example.com"), ((string?)user["name"], (string?)user["populateValue"]));
        }
    }

    [Fact]
    public async Task A_field_s_placeholder_default_is_filled_from_the_posted_field_values()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // A plain raw string with no $, so the default's braces reach the page as its
            // template.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""
                {"id":"fields-api-placeholder","name":"Reference","fields":[
                  {"type":"custom","id":"code","name":"Code","display":"text"},
                  {"type":"custom","id":"reference","name":"Reference","display":"text","default":"REF-{{ fields[\"code\"] }}"}]}
                """))).StatusCode);

            var filled = await admin.PostAsync("/api/pages/fields-api-placeholder/fields/reference/placeholder/execute", json("""{"fields":{"code":"B2"}}"""));
            Assert.Equal(HttpStatusCode.OK, filled.StatusCode);
            // "REF-" followed by the posted code B2.
            Assert.Equal("REF-B2", (string?)JObject.Parse(await filled.Content.ReadAsStringAsync())["value"]);
        }
    }

    [Fact]
    public async Task A_find_field_s_default_search_constraints_are_filled_from_the_related_fields()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // With $$$$, only quadruple braces interpolate. The integration id is therefore a
            // random Guid, while {{ fields[\"client\"] }} stays the constraint's placeholder.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json($$$$"""
                {"id":"fields-api-find","name":"Matter","fields":[
                  {"type":"custom","id":"client","name":"Client","display":"text"},
                  {"type":"integration-find","id":"matter","name":"Matter","integrationId":"{{{{Guid.NewGuid()}}}}","browse":{"enabled":false,"display":{}},
                   "search":{"enabled":true,"actionId":"search","settings":[],"display":{"defaultConstraints":{"enabled":true,"type":"matters",
                     "constraints":[{"property":"client","operator":"equals","placeholder":"{{ fields[\"client\"] }}","hidden":true}]}}},
                   "value":{"type":"simple","simple":{"keyProperty":"id","nameProperty":"name"}}}]}
                """))).StatusCode);

            // Values are posted under relatedFields, not fields. Client C-7 fills the hidden
            // constraint's placeholder.
            var filled = await admin.PostAsync("/api/pages/fields-api-find/fields/matter/integration/search/constraints", json("""{"relatedFields":{"client":"C-7"}}"""));
            Assert.Equal(HttpStatusCode.OK, filled.StatusCode);
            var constraints = JObject.Parse(await filled.Content.ReadAsStringAsync());
            var condition = Assert.Single(constraints["conditions"]!);
            // The type, property, operator and hidden flag come from the page's
            // defaultConstraints. The value is the filled placeholder.
            Assert.Equal(("matters", "client", "equals", "C-7", true),
                ((string?)constraints["type"], (string?)condition["property"], (string?)condition["operator"], (string?)condition["value"], (bool)condition["hidden"]!));
        }
    }

    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");
}
