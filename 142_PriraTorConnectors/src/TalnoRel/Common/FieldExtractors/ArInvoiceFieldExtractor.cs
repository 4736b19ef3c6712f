/*
 * Reads one field of an accounts-receivable invoice response by name. GetFieldValue turns the
 * caller's field string into an ArInvoiceFields value through ArInvoiceLookupFieldsMapper.
 * GetPropertyValue then picks the matching property with a switch and returns it as object, so any
 * value-type attribute comes back boxed. The Id case reads the model's own Id; every other case
 * reads from Attributes, which must then be non-null.
 */
using System;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Common.FieldExtractors;

public class ArInvoiceFieldExtractor : IFieldExtractor<ArInvoice>
{
    /// <summary>
    /// Each enum member maps one to one onto a property, with no conversion or defaulting, so a
    /// null property comes back as null. Any enum value without an arm falls to the discard and
    /// throws an Exception with the value's name in the message.
    /// </summary>
    public object GetPropertyValue(ArInvoice ar_invoice, ArInvoiceFields field)
    {
        return field switch
        {
            ArInvoiceFields.AccountNumber
                => ar_invoice.Attributes.AccountNumber,
            ArInvoiceFields.AccountsReceivableInvoiceStatus
                => ar_invoice.Attributes.AccountsReceivableInvoiceStatus,
            ArInvoiceFields.AccountsReceivableType
                => ar_invoice.Attributes.AccountsReceivableType,
            ArInvoiceFields.AttachmentId
                => ar_invoice.Attributes.AttachmentId,
            ArInvoiceFields.CreatedAt
                => ar_invoice.Attributes.CreatedAt,
            ArInvoiceFields.CreatedBy
                => ar_invoice.Attributes.CreatedBy,
            ArInvoiceFields.DueDate
                => ar_invoice.Attributes.DueDate,
            ArInvoiceFields.InvoiceNumber
                => ar_invoice.Attributes.InvoiceNumber,
            ArInvoiceFields.InvoicedDate
                => ar_invoice.Attributes.InvoicedDate,
            ArInvoiceFields.InvoicedTo
                => ar_invoice.Attributes.InvoicedTo,
            ArInvoiceFields.Id
                => ar_invoice.Id,
            ArInvoiceFields.IsSynced
                => ar_invoice.Attributes.IsSynced,
            ArInvoiceFields.JobId
                => ar_invoice.Attributes.JobId,
            ArInvoiceFields.ProgressPaymentNumber
                => ar_invoice.Attributes.ProgressPaymentNumber,
            ArInvoiceFields.ProgressPaymentPercentage
                => ar_invoice.Attributes.ProgressPaymentPercentage,
            ArInvoiceFields.ShowExcessAs
                => ar_invoice.Attributes.ShowExcessAs,
            ArInvoiceFields.Subtotal
                => ar_invoice.Attributes.Subtotal,
            ArInvoiceFields.TaxTotal
                => ar_invoice.Attributes.TaxTotal,
            ArInvoiceFields.Total
                => ar_invoice.Attributes.Total,
            ArInvoiceFields.UpdatedAt
                => ar_invoice.Attributes.UpdatedAt,
            ArInvoiceFields.UpdatedBy
                => ar_invoice.Attributes.UpdatedBy,
            ArInvoiceFields.Version
                => ar_invoice.Attributes.Version,
            _ => throw new Exception($"Unsupported Ar Invoice field '{field}'")
        };
    }

    public object GetFieldValue(ArInvoice model, string field)
    {
        // A fresh mapper is built on each call. The string-to-enum step, including what happens
        // with a name it does not recognise, belongs entirely to MapToEnum.
        var field_mapper = new ArInvoiceLookupFieldsMapper();
        return GetPropertyValue(model, field_mapper.MapToEnum(field));
    }
}
