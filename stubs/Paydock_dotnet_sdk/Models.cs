// Stand-in for the Paydock .NET SDK's request and response models (the SDK is not served here): only the models and
// members the Paydock connector (128) and its client library use, in the JSON names of the Paydock API.
namespace Paydock_dotnet_sdk.Models
{
    public class PaymentSource
    {
        public string gateway_id { get; set; }
        public string card_name { get; set; }
        public string card_number { get; set; }
        public string card_ccv { get; set; }
        public string expire_month { get; set; }
        public string expire_year { get; set; }
    }

    public class CustomerRequest
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string reference { get; set; }
        public PaymentSource payment_source { get; set; }
    }

    public class VaultRequest
    {
        public string card_name { get; set; }
        public string card_number { get; set; }
        public string expire_month { get; set; }
        public string expire_year { get; set; }
    }

    /// <summary>A response: its HTTP status and the resource it carries.</summary>
    public class Response<TData>
    {
        public int status { get; set; }
        public ResponseResource<TData> resource { get; set; }
    }

    public class ResponseResource<TData>
    {
        public string type { get; set; }
        public TData data { get; set; }
    }

    public class CustomerPaymentSource
    {
        public string _id { get; set; }
        public string card_number_last4 { get; set; }
    }

    public class CustomerData
    {
        public string _id { get; set; }
        public List<CustomerPaymentSource> payment_sources { get; set; }
    }

    public class CustomerResponse : Response<CustomerData>
    {
    }

    public class VaultData
    {
        public string vault_token { get; set; }
        public string card_number_last4 { get; set; }
    }

    public class VaultResponse : Response<VaultData>
    {
    }

    public class Gateway
    {
        public string _id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
    }

    public class GatewayItemsResponse : Response<List<Gateway>>
    {
    }

    /// <summary>An error answer: its message.</summary>
    public class ErrorResponse
    {
        public int status { get; set; }
        public ErrorDetail error { get; set; }
    }

    public class ErrorDetail
    {
        public string message { get; set; }
    }
}
