/*
 * Reads one field of a contact response by name, for callers that hold the field as a string.
 * GetFieldValue converts the string to a ContactFields value with ContactLookupFieldsMapper and
 * hands it to GetPropertyValue, whose switch returns the matching property as object. Flat
 * attributes are returned as stored. Nested address and subcontractor values are reached through
 * null-conditional access, so a contact without those blocks does not throw, but the two blocks
 * return different things when absent.
 */
using System;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Common.FieldExtractors;

public class ContactFieldExtractor : IFieldExtractor<Contact>
{
    /// <summary>
    /// Cases fall into three groups: Id read straight off the model, plain Attributes properties
    /// returned unchanged (null stays null), and the nested Address and Subcontractor blocks.
    /// Attributes itself is dereferenced without a check, so every case except Id needs it to be
    /// non-null.
    /// </summary>
    public object GetPropertyValue(Contact contact, ContactFields field)
    {
        // Address fields never return null. If Address is missing, or the part itself is null, ??
        // gives an empty string, so AddressState on a contact with no address yields "".
        // Subcontractor fields have no such fallback, so a contact with no Subcontractor yields
        // null for each of them, including SubcontractorGstRegistered, whose value ?. lifts to a
        // nullable. An enum value with no arm reaches the discard and throws with its name.
        return field switch
        {
            ContactFields.Abn
                => contact.Attributes.Abn,
            ContactFields.Acn
                => contact.Attributes.Acn,
            ContactFields.AddressAddressLine1
                => contact.Attributes.Address?.AddressLine1 ?? string.Empty,
            ContactFields.AddressCountry
                => contact.Attributes.Address?.Country ?? string.Empty,
            ContactFields.AddressPostcode
                => contact.Attributes.Address?.Postcode ?? string.Empty,
            ContactFields.AddressState
                => contact.Attributes.Address?.State ?? string.Empty,
            ContactFields.AddressSuburb
                => contact.Attributes.Address?.Suburb ?? string.Empty,
            ContactFields.ContactEmail
                => contact.Attributes.ContactEmail,
            ContactFields.ContactType
                => contact.Attributes.ContactType,
            ContactFields.CreatedAt
                => contact.Attributes.CreatedAt,
            ContactFields.CreatedBy
                => contact.Attributes.CreatedBy,
            ContactFields.FinanceRef
                => contact.Attributes.FinanceRef,
            ContactFields.FirstName
                => contact.Attributes.FirstName,
            ContactFields.HomeNumber
                => contact.Attributes.HomeNumber,
            ContactFields.Id
                => contact.Id,
            ContactFields.IsIndividual
                => contact.Attributes.IsIndividual,
            ContactFields.LastName
                => contact.Attributes.LastName,
            ContactFields.LevesysRef
                => contact.Attributes.LevesysRef,
            ContactFields.MobileNumber
                => contact.Attributes.MobileNumber,
            ContactFields.Name
                => contact.Attributes.Name,
            ContactFields.Notes
                => contact.Attributes.Notes,
            ContactFields.Position
                => contact.Attributes.Position,
            ContactFields.PreferredContactNumber
                => contact.Attributes.PreferredContactNumber,
            ContactFields.PreferredContactNumberValue
                => contact.Attributes.PreferredContactNumberValue,
            ContactFields.PrimaryContact
                => contact.Attributes.PrimaryContact,
            ContactFields.PurchasesAccountNumber
                => contact.Attributes.PurchasesAccountNumber,
            ContactFields.PurchasesPaymentTermType
                => contact.Attributes.PurchasesPaymentTermType,
            ContactFields.PurchasesPaymentTermValue
                => contact.Attributes.PurchasesPaymentTermValue,
            ContactFields.SalesAccountNumber
                => contact.Attributes.SalesAccountNumber,
            ContactFields.SalesPaymentTermType
                => contact.Attributes.SalesPaymentTermType,
            ContactFields.SalesPaymentTermValue
                => contact.Attributes.SalesPaymentTermValue,
            ContactFields.Salutation
                => contact.Attributes.Salutation,
            ContactFields.Status
                => contact.Attributes.Status,
            ContactFields.SubcontractorContactNumber
                => contact.Attributes.Subcontractor?.ContactNumber,
            ContactFields.SubcontractorGstRegistered
                => contact.Attributes.Subcontractor?.GstRegistered,
            ContactFields.SubcontractorPaymentAccountBsb
                => contact.Attributes.Subcontractor?.PaymentAccountBsb,
            ContactFields.SubcontractorPaymentAccountName
                => contact.Attributes.Subcontractor?.PaymentAccountName,
            ContactFields.SubcontractorPaymentAccountNumber
                => contact.Attributes.Subcontractor?.PaymentAccountNumber,
            ContactFields.SubcontractorServiceAreas
                => contact.Attributes.Subcontractor?.ServiceAreas,
            ContactFields.UpdatedAt
                => contact.Attributes.UpdatedAt,
            ContactFields.UpdatedBy
                => contact.Attributes.UpdatedBy,
            ContactFields.Version
                => contact.Attributes.Version,
            ContactFields.WorkNumber
                => contact.Attributes.WorkNumber,
            ContactFields.XeroRef
                => contact.Attributes.XeroRef,
            _ => throw new Exception($"Unsupported Contact field '{field}'")
        };
    }

    /// <summary>
    /// Entry point for string field names: the name is resolved to the enum before any property is
    /// read. Handling of an unrecognised name belongs to the mapper; only an enum value with no
    /// switch arm reaches the exception in GetPropertyValue.
    /// </summary>
    public object GetFieldValue(Contact model, string field)
    {
        var field_mapper = new ContactLookupFieldsMapper();
        return GetPropertyValue(model, field_mapper.MapToEnum(field));
    }
}
