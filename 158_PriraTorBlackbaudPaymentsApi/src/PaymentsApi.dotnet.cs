/*
 * Holds the public surface of the payments client: two exception types, the session and
 * subscription contracts, the JSON request and response shapes, and PaymentsHttpClient.
 * PaymentsHttpClient resolves its base address and passes relative paths and request objects to
 * the HttpClientBase helpers, which serialise them with Newtonsoft using the JsonProperty names
 * declared here. When a call is built over an AuthorisationHandler, each request carries the
 * subscription's primary key and a bearer token from ISession, and a 401 triggers one
 * invalidate-and-retry. A failed response becomes an ApiErrorsException when its body parses as an
 * Error array, otherwise an ApiException carrying the reason phrase.
 */
namespace PriraTor.Blackbaud.PaymentsApi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;

    /// <summary>
    /// Because some APIs send back an array of errors.
    /// </summary>
    public class ApiErrorsException : ApiException
    {
        /// <summary>
        /// The same list that produced the message, as deserialised from the failed response body.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<Error> Errors { get; }

        /// <summary>
        /// The errors list is read inside the base-constructor call, so a null list throws
        /// ArgumentNullException. In ThrowErrorIfNotSuccessful that happens inside the try block,
        /// so a body of literal null ends up as a plain ApiException instead.
        /// </summary>
        public ApiErrorsException(
            System.Net.HttpStatusCode status_code, System.Collections.Generic.IReadOnlyList<Error> errors)
            : base(status_code, BuildExceptionMessage(errors))
        {
            Errors = errors;
        }

        /// <summary>
        /// One line per error, e.g. code E1, name Declined and message "No funds" give "[E1]
        /// Declined - No funds". An empty list gives an empty message.
        /// </summary>
        private static string BuildExceptionMessage(
            System.Collections.Generic.IReadOnlyList<Error> errors)
        {
            return string.Join(
                Environment.NewLine,
                errors.Select(e => $"[{e.ErrorCode}] {e.ErrorName} - {e.Message}"));
        }
    }

    /// <summary>
    /// General use API exception at the HTTP request level.
    /// </summary>
    public class ApiException : Exception
    {
        public System.Net.HttpStatusCode StatusCode { get; }

        /// <summary>
        /// On the fallback path the message is the response's reason phrase, not any body text.
        /// </summary>
        public ApiException(System.Net.HttpStatusCode status_code, string message)
            : base(message)
        {
            StatusCode = status_code;
        }
    }

    /// <summary>
    /// The API subscription.
    /// </summary>
    public interface IApiSubscription
    {
        /// <summary>
        /// The primary subscription key.
        /// </summary>
        string PrimaryKey { get; }

        /// <summary>
        /// The secondary subscription key.
        /// </summary>
        string SecondaryKey { get; }
    }

    /// <summary>
    /// The web API authorisation session.
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// Called before each send attempt, including the retry after a 401. The result becomes the
        /// Bearer value of the Authorization header.
        /// </summary>
        Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);

        /// <summary>
        /// Called only after a 401 and before the second GetAccessTokenAsync. The retry only helps
        /// if this makes the next token call return a different token.
        /// </summary>
        Task InvalidateAsync(CancellationToken cancellation_token);
    }

    /// <summary>
    /// Count is nullable, so a response without that field leaves it null rather than zero.
    /// </summary>
    public class PaymentConfigurationListResponse
    {
        [JsonProperty(PropertyName = "count")]
        public int? Count { get; set; }

        [JsonProperty(PropertyName = "value")]
        public IList<PaymentConfiguration> Value { get; set; }
    }

    public class TransactionAddResponse
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "transaction_date")]
        public DateTimeOffset TransactionDate { get; set; }
    }

    /// <summary>
    /// Properties marked NullValueHandling.Ignore are left out of the JSON when null. Amount is a
    /// plain int, so an unset amount is sent as 0. PaymentConfigurationId has no Ignore setting, so
    /// when unset it is sent as an explicit null.
    /// </summary>
    public class TransactionAddRequest
    {
        [JsonProperty(PropertyName = "amount")]
        public int Amount { get; set; }

        [JsonProperty(
            PropertyName = "authorize_only",
            NullValueHandling = NullValueHandling.Ignore)]
        public bool? AuthorizeOnly { get; set; }

        [JsonProperty(
            PropertyName = "billing_contact",
            NullValueHandling = NullValueHandling.Ignore)]
        public BillingInfoAdd BillingContact { get; set; }

        [JsonProperty(
            PropertyName = "card_token",
            NullValueHandling = NullValueHandling.Ignore)]
        public string CardToken { get; set; }

        [JsonProperty(
            PropertyName = "comment",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Comment { get; set; }

        [JsonProperty(
            PropertyName = "credit_card",
            NullValueHandling = NullValueHandling.Ignore)]
        public CreditCardAdd CreditCard { get; set; }

        [JsonProperty(
            PropertyName = "csc",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Csc { get; set; }

        [JsonProperty(
            PropertyName = "direct_debit_account_info",
            NullValueHandling = NullValueHandling.Ignore)]
        public DirectDebitAccountInfo DirectDebitAccountInfo { get; set; }

        [JsonProperty(
            PropertyName = "direct_debit_account_token",
            NullValueHandling = NullValueHandling.Ignore)]
        public string DirectDebitAccountToken { get; set; }

        [JsonProperty(
            PropertyName = "donor_ip",
            NullValueHandling = NullValueHandling.Ignore)]
        public string DonorIp { get; set; }

        [JsonProperty(
            PropertyName = "email",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }

        [JsonProperty(
            PropertyName = "extend_capture_period",
            NullValueHandling = NullValueHandling.Ignore)]
        public string ExtendCapturePeriod { get; set; }

        [JsonProperty(
            PropertyName = "is_backoffice",
            NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsBackOffice { get; set; }

        [JsonProperty(PropertyName = "payment_configuration_id")]
        public string PaymentConfigurationId { get; set; }

        [JsonProperty(
            PropertyName = "phone",
            NullValueHandling = NullValueHandling.Ignore)]
        public string Phone { get; set; }

        [JsonProperty(
            PropertyName = "tokenize",
            NullValueHandling = NullValueHandling.Ignore)]
        public bool? tokenize { get; set; }

        [JsonProperty(
            PropertyName = "transaction_id",
            NullValueHandling = NullValueHandling.Ignore)]
        public string transaction_id { get; set; }
    }

    /// <summary>
    /// No property here ignores nulls, so every key is written and any unset one is sent as null.
    /// </summary>
    public class BillingInfoAdd
    {
        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "post_code")]
        public string PostCode { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }
    }

    /// <summary>
    /// The expiry month and year are always sent, as 0 if unset. The valid-from pair and issue
    /// number are omitted when null.
    /// </summary>
    public class CreditCardAdd
    {
        [JsonProperty(PropertyName = "exp_month")]
        public int ExpiryMonth { get; set; }

        [JsonProperty(PropertyName = "exp_year")]
        public int ExpiryYear { get; set; }

        [JsonProperty(PropertyName = "issue_number", NullValueHandling = NullValueHandling.Ignore)]
        public string IssuerNumber { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string Number { get; set; }

        [JsonProperty(PropertyName = "valid_from_month", NullValueHandling = NullValueHandling.Ignore)]
        public int? ValidFromMonth { get; set; }

        [JsonProperty(PropertyName = "valid_from_year", NullValueHandling = NullValueHandling.Ignore)]
        public int? ValidFromYear { get; set; }
    }

    /// <summary>
    /// Shared by TransactionAddRequest and DirectDebitAccountTokenRequest. Every key is always
    /// written.
    /// </summary>
    public class DirectDebitAccountInfo
    {
        [JsonProperty(PropertyName = "account_holder")]
        public string AccountHolder { get; set; }

        [JsonProperty(PropertyName = "account_number")]
        public string AccountNumber { get; set; }

        [JsonProperty(PropertyName = "account_type")]
        public string AccountType { get; set; }

        [JsonProperty(PropertyName = "check_number")]
        public string CheckNumber { get; set; }

        [JsonProperty(PropertyName = "routing_number")]
        public string RoutingNumber { get; set; }
    }

    public class CardTokenResponse
    {
        [JsonProperty(PropertyName = "card_token")]
        public string CardToken { get; set; }
    }

    /// <summary>
    /// Same card fields as CreditCardAdd, plus an optional id and back-office flag that are omitted
    /// when null.
    /// </summary>
    public class CardTokenRequest
    {
        [JsonProperty(PropertyName = "exp_month")]
        public int ExpiryMonth { get; set; }

        [JsonProperty(PropertyName = "exp_year")]
        public int ExpiryYear { get; set; }

        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "is_backoffice", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsBackOffice { get; set; }

        [JsonProperty(PropertyName = "issue_number", NullValueHandling = NullValueHandling.Ignore)]
        public string IssuerNumber { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string Number { get; set; }

        [JsonProperty(PropertyName = "valid_from_month", NullValueHandling = NullValueHandling.Ignore)]
        public int? ValidFromMonth { get; set; }

        [JsonProperty(PropertyName = "valid_from_year", NullValueHandling = NullValueHandling.Ignore)]
        public int? ValidFromYear { get; set; }
    }

    /// <summary>
    /// The shape each element of an error response array must match for ThrowErrorIfNotSuccessful
    /// to raise ApiErrorsException.
    /// </summary>
    public class Error
    {
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "error_name")]
        public string ErrorName { get; set; }

        [JsonProperty(PropertyName = "error_code")]
        public string ErrorCode { get; set; }

        [JsonProperty(PropertyName = "raw_message")]
        public string RawMessage { get; set; }

        [JsonProperty(PropertyName = "error_args")]
        public string[] ErrorArgs { get; set; }
    }

    /// <summary>
    /// The nullable booleans stay null when the service omits them.
    /// </summary>
    public class PaymentConfiguration
    {
        [JsonProperty(PropertyName = "active")]
        public bool? Active { get; set; }

        [JsonProperty(PropertyName = "avs_level")]
        public string AvsLevel { get; set; }

        [JsonProperty(PropertyName = "csc_level")]
        public string CscLevel { get; set; }

        [JsonProperty(PropertyName = "currency")]
        public string Currency { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "process_mode")]
        public string ProcessMode { get; set; }

        [JsonProperty(PropertyName = "supported_cards")]
        public IList<string> SupportedCards { get; set; }

        [JsonProperty(PropertyName = "use3ds")]
        public bool? Use3ds { get; set; }
    }

    public class DirectDebitAccountTokenResponse
    {
        [JsonProperty(PropertyName = "direct_debit_account_token")]
        public string DirectDebitAccountToken { get; set; }
    }

    /// <summary>
    /// Neither property ignores nulls, so both keys are always present in the JSON.
    /// </summary>
    public class DirectDebitAccountTokenRequest
    {
        [JsonProperty(
            PropertyName = "direct_debit_account_info")]
        public DirectDebitAccountInfo DirectDebitAccountInfo { get; set; }

        [JsonProperty(
            PropertyName = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Disposing this client disposes the HttpClient created by the base class. Each method maps
    /// one endpoint to one base helper call with a fixed relative path.
    /// </summary>
    public class PaymentsHttpClient : HttpClientBase
    {
        /// <summary>
        /// Taking an AuthorisationHandler ensures every request gets the subscription key and
        /// bearer token. The cast selects the internal overload instead of calling this constructor
        /// again.
        /// </summary>
        public PaymentsHttpClient(AuthorisationHandler authorisation)
            : this((HttpMessageHandler)authorisation)
        {
        }

        /// <summary>
        /// The setting is read once, when the client is constructed. A non-empty value is used as
        /// given, while unset or empty falls back to the default address. The address should end in
        /// a slash: with ".../payments/v1/" the path "cardtokens" resolves to
        /// ".../payments/v1/cardtokens", but without the slash the "v1" segment would be replaced.
        /// </summary>
        internal PaymentsHttpClient(HttpMessageHandler message_handler)
            : base(new(Environment.GetEnvironmentVariable(BaseAddressSetting) is { Length: > 0 } base_address ? base_address : "https://api.sky.blackbaud.com/payments/v1/"), message_handler)
        {
        }

        /// <summary>
        /// The process setting (environment variable) that points the client at another payments API address, such as a
        /// local stand-in; unset, the SKY API's own address is used.
        /// </summary>
        public const string BaseAddressSetting = "BLACKBAUD_PAYMENTS_API_BASE_ADDRESS";

        /// <summary>
        /// POSTs to cardtokens with no query string. The named argument skips the query_params
        /// parameter.
        /// </summary>
        public Task<CardTokenResponse> TokeniseCardAsync(
            CardTokenRequest request, CancellationToken cancellation_token = default(CancellationToken))
        {
            return PostAsync<CardTokenRequest, CardTokenResponse>(
                "cardtokens", request, cancellation_token: cancellation_token);
        }

        /// <summary>
        /// Same pattern as card tokenising, against the directdebitaccounttokens path.
        /// </summary>
        public Task<DirectDebitAccountTokenResponse> TokeniseDirectDebitAccountAsync(
            DirectDebitAccountTokenRequest request, CancellationToken cancellation_token = default(CancellationToken))
        {
            return PostAsync<DirectDebitAccountTokenRequest, DirectDebitAccountTokenResponse>(
                "directdebitaccounttokens", request, cancellation_token: cancellation_token);
        }

        /// <summary>
        /// Only an explicit true adds the parameter. For null or false the dictionary stays empty,
        /// BuildUrlPath adds no "?", and the request goes to plain "paymentconfigurations".
        /// </summary>
        public Task<PaymentConfigurationListResponse> GetPaymentConfigurationsListAsync(
            bool? include_inactive = null, CancellationToken cancellation_token = default(CancellationToken))
        {
            var query_params = new Dictionary<string, string>();
            if (include_inactive == true)
            {
                query_params.Add("include_inactive", "true");
            }
            return GetAsync<PaymentConfigurationListResponse>(
                "paymentconfigurations", query_params, cancellation_token);
        }

        /// <summary>
        /// Nulls in the request are dropped or kept according to the TransactionAddRequest
        /// attributes. A non-success status throws before any response is deserialised.
        /// </summary>
        public Task<TransactionAddResponse> AddTransactionAsync(
            TransactionAddRequest request, CancellationToken cancellation_token = default(CancellationToken))
        {
            return PostAsync<TransactionAddRequest, TransactionAddResponse>(
                "transactions", request, cancellation_token: cancellation_token);
        }
    }
}
