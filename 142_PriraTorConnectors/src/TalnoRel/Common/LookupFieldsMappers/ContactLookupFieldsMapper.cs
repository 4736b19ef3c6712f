/*
 * Converts contact lookup field names between strings and ContactFields values in both directions,
 * and parses a "field|direction" sort expression into a SortOrder whose field is resolved by
 * MapToEnum. Several names differ from their enum members: the address parts use bare names such
 * as "street", "country" and "postcode", and the subcontractor members use dotted names such as
 * "subcontractor.gstRegistered". The forward and reverse tables mirror each other, so each name
 * survives a round trip through both methods.
 */
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;

namespace PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

public class ContactLookupFieldsMapper : ILookupFieldsMapper<ContactFields>
{
    /// <summary>
    /// Exact, case-sensitive lookup; any other text, including null or an empty string, reaches the
    /// discard arm and throws. For example "street" gives Address and "subcontractor.serviceAreas"
    /// gives SubcontractorServiceAreas, while "address" or "serviceAreas" alone throw, because the
    /// dotted prefix is part of the name.
    /// </summary>
    public ContactFields MapToEnum(string field)
    {
        return field switch
        {
            "abn" => ContactFields.Abn,
            "acn" => ContactFields.Acn,
            "street" => ContactFields.Address,
            "country" => ContactFields.AddressCountry,
            "postcode" => ContactFields.AddressPostcode,
            "state" => ContactFields.AddressState,
            "suburb" => ContactFields.AddressSuburb,
            "contactEmail" => ContactFields.ContactEmail,
            "contactType" => ContactFields.ContactType,
            "createdAt" => ContactFields.CreatedAt,
            "createdBy" => ContactFields.CreatedBy,
            "financeRef" => ContactFields.FinanceRef,
            "firstName" => ContactFields.FirstName,
            "homeNumber" => ContactFields.HomeNumber,
            "id" => ContactFields.Id,
            "isIndividual" => ContactFields.IsIndividual,
            "lastName" => ContactFields.LastName,
            "levesysRef" => ContactFields.LeveSysRef,
            "mobileNumber" => ContactFields.MobileNumber,
            "name" => ContactFields.Name,
            "notes" => ContactFields.Notes,
            "position" => ContactFields.Position,
            "preferredContactNumber" => ContactFields.PreferredContactNumber,
            "preferredContactNumberValue" => ContactFields.PreferredContactNumberValue,
            "primaryContact" => ContactFields.PrimaryContact,
            "purchasesAccountNumber" => ContactFields.PurchasesAccountNumber,
            "purchasesPaymentTermType" => ContactFields.PurchasesPaymentTermType,
            "purchasesPaymentTermValue" => ContactFields.PurchasesPaymentTermValue,
            "salesAccountNumber" => ContactFields.SalesAccountNumber,
            "salesPaymentTermType" => ContactFields.SalesPaymentTermType,
            "salesPaymentTermValue" => ContactFields.SalesPaymentTermValue,
            "salutation" => ContactFields.Salutation,
            "status" => ContactFields.Status,
            "subcontractor.contactNumber" => ContactFields.SubcontractorContactNumber,
            "subcontractor.gstRegistered" => ContactFields.SubcontractorGstRegistered,
            "subcontractor.paymentAccountBsb" => ContactFields.SubcontractorPaymentAccountBsb,
            "subcontractor.paymentAccountName" => ContactFields.SubcontractorPaymentAccountName,
            "subcontractor.paymentAccountNumber" => ContactFields.SubcontractorPaymentAccountNumber,
            "subcontractor.serviceAreas" => ContactFields.SubcontractorServiceAreas,
            "updatedAt" => ContactFields.UpdatedAt,
            "updatedBy" => ContactFields.UpdatedBy,
            "version" => ContactFields.Version,
            "workNumber" => ContactFields.WorkNumber,
            "xeroRef" => ContactFields.XeroRef,
            _ => throw new Exception($"Unsupported Contact field '{field}'")
        };
    }

