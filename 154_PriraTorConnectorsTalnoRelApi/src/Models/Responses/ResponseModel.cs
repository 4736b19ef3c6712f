// Missing from the shipped part: the service's answer documents, as the client reads them: the record or list
// under "data" (each record with its id, its type and its attributes) and the paging under "meta.pagination".
namespace PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models;

/// <summary>
/// Describes the service's JSON answers as Newtonsoft.Json reads them. ResponseModel holds one
/// record or a list in Data, chosen by TData (for example ResponseModel&lt;Job&gt; or
/// ResponseModel&lt;List&lt;Job&gt;&gt;), with optional paging under Meta.Pagination. Each record
/// type derives from Model&lt;TAttributes&gt;, which gives it an id, a type and a typed attribute
/// object. There are no JsonProperty attributes, so the PascalCase members bind to camelCase JSON
/// through Newtonsoft's case-insensitive name matching. Attribute values are nullable, so a field
/// the answer leaves out stays null instead of taking a default.
/// </summary>
public class ResponseModel<TData>
{
    public TData Data { get; set; } = default!;

    /// <summary>
    /// Null when the answer has no meta section, so paging reads go through Meta?.Pagination?.
    /// </summary>
    public Meta? Meta { get; set; }
}

public class Meta
{
    public Pagination? Pagination { get; set; }
}

public class Pagination
{
    /// <summary>
    /// All three paging values are nullable, so a missing count reads as null rather than 0.
    /// </summary>
    public int? Total { get; set; }

    public int? Count { get; set; }

    public int? CurrentPage { get; set; }
}

/// <summary>
/// The new() constraint lets Attributes start as a fresh instance, so a record sent without
/// attributes still has an empty attribute object.
/// </summary>
public abstract class Model<TAttributes> : IModel where TAttributes : new()
{
    /// <summary>
    /// Starts empty, so a record without an id reads as an empty string rather than null.
    /// </summary>
    public string Id { get; set; } = string.Empty;

    public string? Type { get; set; }

    public TAttributes Attributes { get; set; } = new();
}

/// <summary>
/// Job adds a read-only lower-case description that returns Attributes.Description; JsonIgnore
/// keeps it out of serialized JSON, so it never repeats the attribute.
/// </summary>
public class Job : Model<JobAttributes>
{
    /// <summary>The job's description: the service-side job search (142) names its name field after it.</summary>
    [Newtonsoft.Json.JsonIgnore]
    public string? description => Attributes.Description;
}


/// <summary>
/// These record types add nothing to Model; each one only fixes its attribute class, so a
/// WorkOrder's attributes are read into WorkOrderAttributes.
/// </summary>
public class ArInvoice : Model<ArInvoiceAttributes>;


public class WorkOrder : Model<WorkOrderAttributes>;


public class Contact : Model<ContactAttributes>;


public class User : Model<UserAttributes>;


public class AttachmentType : Model<AttachmentTypeAttributes>;

public class AttachmentTypeAttributes
{
    public string? Label { get; set; }
}

public class CreateAttachmentResult : Model<CreateAttachmentResultAttributes>;

public class CreateAttachmentResultAttributes
{
    /// <summary>
    /// Size is not nullable, so an answer without a size reads as 0.
    /// </summary>
    public long Size { get; set; }
}

