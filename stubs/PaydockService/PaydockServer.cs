// Stand-in for the Paydock payments API (v1), which cannot be reached from here. It serves the calls 128's connector
// makes through its client library, on 127.0.0.1: GET v1/gateways lists the gateways it holds; POST v1/customers adds
// a customer with one card (payment source) on a gateway it holds; POST v1/vault/payment_sources adds a card to the
// vault and answers its token. As a billing service it declines every card until a test's own call accepts cards
// (AcceptCards). A call without the secret key it was started with gets 403.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.PaydockService;

public sealed class PaydockServer : IAsyncDisposable
{
    public record Gateway(string Id, string Name, string Type);

    public record Card(string Id, string GatewayId, string CardName, string Last4, string ExpireMonth, string ExpireYear);

    public record Customer(string Id, string FirstName, string LastName, string Email, string Reference, Card Card);

    private readonly List<Gateway> _gateways = new();
    private readonly WebApplication _app;
    private readonly string _secret_key;
    private bool _accept_cards;

    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    public List<Customer> Customers { get; } = new();

    public List<(string Token, Card Card)> Vault { get; } = new();

    private PaydockServer(string secret_key)
    {
        _secret_key = secret_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/v1/gateways", (HttpContext c) => Authorised(c, _ =>
            Ok("gateway", new JsonArray(_gateways.Select(g => (JsonNode)new JsonObject { ["_id"] = g.Id, ["name"] = g.Name, ["type"] = g.Type }).ToArray()))));
        _app.MapPost("/v1/customers", (HttpContext c) => Authorised(c, body =>
        {
            var source = body["payment_source"];
            string? gateway_id = (string?)source?["gateway_id"];
            if (source is null || _gateways.All(g => g.Id != gateway_id))
            {
                return Error(400, "Gateway not found");
            }
            var (card, refusal) = TakeCard(source, gateway_id!);
            if (card is null)
            {
                return refusal!;
            }
            var customer = new Customer("cus_" + Guid.NewGuid().ToString("N")[..12], (string?)body["first_name"] ?? "", (string?)body["last_name"] ?? "",
                (string?)body["email"] ?? "", (string?)body["reference"] ?? "", card);
            lock (Customers) Customers.Add(customer);
            return Ok("customer", new JsonObject
            {
                ["_id"] = customer.Id,
                ["payment_sources"] = new JsonArray(new JsonObject { ["_id"] = card.Id, ["card_number_last4"] = card.Last4 })
            });
        }));
        _app.MapPost("/v1/vault/payment_sources", (HttpContext c) => Authorised(c, body =>
        {
            var (card, refusal) = TakeCard(body, "");
            if (card is null)
            {
                return refusal!;
            }
            string token = "vt_" + Guid.NewGuid().ToString("N")[..16];
            lock (Vault) Vault.Add((token, card));
            return Ok("payment_source", new JsonObject { ["vault_token"] = token, ["card_number_last4"] = card.Last4 });
        }));
    }

    public void Add(Gateway gateway) => _gateways.Add(gateway);

    /// <summary>From now on cards are accepted (a test's own call; the service declines cards until then).</summary>
    public void AcceptCards() => _accept_cards = true;

    private (Card? Card, IResult? Refusal) TakeCard(JsonNode source, string gateway_id)
    {
        string number = (string?)source["card_number"] ?? "";
        if (number.Length is < 13 or > 16 || !number.All(char.IsAsciiDigit))
        {
            return (null, Error(400, "Card number is invalid"));
        }
        if (!_accept_cards)
        {
            return (null, Error(402, "Card declined"));
        }
        return (new Card("ps_" + Guid.NewGuid().ToString("N")[..12], gateway_id, (string?)source["card_name"] ?? "", number[^4..],
            (string?)source["expire_month"] ?? "", (string?)source["expire_year"] ?? ""), null);
    }

    private static IResult Ok(string type, JsonNode data) =>
        Results.Json(new JsonObject { ["status"] = 200, ["resource"] = new JsonObject { ["type"] = type, ["data"] = data } });

    private static IResult Error(int status, string message) =>
        Results.Json(new JsonObject { ["status"] = status, ["error"] = new JsonObject { ["message"] = message } }, statusCode: status);

    private IResult Authorised(HttpContext context, Func<JsonNode, IResult> answer)
    {
        lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path);
        if (context.Request.Headers["x-user-secret-key"] != _secret_key)
        {
            return Error(403, "Access forbidden");
        }
        JsonNode body = new JsonObject();
        if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
        {
            using var reader = new StreamReader(context.Request.Body);
            body = JsonNode.Parse(reader.ReadToEndAsync().GetAwaiter().GetResult()) ?? body;
        }
        return answer(body);
    }

    public static async Task<PaydockServer> StartAsync(string secret_key)
    {
        var server = new PaydockServer(secret_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
