/*
 * Converts AR invoice lookup field names between their string form and ArInvoiceFields values, in
 * both directions, and turns a "field|direction" sort expression into a SortOrder. MapToSortOrder
 * resolves its field through MapToEnum, so the name table there also decides which sort fields are
 * accepted. The two switch tables are mirror images, so a name that goes to an enum comes back
 * unchanged.
 */
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;

namespace PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

public class ArInvoiceLookupFieldsMapper : ILookupFieldsMapper<ArInvoiceFields>
{
    /// <summary>
    /// Matches are exact and case-sensitive: "dueDate" gives DueDate, but "DueDate" or null falls
    /// to the discard arm and throws. The status member is reached by the longer name
    /// "accountsReceivableInvoiceStatus", not "status".
    /// </summary>
    public ArInvoiceFields MapToEnum(string field)
    {
        return field switch
        {
            "accountNumber" => ArInvoiceFields.AccountNumber,
            "accountsReceivableInvoiceStatus" => ArInvoiceFields.Status,
            "accountsReceivableType" => ArInvoiceFields.AccountsReceivableType,
            "attachmentId" => ArInvoiceFields.AttachmentId,
            "createdAt" => ArInvoiceFields.CreatedAt,
            "createdBy" => ArInvoiceFields.CreatedBy,
            "dueDate" => ArInvoiceFields.DueDate,
            "id" => ArInvoiceFields.Id,
            "invoiceNumber" => ArInvoiceFields.InvoiceNumber,
            "invoicedDate" => ArInvoiceFields.InvoicedDate,
            "invoicedTo" => ArInvoiceFields.InvoicedTo,
            "isSynced" => ArInvoiceFields.IsSynced,
            "jobId" => ArInvoiceFields.JobId,
            "progressPaymentNumber" => ArInvoiceFields.ProgressPaymentNumber,
            "progressPaymentPercentage" => ArInvoiceFields.ProgressPaymentPercentage,
            "showExcessAs" => ArInvoiceFields.ShowExcessAs,
            "subtotal" => ArInvoiceFields.Subtotal,
            "taxTotal" => ArInvoiceFields.TaxTotal,
            "total" => ArInvoiceFields.Total,
            "updatedAt" => ArInvoiceFields.UpdatedAt,
            "updatedBy" => ArInvoiceFields.UpdatedBy,
            "version" => ArInvoiceFields.Version,
            _ => throw new Exception($"Unsupported Ar Invoice field '{field}'")
        };
    }

    /// <summary>
    /// Inverse of MapToEnum; any entry added to one table needs its partner here, otherwise a round
    /// trip fails. An enum value with no arm, such as an undefined cast integer, throws.
    /// </summary>
    public string MapToString(ArInvoiceFields field)
    {
        return field switch
        {
            ArInvoiceFields.AccountNumber => "accountNumber",
            ArInvoiceFields.Status => "accountsReceivableInvoiceStatus",
            ArInvoiceFields.AccountsReceivableType => "accountsReceivableType",
            ArInvoiceFields.AttachmentId => "attachmentId",
            ArInvoiceFields.CreatedAt => "createdAt",
            ArInvoiceFields.CreatedBy => "createdBy",
            ArInvoiceFields.DueDate => "dueDate",
            ArInvoiceFields.Id => "id",
            ArInvoiceFields.InvoiceNumber => "invoiceNumber",
            ArInvoiceFields.InvoicedDate => "invoicedDate",
            ArInvoiceFields.InvoicedTo => "invoicedTo",
            ArInvoiceFields.IsSynced => "isSynced",
            ArInvoiceFields.JobId => "jobId",
            ArInvoiceFields.ProgressPaymentNumber => "progressPaymentNumber",
            ArInvoiceFields.ProgressPaymentPercentage => "progressPaymentPercentage",
            ArInvoiceFields.ShowExcessAs => "showExcessAs",
            ArInvoiceFields.Subtotal => "subtotal",
            ArInvoiceFields.TaxTotal => "taxTotal",
            ArInvoiceFields.Total => "total",
            ArInvoiceFields.UpdatedAt => "updatedAt",
            ArInvoiceFields.UpdatedBy => "updatedBy",
            ArInvoiceFields.Version => "version",
            _ => throw new Exception($"Unsupported Ar Invoice field '{field}'")
        };
    }

    /// <summary>
    /// Returns null for a null or empty expression, meaning no sort. For "dueDate|DESC" the trimmed
    /// parts are ["dueDate","DESC"], giving DueDate descending.
    /// </summary>
    public SortOrder<ArInvoiceFields> MapToSortOrder(string sort_expression)
    {
        SortOrder<ArInvoiceFields> order = null;

        if (!string.IsNullOrEmpty(sort_expression))
        {
            var parts = sort_expression.Split('|',
                    StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .ToArray();

            var sort_direction = SortDirection.Ascending;

            // A direction is read only when there are exactly two parts; "total" alone, or three
            // or more parts, keeps ascending. Direction text is case-sensitive, so "desc" throws.
            if (parts.Length == 2)
            {
                sort_direction = parts.LastOrDefault() switch
                {
                    "ASC" => SortDirection.Ascending,
                    "DESC" => SortDirection.Descending,
                    _ => throw new Exception("Unknown sort direction")
                };
            }

            // An expression of only separators leaves no parts, so FirstOrDefault yields null and
            // MapToEnum throws.
            order = new SortOrder<ArInvoiceFields>
            {
                SortField = MapToEnum(parts.FirstOrDefault()),
                SortDirection = sort_direction
            };
        }

        return order;
    }
}
