/*
 * Maps each invoice field enum value to a search column: the member path that selects the value,
 * the header text and the allowed operators. EnumFromId then turns a member path back into its
 * enum value. The Fields dictionary and the switch in EnumFromId hold the same path strings and
 * must be kept in step. If a path is changed in one place only, a round trip from enum to path and
 * back throws. Five mappings are exposed as public fields so that other search classes can refer
 * to them directly, for example for default columns or searchable fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.ArInvoices;

public class SearchArInvoicesDisplayFields : IDisplayFieldsMapper<ArInvoiceFields>
{
    /// <summary>
    /// The property is expression-bodied, so every read builds a new dictionary. Callers cannot
    /// change a shared table, and each read costs one allocation. The five entries that reuse
    /// instance fields return those same objects, so reference equality holds for them across
    /// reads. Every entry offers StringOperators, including dates, totals and the synced flag.
    /// </summary>
    public IReadOnlyDictionary<ArInvoiceFields, SearchFieldMapping> Fields =>
        new Dictionary<ArInvoiceFields, SearchFieldMapping>
        {
            {ArInvoiceFields.AccountNumber, AccountNumber},
            {
                ArInvoiceFields.AccountsReceivableInvoiceStatus,
                new SearchFieldMapping("Attributes.AccountsReceivableInvoiceStatus",
                    "Accounts Receivable Invoice Status", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.AccountsReceivableType,
                new SearchFieldMapping("Attributes.AccountsReceivableType", "Accounts Receivable Type",
                    SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.AttachmentId,
                new SearchFieldMapping("Attributes.AttachmentId", "Attachment Id", SearchOperators.StringOperators)
            },
            {ArInvoiceFields.CreatedAt, CreatedAt},
            {
                ArInvoiceFields.CreatedBy,
                new SearchFieldMapping("Attributes.CreatedBy", "Created By", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.DueDate,
                new SearchFieldMapping("Attributes.DueDate", "Due Date", SearchOperators.StringOperators)
            },
            {ArInvoiceFields.InvoiceNumber, InvoiceNumber},
            {ArInvoiceFields.InvoicedDate, InvoicedDate},
            {
                ArInvoiceFields.InvoicedTo,
                new SearchFieldMapping("Attributes.InvoicedTo", "Invoiced To", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.Id,
                new SearchFieldMapping("Id", "Id", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.IsSynced,
                new SearchFieldMapping("Attributes.IsSynced", "Is Synced", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.JobId,
                new SearchFieldMapping("Attributes.JobId", "Job Id", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.ProgressPaymentNumber,
                new SearchFieldMapping("Attributes.ProgressPaymentNumber", "Progress Payment Number",
                    SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.ProgressPaymentPercentage,
                new SearchFieldMapping("Attributes.ProgressPaymentPercentage", "Progress Payment Percentage",
                    SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.ShowExcessAs,
                new SearchFieldMapping("Attributes.ShowExcessAs", "Show Excess As", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.Subtotal,
                new SearchFieldMapping("Attributes.Subtotal", "Subtotal", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.TaxTotal,
                new SearchFieldMapping("Attributes.TaxTotal", "Tax Total", SearchOperators.StringOperators)
            },
            {ArInvoiceFields.Total, Total},
            {
                ArInvoiceFields.UpdatedAt,
                new SearchFieldMapping("Attributes.UpdatedAt", "Updated At", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.UpdatedBy,
                new SearchFieldMapping("Attributes.UpdatedBy", "Updated By", SearchOperators.StringOperators)
            },
            {
                ArInvoiceFields.Version,
                new SearchFieldMapping("Attributes.Version", "Version", SearchOperators.StringOperators)
            }
        };

    /// <summary>
    /// These shared mappings are referenced both from Fields and by name from
    /// SearchArInvoicesService and SearchArInvoicesWindowOptions. Changing a path here changes the
    /// dictionary entry, the default search field and the default columns together.
    /// </summary>
    public readonly SearchFieldMapping InvoicedDate =
        new("Attributes.InvoicedDate", "Invoiced Date", SearchOperators.StringOperators);

    public readonly SearchFieldMapping AccountNumber =
        new("Attributes.AccountNumber", "Account Number", SearchOperators.StringOperators);

    public readonly SearchFieldMapping InvoiceNumber =
        new("Attributes.InvoiceNumber", "Invoice Number", SearchOperators.StringOperators);

    public readonly SearchFieldMapping CreatedAt =
        new("Attributes.CreatedAt", "Created At", SearchOperators.StringOperators);

    public readonly SearchFieldMapping Total =
        new("Attributes.Total", "Total", SearchOperators.StringOperators);

    /// <summary>
    /// Inverse of Fields: takes a member path such as one that came back from the search window and
    /// returns the matching enum key. The match is exact and case-sensitive. For example,
    /// "Attributes.Total" gives ArInvoiceFields.Total, while "Total" or "attributes.total" falls
    /// through to the exception.
    /// </summary>
    public ArInvoiceFields EnumFromId(string field_id)
    {
        switch (field_id)
        {
            case "Attributes.AccountNumber":
                return ArInvoiceFields.AccountNumber;
            case "Attributes.AccountsReceivableInvoiceStatus":
                return ArInvoiceFields.AccountsReceivableInvoiceStatus;
            case "Attributes.AccountsReceivableType":
                return ArInvoiceFields.AccountsReceivableType;
            case "Attributes.AttachmentId":
                return ArInvoiceFields.AttachmentId;
            case "Attributes.CreatedAt":
                return ArInvoiceFields.CreatedAt;
            case "Attributes.CreatedBy":
                return ArInvoiceFields.CreatedBy;
            case "Attributes.DueDate":
                return ArInvoiceFields.DueDate;
            case "Attributes.InvoiceNumber":
                return ArInvoiceFields.InvoiceNumber;
            case "Attributes.InvoicedDate":
                return ArInvoiceFields.InvoicedDate;
            case "Attributes.InvoicedTo":
                return ArInvoiceFields.InvoicedTo;
            // This case must match the bare "Id" path used in Fields, without the prefix.
            case "Id":
                return ArInvoiceFields.Id;
            case "Attributes.IsSynced":
                return ArInvoiceFields.IsSynced;
            case "Attributes.JobId":
                return ArInvoiceFields.JobId;
            case "Attributes.ProgressPaymentNumber":
                return ArInvoiceFields.ProgressPaymentNumber;
            case "Attributes.ProgressPaymentPercentage":
                return ArInvoiceFields.ProgressPaymentPercentage;
            case "Attributes.ShowExcessAs":
                return ArInvoiceFields.ShowExcessAs;
            case "Attributes.Subtotal":
                return ArInvoiceFields.Subtotal;
            case "Attributes.TaxTotal":
                return ArInvoiceFields.TaxTotal;
            case "Attributes.Total":
                return ArInvoiceFields.Total;
            case "Attributes.UpdatedAt":
                return ArInvoiceFields.UpdatedAt;
            case "Attributes.UpdatedBy":
                return ArInvoiceFields.UpdatedBy;
            case "Attributes.Version":
                return ArInvoiceFields.Version;
            // An unknown or null path throws a plain Exception rather than returning a default. A
            // mapping added to Fields without a case here will fail at run time.
            default:
                throw new Exception($"Unsupported Ar Invoice field '{field_id}'");
        }
    }
}
