/*
 * Declares the JSON bodies sent to the service through Newtonsoft.Json. CreateRequest and
 * UpdateRequest wrap an attribute object so that it serializes as {"data":{"attributes":...}}, and
 * the other classes are the attribute sets. Each attribute property carries the service's
 * camelCase name in JsonProperty, so the C# names can change without changing what is sent.
 */
using Newtonsoft.Json;

// Missing from the shipped part: the request documents the client sends: a new record's attributes under
// "data.attributes" (CreateRequest), changed attributes under "data.attributes" (UpdateRequest), and the
// attribute sets the connector fills (members as 142 sets them).
namespace PriraTor.Connectors.TalnoRel.Api.Models.Requests;

public enum SortDirection
{
    Ascending,
    Descending,
}

public class CreateRequest<TAttributes>
{
    /// <summary>
    /// Attributes is ignored so that it appears only inside data. For example, a
    /// CreateRequest&lt;CreateAttachment&gt; whose FileName is "a.pdf" serializes with
    /// data.attributes.fileName set to "a.pdf".
    /// </summary>
    [JsonIgnore]
    public TAttributes Attributes { get; set; } = default!;

    /// <summary>
    /// Data is computed on each read, so it reflects Attributes as they stand when the request is
    /// serialized.
    /// </summary>
    [JsonProperty("data")]
    public object Data => new { attributes = Attributes };
}

/// <summary>
/// Takes any object as the attributes, for example an UpdateWorkOrder. The anonymous member is
/// named after the parameter, which gives the lower-case "attributes" key.
/// </summary>
public class UpdateRequest(object attributes)
{
    /// <summary>
    /// Unlike CreateRequest, the wrapper is built once at construction and always holds the object
    /// given to the constructor.
    /// </summary>
    [JsonProperty("data")]
    public object Data { get; } = new { attributes };
}

public class CreateAttachment
{
    /// <summary>
    /// Every member is nullable, so a create request can leave any attribute unset.
    /// </summary>
    [JsonProperty("attachmentStatus")] public string? AttachmentStatus { get; set; }
    [JsonProperty("attachmentTypeId")] public string? AttachmentTypeId { get; set; }
    [JsonProperty("description")] public string? Description { get; set; }
    [JsonProperty("file")] public string? File { get; set; }
    [JsonProperty("fileName")] public string? FileName { get; set; }
    [JsonProperty("objectId")] public string? ObjectId { get; set; }
    [JsonProperty("objectType")] public string? ObjectType { get; set; }
}

public class CreateAccountsPayableInvoice
{
    [JsonProperty("accountNumber")] public string? AccountNumber { get; set; }
    [JsonProperty("accountsPayableInvoiceStatusName")] public string? AccountsPayableInvoiceStatusName { get; set; }
    [JsonProperty("approvalStatus")] public string? ApprovalStatus { get; set; }
    /// <summary>
    /// Amounts are decimals and dates are DateTime values; how dates are written depends on the
    /// serializer settings in use.
    /// </summary>
    [JsonProperty("amount")] public decimal? Amount { get; set; }
    [JsonProperty("approvalNote")] public string? ApprovalNote { get; set; }
    [JsonProperty("attachmentId")] public string? AttachementId { get; set; }
    [JsonProperty("dueDate")] public DateTime? DueDate { get; set; }
    [JsonProperty("invoicedDate")] public DateTime? InvoicedDate { get; set; }
    [JsonProperty("invoiceNumber")] public string? InvoiceNumber { get; set; }
    [JsonProperty("jobId")] public string? JobId { get; set; }
    [JsonProperty("noTax")] public bool? NoTax { get; set; }
    [JsonProperty("workOrderId")] public string? WorkOrderId { get; set; }
}

public class CreateJobExpenseInvoice
{
    [JsonProperty("accountNumber")] public string? AccountNumber { get; set; }
    [JsonProperty("amount")] public decimal? Amount { get; set; }
    [JsonProperty("approvalStatus")] public string? ApprovalStatus { get; set; }
    [JsonProperty("assignedToId")] public string? AssignedToId { get; set; }
    [JsonProperty("attachmentId")] public string? AttachementId { get; set; }
    [JsonProperty("description")] public string? Description { get; set; }
    [JsonProperty("dueDate")] public DateTime? DueDate { get; set; }
    [JsonProperty("incurredDate")] public DateTime? IncurredDate { get; set; }
    [JsonProperty("invoiceNumber")] public string? InvoiceNumber { get; set; }
    [JsonProperty("jobExpenseInvoiceStatusName")] public string? JobExpenseInvoiceStatusName { get; set; }
    [JsonProperty("jobExpenseInvoiceTypeName")] public string? JobExpenseInvoiceTypeName { get; set; }
    [JsonProperty("jobId")] public string? JobId { get; set; }
    [JsonProperty("noTax")] public bool? NoTax { get; set; }
}

/// <summary>A work order's attributes sent back on update (142 copies them from the fetched work order).</summary>
public class UpdateWorkOrder
{
    /// <summary>
    /// Start, End and their times stay strings, matching WorkOrderAttributes, so values copied from
    /// a fetched work order pass through exactly as the service sent them.
    /// </summary>
    [JsonProperty("attachmentId")] public string? AttachmentId { get; set; }
    [JsonProperty("costTaxTotal")] public decimal? CostTaxTotal { get; set; }
    [JsonProperty("end")] public string? End { get; set; }
    [JsonProperty("endTime")] public string? EndTime { get; set; }
    [JsonProperty("jobId")] public string? JobId { get; set; }
    [JsonProperty("labourCostTotal")] public decimal? LabourCostTotal { get; set; }
    [JsonProperty("materialCostTotal")] public decimal? MaterialCostTotal { get; set; }
    [JsonProperty("start")] public string? Start { get; set; }
    [JsonProperty("startTime")] public string? StartTime { get; set; }
    [JsonProperty("version")] public int? Version { get; set; }
    [JsonProperty("workOrderStatus")] public string? WorkOrderStatus { get; set; }
}
