// Stand-in for the SKY API client library's Accounts Payable API (not served by any registry here): the calls and
// records the Financial Edge NXT connectors (174, 249) use, over HTTP at accountspayable/v1/ under the base address.
using System.Net.Http.Headers;
using System.Text.Json;
using Blackbaud.Common.Serialization;

namespace Blackbaud.SkyApi.AccountsPayable;

/// <summary>
/// Each call builds a path relative to the client's base address under the accountspayable/v1/ root
/// and hands it to the base class's GetAsync or PostAsync, with Query adding the optional
/// parameters. The second ListInvoicesAsync overload only reorders and renames its arguments and
/// forwards them with no record-id filter. Attachments go as multipart form data. The attachment
/// record is serialized with SkyApiJson.Options into a JSON part named "attachment". When a stream
/// is given, a "file" part is added whose content type comes from the record's File info, or
/// application/octet-stream if that info is missing; its file name falls back to "file" in the same
/// way. The remaining types are plain data records with nullable values and lists that start empty.
/// The alias enum members (Tablebased, File, LinkedDocument) share the values of the kinds they
/// name, so they compare equal to them.
/// </summary>
public class AccountsPayableApi(HttpClient http_client) : ApiClientBase(http_client)
{
    private const string ROOT = "accountspayable/v1/";

    public Task<MediaTypeCollection> ListAccountsPayableMediaTypesAsync(CancellationToken cancellationToken = default) =>
        GetAsync<MediaTypeCollection>(ROOT + "attachments/mediatypes", cancellationToken);

    public Task<CustomFieldOptionsCollection> ListInvoiceCustomFieldsAsync(CancellationToken cancellationToken = default) =>
        GetAsync<CustomFieldOptionsCollection>(ROOT + "invoices/customfields", cancellationToken);

    /// <summary>The invoices by vendor name, invoice number and (a part of) the record id.</summary>
    public Task<ApiCollectionOfInvoiceSummary> ListInvoicesAsync(int? offset = null, int? limit = null, string? vendorName = null, string? invoiceNumber = null,
        string? recordId_like = null, CancellationToken cancellationToken = default) =>
        GetAsync<ApiCollectionOfInvoiceSummary>(Query(ROOT + "invoices", ("offset", offset), ("limit", limit), ("vendor_name", vendorName),
            ("invoice_number", invoiceNumber), ("record_id_like", recordId_like)), cancellationToken);

    /// <summary>The same list in the parameter names the service-side upload (174) gives.</summary>
    public Task<ApiCollectionOfInvoiceSummary> ListInvoicesAsync(string? vendor_name, string? invoice_number, int? offset, int? limit,
        CancellationToken cancellation_token = default) =>
        ListInvoicesAsync(offset, limit, vendor_name, invoice_number, null, cancellation_token);

    public Task<PostResponse> CreateInvoiceAsync(CreateInvoice invoice, CancellationToken cancellation_token = default) =>
        PostAsync<PostResponse>(ROOT + "invoices", invoice, cancellation_token);

    /// <summary>The attachment's record (JSON part "attachment") and, for a file, its content (part "file").</summary>
    public Task<PostResponse> CreateInvoiceAttachmentAsync(Attachment attachment, Stream? file, CancellationToken cancellation_token = default)
    {
        var content = new MultipartFormDataContent
        {
            { new StringContent(JsonSerializer.Serialize(attachment, SkyApiJson.Options), System.Text.Encoding.UTF8, "application/json"), "attachment" }
        };
        if (file is not null)
        {
            var file_content = new StreamContent(file);
            file_content.Headers.ContentType = MediaTypeHeaderValue.Parse(attachment.File?.ContentType ?? "application/octet-stream");
            content.Add(file_content, "file", attachment.File?.FileName ?? "file");
        }
        return PostAsync<PostResponse>(ROOT + "invoices/attachments", content, cancellation_token);
    }

    public Task<Vendor> GetVendorAsync(int vendor_id, CancellationToken cancellation_token = default) =>
        GetAsync<Vendor>(ROOT + $"vendors/{vendor_id}", cancellation_token);