// The attributes of each record type: the members the connector (142) reads (field extractors, lookups, the
// work-order update); amounts as decimals, times as DateTime, flags as bool, the rest as the service's text.
public class ContactAttributes
{
    public string? Abn { get; set; }
    public string? Acn { get; set; }
    /// <summary>
    /// A nested object that is null when the contact has no address.
    /// </summary>
    public Address? Address { get; set; }
    public string? ContactEmail { get; set; }
    public string? ContactType { get; set; }
    public DateTime? CreatedAt { get; set; }
    public string? CreatedBy { get; set; }
    public string? FinanceRef { get; set; }
    public string? FirstName { get; set; }
    public string? HomeNumber { get; set; }
    /// <summary>
    /// Flags are nullable bools, so an absent flag is null, neither true nor false.
    /// </summary>
    public bool? IsIndividual { get; set; }
    public string? LastName { get; set; }
    public string? LevesysRef { get; set; }
    public string? MobileNumber { get; set; }
    public string? Name { get; set; }
    public string? Notes { get; set; }
    public string? Position { get; set; }
    public string? PreferredContactNumber { get; set; }
    public string? PreferredContactNumberValue { get; set; }
    public bool? PrimaryContact { get; set; }
    public string? PurchasesAccountNumber { get; set; }
    public string? PurchasesPaymentTermType { get; set; }
    public string? PurchasesPaymentTermValue { get; set; }
    public string? SalesAccountNumber { get; set; }
    public string? SalesPaymentTermType { get; set; }
    public string? SalesPaymentTermValue { get; set; }
    public string? Salutation { get; set; }
    public string? Status { get; set; }
    /// <summary>
    /// Null unless the answer includes subcontractor details for the contact.
    /// </summary>
    public Subcontractor? Subcontractor { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public string? UpdatedBy { get; set; }
    /// <summary>
    /// Read as a number, like the Version members of the other record types.
    /// </summary>
    public int? Version { get; set; }
    public string? WorkNumber { get; set; }
    public string? XeroRef { get; set; }
}

/// <summary>A postal address nested in a contact or a job.</summary>
public class Address
{
    /// <summary>
    /// Every part is text, so a postcode such as "0800" keeps its leading zero.
    /// </summary>
    public string? AddressLine1 { get; set; }
    public string? Country { get; set; }
    public string? Postcode { get; set; }
    public string? State { get; set; }
    public string? Suburb { get; set; }
}

/// <summary>A contact's subcontractor details.</summary>
public class Subcontractor
{
    public string? ContactNumber { get; set; }
    public bool? GstRegistered { get; set; }
    public string? PaymentAccountBsb { get; set; }
    public string? PaymentAccountName { get; set; }
    public string? PaymentAccountNumber { get; set; }
    /// <summary>
    /// Null, not an empty list, when the answer has no service areas.
    /// </summary>
    public List<string>? ServiceAreas { get; set; }
}

public class JobAttributes
{
    /// <summary>
    /// Jobs reuse the contact Address class for their address.
    /// </summary>
    public Address? Address { get; set; }
    public string? AssignedId { get; set; }
    public decimal? AuthorisedTotalExcludingTax { get; set; }
    public decimal? AuthorisedTotalIncludingTax { get; set; }
    public string? BusinessId { get; set; }
    public string? CaseManagerId { get; set; }
    public string? CatastropheCodeId { get; set; }
    public string? ClientId { get; set; }
    public string? ClientReference { get; set; }
    public DateTime? CreatedAt { get; set; }
    public string? CreatedBy { get; set; }
    public string? CustomerId { get; set; }
    public string? Description { get; set; }
    public string? DivisionId { get; set; }
    public decimal? ExcessAmount { get; set; }
    /// <summary>
    /// Tags arrive as a list of strings and stay null when absent.
    /// </summary>
    public List<string>? FilterTags { get; set; }
    public string? JobNumber { get; set; }
    public string? JobType { get; set; }
    public string? Notes { get; set; }
    public bool? OngoingJob { get; set; }
    public string? PerilId { get; set; }
    public string? PrimaryContactId { get; set; }
    public string? Region { get; set; }
    public string? StatusId { get; set; }
    public string? SupervisorId { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public string? UpdatedBy { get; set; }
    public int? Version { get; set; }
    public string? WorkflowId { get; set; }
}

public class WorkOrderAttributes
{
    public string? AllocationId { get; set; }
    public string? AssignedId { get; set; }
    public string? AttachmentId { get; set; }
    public decimal? CostTaxTotal { get; set; }
    public decimal? CostTotal { get; set; }
    public DateTime? CreatedAt { get; set; }
    public string? CreatedBy { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// End, EndTime, Start and StartTime stay as the service's text, unlike CreatedAt and
    /// UpdatedAt, which are read as DateTime.
    /// </summary>
    public string? End { get; set; }
    public string? EndTime { get; set; }
    public bool? IncludesTax { get; set; }
    public string? JobId { get; set; }
    public string? Label { get; set; }
    /// <summary>
    /// Cost and sell totals are decimals, which keep the service's exact amounts without binary
    /// rounding.
    /// </summary>
    public decimal? LabourCostTotal { get; set; }
    public decimal? LabourSellTotal { get; set; }
    public decimal? MaterialCostTotal { get; set; }
    public decimal? MaterialSellTotal { get; set; }
    public decimal? RemainingValue { get; set; }
    public decimal? SellTaxTotal { get; set; }
    public decimal? SellTotal { get; set; }
    public string? Start { get; set; }
    public string? StartTime { get; set; }
    public decimal? Tax { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public string? UpdatedBy { get; set; }
    public int? Version { get; set; }
    public string? WorkOrderStatus { get; set; }
    public string? WorkOrderType { get; set; }
}

public class ArInvoiceAttributes
{
    public string? AccountNumber { get; set; }
    public string? AccountsReceivableInvoiceStatus { get; set; }
    public string? AccountsReceivableType { get; set; }
    public string? AttachmentId { get; set; }
    public DateTime? CreatedAt { get; set; }
    public string? CreatedBy { get; set; }
    public DateTime? DueDate { get; set; }
    public string? InvoiceNumber { get; set; }
    public DateTime? InvoicedDate { get; set; }
    public string? InvoicedTo { get; set; }
    public bool? IsSynced { get; set; }
    public string? JobId { get; set; }
    /// <summary>
    /// The progress payment number is an int, while its percentage is a decimal.
    /// </summary>
    public int? ProgressPaymentNumber { get; set; }
    public decimal? ProgressPaymentPercentage { get; set; }
    public string? ShowExcessAs { get; set; }
    public decimal? Subtotal { get; set; }
    public decimal? TaxTotal { get; set; }
    public decimal? Total { get; set; }
    public DateTime? UpdatedAt { get; set; }
    public string? UpdatedBy { get; set; }
    public int? Version { get; set; }
}

/// <summary>
/// Members not declared here are skipped under Newtonsoft's default deserialization.
/// </summary>
public class UserAttributes
{
    public string? ContactId { get; set; }
    public string? Email { get; set; }
    public string? FirstName { get; set; }
    public string? FullName { get; set; }
    public string? LastName { get; set; }
    public string? Status { get; set; }
    public string? Timezone { get; set; }
    public int? Version { get; set; }
}
