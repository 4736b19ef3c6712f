// Missing from the shipped part: the service's answer documents, as the client reads them: the record or list
// under "data" (each record with its id, its type and its attributes) and the paging under "meta.pagination".
namespace PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models;

public class ResponseModel<TData>
{
    public TData Data { get; set; } = default!;

    public Meta? Meta { get; set; }
}

public class Meta
{
    public Pagination? Pagination { get; set; }
}

public class Pagination
{
    public int? Total { get; set; }

    public int? Count { get; set; }

    public int? CurrentPage { get; set; }
}

public abstract class Model<TAttributes> : IModel where TAttributes : new()
{
    public string Id { get; set; } = string.Empty;

    public string? Type { get; set; }

    public TAttributes Attributes { get; set; } = new();
}

public class Job : Model<JobAttributes>;

public class JobAttributes;

public class ArInvoice : Model<ArInvoiceAttributes>;

public class ArInvoiceAttributes;

public class WorkOrder : Model<WorkOrderAttributes>;

public class WorkOrderAttributes;

public class Contact : Model<ContactAttributes>;

public class ContactAttributes;

public class User : Model<UserAttributes>;

public class UserAttributes;

public class AttachmentType : Model<AttachmentTypeAttributes>;

public class AttachmentTypeAttributes
{
    public string? Label { get; set; }
}

public class CreateAttachmentResult : Model<CreateAttachmentResultAttributes>;

public class CreateAttachmentResultAttributes
{
    public long Size { get; set; }
}
