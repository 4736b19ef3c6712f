// Stand-in for the Blackbaud Merchant Services payments API (SKY API payments/v1), which cannot be reached from here.
// It serves the calls 158's PaymentsHttpClient makes for 238's connector, on 127.0.0.1 under /payments/v1/:
// GET paymentconfigurations lists the payment configurations it holds; POST transactions charges a card or direct
// debit account on one of them and answers the transaction's id and token. As a billing service it declines every
// transaction until a test's own call accepts payments (AcceptPayments); a declined or refused call gets the API's
// error array. A call without the bearer token and subscription key it was started with gets 401.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.BlackbaudPaymentsService;

public sealed class BlackbaudPaymentsServer : IAsyncDisposable
{
    public record PaymentConfiguration(string Id, string Name, string Currency);

    public record Transaction(string Id, string Token, string PaymentConfigurationId, int Amount, JsonObject Request);

    private readonly List<PaymentConfiguration> _configurations = new();
    private readonly WebApplication _app;
    private readonly string _access_token;
    private readonly string _subscription_key;
    private bool _accept_payments;

    /// <summary>The address the client is pointed at (ends in /payments/v1/).</summary>
    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    public List<Transaction> Transactions { get; } = new();

    private BlackbaudPaymentsServer(string access_token, string subscription_key)
    {
        _access_token = access_token;
        _subscription_key = subscription_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/payments/v1/paymentconfigurations", (HttpContext c) => Authorised(c, _ =>
        {
            var value = new JsonArray(_configurations.Select(p => (JsonNode)new JsonObject
            {
                ["id"] = p.Id, ["name"] = p.Name, ["currency"] = p.Currency, ["active"] = true, ["process_mode"] = "Test",
            }).ToArray());
            return Results.Json(new JsonObject { ["count"] = _configurations.Count, ["value"] = value });
        }));
        _app.MapPost("/payments/v1/transactions", (HttpContext c) => Authorised(c, body =>
        {
            string? configuration_id = (string?)body["payment_configuration_id"];
            if (_configurations.All(p => p.Id != configuration_id))
            {
                return Error(400, "InvalidPaymentConfiguration", "400100", $"Payment configuration '{configuration_id}' does not exist.");
            }
            int amount = (int?)body["amount"] ?? 0;
            if (amount <= 0)
            {
                return Error(400, "InvalidAmount", "400200", "Amount must be greater than zero.");
            }
            bool card = body["credit_card"] is not null || body["card_token"] is not null;
            bool direct_debit = body["direct_debit_account_info"] is not null || body["direct_debit_account_token"] is not null;
            if (card == direct_debit)
            {
                return Error(400, "InvalidPaymentMethod", "400300", "Exactly one card or direct debit account is required.");
            }
            if (!_accept_payments)
            {
                return Error(400, "TransactionDeclined", "400900", "The transaction was declined.");
            }
            var transaction = new Transaction(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), configuration_id!, amount, body.AsObject());
            lock (Transactions) Transactions.Add(transaction);
            return Results.Json(new JsonObject
            {
                ["id"] = transaction.Id, ["token"] = transaction.Token, ["transaction_date"] = DateTimeOffset.UtcNow.ToString("O"),
            });
        }));
    }

    public void Add(PaymentConfiguration configuration) => _configurations.Add(configuration);

    /// <summary>From now on transactions are approved (a test's own call; the service declines them until then).</summary>
    public void AcceptPayments() => _accept_payments = true;

    private static IResult Error(int status, string name, string code, string message) =>
        Results.Json(new JsonArray(new JsonObject { ["error_name"] = name, ["error_code"] = code, ["message"] = message, ["raw_message"] = message }), statusCode: status);

    private IResult Authorised(HttpContext context, Func<JsonNode, IResult> answer)
    {
        lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path);
        if (context.Request.Headers.Authorization != "Bearer " + _access_token
            || context.Request.Headers["bb-api-subscription-key"] != _subscription_key)
        {
            return Error(401, "Unauthorized", "401", "Access denied due to invalid subscription key or token.");
        }
        JsonNode body = new JsonObject();
        if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
        {
            using var reader = new StreamReader(context.Request.Body);
            body = JsonNode.Parse(reader.ReadToEndAsync().GetAwaiter().GetResult()) ?? body;
        }
        return answer(body);
    }

    public static async Task<BlackbaudPaymentsServer> StartAsync(string access_token, string subscription_key)
    {
        var server = new BlackbaudPaymentsServer(access_token, subscription_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First() + "/payments/v1/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