    public Task<ApiCollectionOfVendorSummary> ListVendorsAsync(int? offset = null, int? limit = null, string? search_text = null, string? status = null,
        string? ui_defined_id = null, string? vendor_name = null, string? tax_id = null, string? city = null, string? state = null, string? country = null,
        CancellationToken cancellation_token = default) =>
        GetAsync<ApiCollectionOfVendorSummary>(Query(ROOT + "vendors", ("offset", offset), ("limit", limit), ("search_text", search_text), ("status", status),
            ("ui_defined_id", ui_defined_id), ("vendor_name", vendor_name), ("tax_id", tax_id), ("city", city), ("state", state), ("country", country)), cancellation_token);

    public Task<PostResponse> CreateVendorAsync(CreateVendor vendor, CancellationToken cancellation_token = default) =>
        PostAsync<PostResponse>(ROOT + "vendors", vendor, cancellation_token);

    public Task<Vendor1099Information> Get1099InfoSingleVendorAsync(int vendor_id, CancellationToken cancellation_token = default) =>
        GetAsync<Vendor1099Information>(ROOT + $"vendors/{vendor_id}/1099information", cancellation_token);

    public Task<VendorAddressCollection> ListVendorAddressesSingleVendorAsync(int vendor_id, CancellationToken cancellation_token = default) =>
        GetAsync<VendorAddressCollection>(ROOT + $"vendors/{vendor_id}/addresses", cancellation_token);

    public Task<TaxEntityCollection> ListTaxEntitiesAsync(CancellationToken cancellation_token = default) =>
        GetAsync<TaxEntityCollection>(ROOT + "taxentities", cancellation_token);

    public Task<List<TransactionCode>> ListTransactionCodesAsync(CancellationToken cancellationToken = default) =>
        GetAsync<List<TransactionCode>>(ROOT + "transactioncodes", cancellationToken);

    public Task<List<TransactionCodeValue>> ListTransactionCodeValuesSingleTransactionCodeAsync(int transactionCodeId, CancellationToken cancellationToken = default) =>
        GetAsync<List<TransactionCodeValue>>(ROOT + $"transactioncodes/{transactionCodeId}/values", cancellationToken);
}

public class DomainErrorMessage
{
    public string? Error { get; set; }
    public List<string>? Details { get; set; }
}

public class PostResponse
{
    public int? RecordId { get; set; }
}

public class MediaType
{
    public string? Value { get; set; }
}

public class MediaTypeCollection
{
    public List<MediaType> Results { get; set; } = [];
}

public enum CustomFieldOptionsType
{
    Text,
    Number,
    Date,
    Currency,
    Table,
    // The name the desktop upload (174) checks: the same kind.
    Tablebased = Table,
}

public class CustomFieldOptions
{
    public string? Name { get; set; }
    public CustomFieldOptionsType Type { get; set; }
    public List<string> TableValues { get; set; } = [];
}

public class CustomFieldOptionsCollection
{
    public List<CustomFieldOptions> Results { get; set; } = [];
}

public class InvoiceSummary
{
    public int? InvoiceId { get; set; }
    public int? VendorId { get; set; }
    public string? InvoiceNumber { get; set; }
}

public class ApiCollectionOfInvoiceSummary
{
    public int? Count { get; set; }
    public List<InvoiceSummary> Value { get; set; } = [];
}

public class Vendor
{
    public int? VendorId { get; set; }
    public string? VendorName { get; set; }
    public string? UiDefinedId { get; set; }
}

public class VendorSummary
{
    public int? VendorId { get; set; }
    public string? VendorName { get; set; }
    public string? UiDefinedId { get; set; }
    public string? CustomerNumber { get; set; }
}

public class ApiCollectionOfVendorSummary
{
    public int? Count { get; set; }
    public List<VendorSummary> Value { get; set; } = [];
}

public enum CreateVendorVendorType
{
    INDIVIDUAL,
    ORGANIZATION,
}

public enum CreateVendorVendorStatus
{
    Active,
    Inactive,
    OnHold,
}

public enum VendorPaymentDefaultPaymentMethod
{
    CHECK,
    EFT,
    BANKDRAFT,
}

public enum VendorPaymentDefaultPaymentOption
{
    ONEPERINVOICE,
    ONEFORALL,
}

public class VendorPaymentDefault
{
    public VendorPaymentDefaultPaymentMethod? PaymentMethod { get; set; }
    public VendorPaymentDefaultPaymentOption? PaymentOption { get; set; }
}

public class CreateVendor
{
    public string? VendorName { get; set; }
    public string? CustomerNumber { get; set; }
    public CreateVendorVendorType? VendorType { get; set; }
    public CreateVendorVendorStatus? VendorStatus { get; set; }
    public VendorPaymentDefault? VendorPaymentDefault { get; set; }
}