    /// <summary>
    /// Reverse of MapToEnum, producing the same names, e.g. AddressSuburb back to "suburb". A
    /// member added to ContactFields without an arm here throws at run time rather than failing to
    /// compile, since the discard arm satisfies the switch, so both tables need the new pair.
    /// </summary>
    public string MapToString(ContactFields field)
    {
        return field switch
        {
            ContactFields.Abn => "abn",
            ContactFields.Acn => "acn",
            ContactFields.Address => "street",
            ContactFields.AddressCountry => "country",
            ContactFields.AddressPostcode => "postcode",
            ContactFields.AddressState => "state",
            ContactFields.AddressSuburb => "suburb",
            ContactFields.ContactEmail => "contactEmail",
            ContactFields.ContactType => "contactType",
            ContactFields.CreatedAt => "createdAt",
            ContactFields.CreatedBy => "createdBy",
            ContactFields.FinanceRef => "financeRef",
            ContactFields.FirstName => "firstName",
            ContactFields.HomeNumber => "homeNumber",
            ContactFields.Id => "id",
            ContactFields.IsIndividual => "isIndividual",
            ContactFields.LastName => "lastName",
            ContactFields.LeveSysRef => "levesysRef",
            ContactFields.MobileNumber => "mobileNumber",
            ContactFields.Name => "name",
            ContactFields.Notes => "notes",
            ContactFields.Position => "position",
            ContactFields.PreferredContactNumber => "preferredContactNumber",
            ContactFields.PreferredContactNumberValue => "preferredContactNumberValue",
            ContactFields.PrimaryContact => "primaryContact",
            ContactFields.PurchasesAccountNumber => "purchasesAccountNumber",
            ContactFields.PurchasesPaymentTermType => "purchasesPaymentTermType",
            ContactFields.PurchasesPaymentTermValue => "purchasesPaymentTermValue",
            ContactFields.SalesAccountNumber => "salesAccountNumber",
            ContactFields.SalesPaymentTermType => "salesPaymentTermType",
            ContactFields.SalesPaymentTermValue => "salesPaymentTermValue",
            ContactFields.Salutation => "salutation",
            ContactFields.Status => "status",
            ContactFields.SubcontractorContactNumber => "subcontractor.contactNumber",
            ContactFields.SubcontractorGstRegistered => "subcontractor.gstRegistered",
            ContactFields.SubcontractorPaymentAccountBsb => "subcontractor.paymentAccountBsb",
            ContactFields.SubcontractorPaymentAccountName => "subcontractor.paymentAccountName",
            ContactFields.SubcontractorPaymentAccountNumber => "subcontractor.paymentAccountNumber",
            ContactFields.SubcontractorServiceAreas => "subcontractor.serviceAreas",
            ContactFields.UpdatedAt => "updatedAt",
            ContactFields.UpdatedBy => "updatedBy",
            ContactFields.Version => "version",
            ContactFields.WorkNumber => "workNumber",
            ContactFields.XeroRef => "xeroRef",
            _ => throw new Exception($"Unsupported Contact field '{field}'")
        };
    }

    /// <summary>
    /// Yields null when the expression is null or empty, leaving the caller with no sort order
    /// rather than a default field.
    /// </summary>
    public SortOrder<ContactFields> MapToSortOrder(string sort_expression)
    {
        SortOrder<ContactFields> order = null;

        if (!string.IsNullOrEmpty(sort_expression))
        {
            // Empty segments are dropped before trimming, so " lastName | DESC " becomes
            // ["lastName","DESC"], but a whitespace-only segment survives as an empty string and
            // still counts as a part.
            var parts = sort_expression.Split('|',
                    StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .ToArray();

            // Ascending is the default whenever no direction part is supplied.
            var sort_direction = SortDirection.Ascending;

            // Only exactly two parts read a direction: with "name|ASC|x" there are three parts, so
            // the direction is ignored and ascending is kept with "name" as the field.
            if (parts.Length == 2)
            {
                // Direction matching is case-sensitive; "ASC" and "DESC" are the only accepted
                // words, so "desc" or "Descending" throws.
                sort_direction = parts.LastOrDefault() switch
                {
                    "ASC" => SortDirection.Ascending,
                    "DESC" => SortDirection.Descending,
                    _ => throw new Exception("Unknown sort direction")
                };
            }

            // The field is always the first part; if the expression held only separators such as
            // "||", there are no parts, FirstOrDefault returns null and MapToEnum throws.
            order = new SortOrder<ContactFields>
            {
                SortField = MapToEnum(parts.FirstOrDefault()),
                SortDirection = sort_direction
            };
        }

        // Callers get null here when no sort expression was given.
        return order;
    }
}
