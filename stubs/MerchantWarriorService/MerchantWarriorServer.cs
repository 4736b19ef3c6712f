// Stand-in for the Merchant Warrior token payments API, which cannot be reached from here. It serves the one call
// 229's connector makes, on 127.0.0.1: POST /token/?merchantUUID=&apiKey=&method=addCard&cardName=&cardNumber=
// &cardExpiryMonth=&cardExpiryYear=[&cardGlobal=&cardEmail=&cardContact=], answering the service's <mwResponse> XML.
// It is a billing service: a card is refused (responseCode 1, "Card declined") unless the test's own call
// (AcceptCards) lets the vault take cards; an accepted card is kept, with a new card ID, in Cards. An unknown
// merchant UUID or API key gets responseCode -2, an unknown method -3.
// It also serves the payment calls of 078's provider: POST /post/ with a form body (method=processCard or
// addRecurringBill, merchantUUID, apiKey, the payframe token and the transaction/bill fields). Every payment is
// declined (responseCode 1) unless the test's own call (ApprovePayments) lets them through; each is kept in Payments.
using System.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.MerchantWarriorService;

public sealed class MerchantWarriorServer : IAsyncDisposable
{
    public record StoredCard(string CardId, string CardName, string CardNumber, string ExpiryMonth, string ExpiryYear, bool Global, string? Email);

    private readonly WebApplication _app;
    private bool _accept_cards;
    private bool _approve_payments;

    public List<Dictionary<string, string>> Payments { get; } = new();

    /// <summary>Lets payments through; until a test calls it every charge and bill is declined.</summary>
    public void ApprovePayments() => _approve_payments = true;

    public string MerchantUuid { get; }

    public string ApiKey { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public List<StoredCard> Cards { get; } = new();

    /// <summary>Lets the vault take cards; until a test calls it every card is declined.</summary>
    public void AcceptCards() => _accept_cards = true;

    private MerchantWarriorServer(string merchant_uuid, string api_key)
    {
        MerchantUuid = merchant_uuid;
        ApiKey = api_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost("/token/", (HttpContext c) => Token(c.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString())));
        _app.MapPost("/post/", async (HttpRequest request) => Post((await request.ReadFormAsync()).ToDictionary(q => q.Key, q => q.Value.ToString())));
    }

    private IResult Token(Dictionary<string, string> query)
    {
        if (query.GetValueOrDefault("merchantUUID") != MerchantUuid || query.GetValueOrDefault("apiKey") != ApiKey)
        {
            return Response(-2, "Invalid merchant UUID or API key");
        }
        if (query.GetValueOrDefault("method") != "addCard")
        {
            return Response(-3, "Unknown method");
        }
        if (!_accept_cards)
        {
            return Response(1, "Card declined");
        }
        var number = query.GetValueOrDefault("cardNumber") ?? string.Empty;
        var card = new StoredCard($"CARD{Cards.Count + 1:D6}", query.GetValueOrDefault("cardName") ?? string.Empty, number,
            query.GetValueOrDefault("cardExpiryMonth") ?? string.Empty, query.GetValueOrDefault("cardExpiryYear") ?? string.Empty,
            query.GetValueOrDefault("cardGlobal") == "1", query.GetValueOrDefault("cardEmail"));
        lock (Cards) Cards.Add(card);
        var masked = number.Length > 4 ? new string('X', number.Length - 4) + number[^4..] : number;
        return Response(0, "Operation successful",
            $"<cardID>{card.CardId}</cardID><cardKey>{Guid.NewGuid():N}</cardKey><ivrCardID>{Cards.Count}</ivrCardID><cardNumber>{masked}</cardNumber>");
    }

    private IResult Post(Dictionary<string, string> form)
    {
        if (form.GetValueOrDefault("merchantUUID") != MerchantUuid || form.GetValueOrDefault("apiKey") != ApiKey)
        {
            return Response(-2, "Invalid merchant UUID or API key");
        }
        var method = form.GetValueOrDefault("method");
        if (method is not ("processCard" or "addRecurringBill"))
        {
            return Response(-3, "Unknown method");
        }
        int number;
        lock (Payments) { Payments.Add(form); number = Payments.Count; }
        if (!_approve_payments)
        {
            return Response(1, "Transaction declined");
        }
        return method == "processCard"
            ? Response(0, "Transaction approved", $"<transactionID>TX{number:D6}</transactionID><authCode>{number:D6}</authCode>")
            : Response(0, "Recurring bill added", $"<billID>BILL{number:D6}</billID>");
    }

    private static IResult Response(int code, string message, string rest = "") =>
        Results.Content($"<?xml version=\"1.0\" encoding=\"UTF-8\"?><mwResponse><responseCode>{code}</responseCode><responseMessage>{SecurityElement.Escape(message)}</responseMessage>{rest}</mwResponse>", "text/xml");

    public static async Task<MerchantWarriorServer> StartAsync(string merchant_uuid, string api_key)
    {
        var server = new MerchantWarriorServer(merchant_uuid, api_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
