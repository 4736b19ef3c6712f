/*
 * Maps each contact field to the search path, column label and operator set the search window uses
 * for it, and maps a path string back to its field. Eight of these mappings are public readonly
 * instance fields, so the other search classes can refer to them directly, and `Fields` reuses
 * those same objects for their entries. `EnumFromId` has to be kept in step with the paths in
 * `Fields` by hand. Every mapping here offers the string operator set, including those for dates,
 * flags and numbers.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Contacts;

/// <summary>
/// Callers construct this with `new()`; it holds no state beyond the eight mapping fields.
/// </summary>
public class SearchContactsDisplayFields : IDisplayFieldsMapper<ContactFields>
    {
        /// <summary>
        /// Expression-bodied, so each read builds a new dictionary. The eight shared fields are
        /// instance initializers that run before any property can be read, so they are never null
        /// here. "Id" is the only path without the "Attributes." prefix. Some labels differ from
        /// the field names: PreferredContactNumber shows as "Preferred Contact Number Type", and
        /// the separate PreferredContactNumberValue entry shows as "Contact Number". A repeated key
        /// in this initializer would throw on every read.
        /// </summary>
        public IReadOnlyDictionary<ContactFields, SearchFieldMapping> Fields =>
            new Dictionary<ContactFields, SearchFieldMapping>
            {
                {ContactFields.Abn, new SearchFieldMapping("Attributes.Abn","Abn", SearchOperators.StringOperators)},
                {ContactFields.Acn, new SearchFieldMapping("Attributes.Acn","Acn", SearchOperators.StringOperators)},
                {ContactFields.AddressAddressLine1,AddressAddressLine1},
                {ContactFields.AddressCountry, new SearchFieldMapping("Attributes.Address.Country","Country", SearchOperators.StringOperators)},
                {ContactFields.AddressPostcode,AddressPostcode},
                {ContactFields.AddressState,AddressState},
                {ContactFields.AddressSuburb,AddressSuburb},
                {ContactFields.ContactEmail,ContactEmail},
                {ContactFields.ContactType,ContactType},
                {ContactFields.CreatedAt, new SearchFieldMapping("Attributes.CreatedAt","Created At", SearchOperators.StringOperators)},
                {ContactFields.CreatedBy, new SearchFieldMapping("Attributes.CreatedBy","Created By", SearchOperators.StringOperators)},
                {ContactFields.FinanceRef, new SearchFieldMapping("Attributes.FinanceRef","Finance Ref", SearchOperators.StringOperators)},
                {ContactFields.FirstName, new SearchFieldMapping("Attributes.FirstName","First Name", SearchOperators.StringOperators)},
                {ContactFields.HomeNumber, new SearchFieldMapping("Attributes.HomeNumber","Home Number", SearchOperators.StringOperators)},
                {ContactFields.Id, new SearchFieldMapping("Id","Id",SearchOperators.StringOperators)},
                {ContactFields.IsIndividual, new SearchFieldMapping("Attributes.IsIndividual","Is Individual", SearchOperators.StringOperators)},
                {ContactFields.LastName, new SearchFieldMapping("Attributes.LastName","Last Name", SearchOperators.StringOperators)},
                {ContactFields.LevesysRef, new SearchFieldMapping("Attributes.LevesysRef","LevesysRef", SearchOperators.StringOperators)},
                {ContactFields.MobileNumber, new SearchFieldMapping("Attributes.MobileNumber","Mobile Number", SearchOperators.StringOperators)},
                {ContactFields.Name, Name},
                {ContactFields.Notes, new SearchFieldMapping("Attributes.Notes","Notes", SearchOperators.StringOperators)},
                {ContactFields.Position, new SearchFieldMapping("Attributes.Position","Position", SearchOperators.StringOperators)},
                {ContactFields.PreferredContactNumber, new SearchFieldMapping("Attributes.PreferredContactNumber","Preferred Contact Number Type", SearchOperators.StringOperators)},
                {ContactFields.PreferredContactNumberValue, PreferredContactNumberValue},
                {ContactFields.PrimaryContact, new SearchFieldMapping("Attributes.PrimaryContact","Primary Contact", SearchOperators.StringOperators)},
                {ContactFields.PurchasesAccountNumber, new SearchFieldMapping("Attributes.PurchasesAccountNumber","Purchases Account Number", SearchOperators.StringOperators)},
                {ContactFields.PurchasesPaymentTermType, new SearchFieldMapping("Attributes.PurchasesPaymentTermType","Purchases Payment Term Type", SearchOperators.StringOperators)},
                {ContactFields.PurchasesPaymentTermValue, new SearchFieldMapping("Attributes.PurchasesPaymentTermValue","Purchases Payment Term Value", SearchOperators.StringOperators)},
                {ContactFields.SalesAccountNumber, new SearchFieldMapping("Attributes.SalesAccountNumber","Sales Account Number", SearchOperators.StringOperators)},
                {ContactFields.SalesPaymentTermType, new SearchFieldMapping("Attributes.SalesPaymentTermType","Sales Payment Term Type", SearchOperators.StringOperators)},
                {ContactFields.SalesPaymentTermValue, new SearchFieldMapping("Attributes.SalesPaymentTermValue","Sales Payment Term Value", SearchOperators.StringOperators)},
                {ContactFields.Salutation, new SearchFieldMapping("Attributes.Salutation","Salutation", SearchOperators.StringOperators)},
                {ContactFields.Status, new SearchFieldMapping("Attributes.Status","Status", SearchOperators.StringOperators)},
                {ContactFields.UpdatedAt, new SearchFieldMapping("Attributes.UpdatedAt","Updated At", SearchOperators.StringOperators)},
                {ContactFields.UpdatedBy, new SearchFieldMapping("Attributes.UpdatedBy","Updated By", SearchOperators.StringOperators)},
                {ContactFields.Version, new SearchFieldMapping("Attributes.Version","Version", SearchOperators.StringOperators)},
                {ContactFields.WorkNumber, new SearchFieldMapping("Attributes.WorkNumber","Worknumber", SearchOperators.StringOperators)},
                {ContactFields.XeroRef, new SearchFieldMapping("Attributes.XeroRef","Xero Reference", SearchOperators.StringOperators)}
            };        

        /// <summary>
        /// Inverse of the paths used in `Fields`. For example, "Attributes.Address.Suburb" returns
        /// AddressSuburb and "Id" returns Id. A new field added to `Fields` but not here makes its
        /// path throw.
        /// </summary>
        public ContactFields EnumFromId(string field_id)
        {
            // The string switch matches exactly and case-sensitively, so "attributes.abn" is not
            // Abn. A null or unknown id falls to the discard arm and throws, with the id shown in
            // quotes in the message (empty for null).
            return  field_id switch
            {
                "Attributes.Abn" => ContactFields.Abn,
                "Attributes.Acn" => ContactFields.Acn,
                "Attributes.Address.AddressLine1" => ContactFields.AddressAddressLine1,
                "Attributes.Address.Country" => ContactFields.AddressCountry,
                "Attributes.Address.Postcode" => ContactFields.AddressPostcode,
                "Attributes.Address.State" => ContactFields.AddressState,
                "Attributes.Address.Suburb" => ContactFields.AddressSuburb,
                "Attributes.ContactEmail" => ContactFields.ContactEmail,
                "Attributes.ContactType" => ContactFields.ContactType,
                "Attributes.CreatedAt" => ContactFields.CreatedAt,
                "Attributes.CreatedBy" => ContactFields.CreatedBy,
                "Attributes.FinanceRef" => ContactFields.FinanceRef,
                "Attributes.FirstName" => ContactFields.FirstName,
                "Attributes.HomeNumber" => ContactFields.HomeNumber,
                "Id" => ContactFields.Id,
                "Attributes.IsIndividual" => ContactFields.IsIndividual,
                "Attributes.LastName" => ContactFields.LastName,
                "Attributes.LevesysRef" => ContactFields.LevesysRef,
                "Attributes.MobileNumber" => ContactFields.MobileNumber,
                "Attributes.Name" => ContactFields.Name,
                "Attributes.Notes" => ContactFields.Notes,
                "Attributes.Position" => ContactFields.Position,
                "Attributes.PreferredContactNumber" => ContactFields.PreferredContactNumber,
                "Attributes.PreferredContactNumberValue" => ContactFields.PreferredContactNumberValue,
                "Attributes.PrimaryContact" => ContactFields.PrimaryContact,
                "Attributes.PurchasesAccountNumber" => ContactFields.PurchasesAccountNumber,
                "Attributes.PurchasesPaymentTermType" => ContactFields.PurchasesPaymentTermType,
                "Attributes.PurchasesPaymentTermValue" => ContactFields.PurchasesPaymentTermValue,
                "Attributes.SalesAccountNumber" => ContactFields.SalesAccountNumber,
                "Attributes.SalesPaymentTermType" => ContactFields.SalesPaymentTermType,
                "Attributes.SalesPaymentTermValue" => ContactFields.SalesPaymentTermValue,
                "Attributes.Salutation" => ContactFields.Salutation,
                "Attributes.Status" => ContactFields.Status,
                "Attributes.UpdatedAt" => ContactFields.UpdatedAt,
                "Attributes.UpdatedBy" => ContactFields.UpdatedBy,
                "Attributes.Version" => ContactFields.Version,
                "Attributes.WorkNumber" => ContactFields.WorkNumber,
                "Attributes.XeroRef" => ContactFields.XeroRef,                
                _ => throw new System.Exception($"Unsupported Contact field '{field_id}'")

            };
        }

        /// <summary>
        /// These eight are shared because the service's searchable list uses seven of them (all but
        /// PreferredContactNumberValue), and the window options' default columns use all eight.
        /// Changing a path or label here changes the dictionary entry, the search box and the
        /// default column together.
        /// </summary>
        public readonly SearchFieldMapping Name =                     new SearchFieldMapping("Attributes.Name","Name", SearchOperators.StringOperators);
		public readonly SearchFieldMapping ContactEmail =             new SearchFieldMapping("Attributes.ContactEmail","Contact Email", SearchOperators.StringOperators);
		public readonly SearchFieldMapping ContactType =              new SearchFieldMapping("Attributes.ContactType","Contact Type", SearchOperators.StringOperators);
		/// <summary>
		/// The AddressLine1 path is labelled "Street", so the column header does not match the
		/// member name.
		/// </summary>
		public readonly SearchFieldMapping AddressAddressLine1 =      new SearchFieldMapping("Attributes.Address.AddressLine1","Street", SearchOperators.StringOperators);
		public readonly SearchFieldMapping AddressSuburb =            new SearchFieldMapping("Attributes.Address.Suburb","Suburb", SearchOperators.StringOperators);
		public readonly SearchFieldMapping AddressState =             new SearchFieldMapping("Attributes.Address.State","State", SearchOperators.StringOperators);
		public readonly SearchFieldMapping AddressPostcode =          new SearchFieldMapping("Attributes.Address.Postcode","Postcode", SearchOperators.StringOperators);
		/// <summary>
		/// Shown by default as a column but not offered as a searchable field.
		/// </summary>
		public readonly SearchFieldMapping PreferredContactNumberValue = new SearchFieldMapping("Attributes.PreferredContactNumberValue","Contact Number", SearchOperators.StringOperators);
	}