public class VendorDefaultBoxNumber
{
    public string? Number { get; set; }
    public string? State { get; set; }
    public double? Percent { get; set; }
}

public class Vendor1099Information
{
    public List<VendorDefaultBoxNumber> DefaultBoxNumbers { get; set; } = [];
}

public class VendorAddress
{
    public int? AddressId { get; set; }
}

public class VendorAddressCollection
{
    public int? Count { get; set; }
    public List<VendorAddress> Results { get; set; } = [];
}

public class TaxEntity
{
    public int Id { get; set; }
    public string? Value { get; set; }
}

public class TaxEntityCollection
{
    public List<TaxEntity> Value { get; set; } = [];
}

public class TransactionCode
{
    public int? TransactionCodeId { get; set; }
    public string? Name { get; set; }
}

public class TransactionCodeValue
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? Value { get; set; }
}

public enum CreateInvoiceApprovalStatus
{
    Unapproved,
    Approved,
}

public enum CreateInvoicePostStatus
{
    Unposted,
    DoNotPost,
}

public enum CreateInvoicePaymentDetailsPaymentMethod
{
    Check,
    CreditCard,
    DirectDeposit,
    Eft,
}

public enum CreateDistributionTypeCode
{
    Distribution,
    Discount,
    Tax,
}

/// <summary>The kinds of an invoice's distributions (the upload's default text; CreateDistributionTypeCode reads it back).</summary>
public enum DistributionTypeCode
{
    Distribution,
    Discount,
    Tax,
}

public class CreateInvoice
{
    public int VendorId { get; set; }
    public int? TaxEntityId { get; set; }
    public string? InvoiceNumber { get; set; }
    public string? Description { get; set; }
    public double Amount { get; set; }
    public DateTime? InvoiceDate { get; set; }
    public DateTime? DueDate { get; set; }
    public DateTime? PostDate { get; set; }
    public CreateInvoiceApprovalStatus? ApprovalStatus { get; set; }
    public CreateInvoicePostStatus? PostStatus { get; set; }
    public CreateInvoicePaymentDetails? PaymentDetails { get; set; }
    public List<CreateDistribution>? Distributions { get; set; }
    public List<CreateCustomField>? CustomFields { get; set; }
    public List<InvoiceBoxNumber>? Form1099BoxNumbers { get; set; }
}

public class RemitToAddressId
{
    public int AddressId { get; set; }
}

public class CreateInvoicePaymentDetails
{
    public RemitToAddressId? RemitTo { get; set; }
    public CreateInvoicePaymentDetailsPaymentMethod? PaymentMethod { get; set; }
    public string? PaidFrom { get; set; }
    public bool? HoldPayment { get; set; }
    public bool? CreateSeparatePayment { get; set; }
}

public class CreateDistribution
{
    public string? AccountNumber { get; set; }
    public double Amount { get; set; }
    public string? Description { get; set; }
    public CreateDistributionTypeCode? TypeCode { get; set; }
    public List<DistributionSplit>? DistributionSplits { get; set; }
    public List<CreateCustomField>? CustomFields { get; set; }
}

public class DistributionSplit
{
    public string? AccountClass { get; set; }
    public double Amount { get; set; }
    public double Percent { get; set; }
    public string? UiProjectId { get; set; }
    public List<TransactionCodeValue>? TransactionCodeValues { get; set; }
}

public class CreateCustomField
{
    public string? Comments { get; set; }
    public DateTime? Date { get; set; }
    public string? FieldName { get; set; }
    public string? Value { get; set; }
}

public class InvoiceBoxNumber
{
    public double Amount { get; set; }
    public string? Number { get; set; }
    public string? State { get; set; }
}

public enum AttachmentType
{
    Physical,
    Link,
    // The names the service-side upload (174) uses: the same kinds.
    File = Physical,
    LinkedDocument = Link,
}

public class AttachmentFileInfo
{
    public string? FileName { get; set; }
    public string? ContentType { get; set; }
    public int ContentLength { get; set; }
}

public class Attachment
{
    public int ParentId { get; set; }
    public AttachmentType Type { get; set; }
    public string? Name { get; set; }
    public string? MediaType { get; set; }
    public string? Url { get; set; }
    public AttachmentFileInfo? File { get; set; }
}
