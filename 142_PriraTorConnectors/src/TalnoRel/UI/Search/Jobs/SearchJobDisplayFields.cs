/*
 * Defines how each Job field appears in the search window. Every JobFields value is paired with a
 * SearchFieldMapping that holds a member path, a display label and the operators allowed for that
 * field. Fields gives the table from enum value to mapping, and EnumFromId turns a member path
 * back into the enum value, so both must list the same paths for a round trip to work. The eight
 * fields the search window uses directly are kept as public readonly fields and reused inside
 * Fields, while the rest are built inline. Every mapping here gets
 * SearchOperators.StringOperators, including those for dates, amounts and ids.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Jobs;

/// <summary>
/// Implements IDisplayFieldsMapper for JobFields. The class holds no mutable state, only readonly
/// mappings, so SearchJobsService and SearchJobsWindowOptions can each share one static instance.
/// </summary>
public class SearchJobDisplayFields :IDisplayFieldsMapper<JobFields>
{
    /// <summary>
    /// This property is expression-bodied, so every read builds a new dictionary and new inline
    /// mappings. Only the eight entries backed by readonly fields return the same instances each
    /// time. Because the body runs at access time, the instance fields it refers to have already
    /// been set by their initializers. Each key appears once. A new JobFields value needs an entry
    /// here and a matching case in EnumFromId, or a lookup by that value finds nothing. "Id" is the
    /// only path here without the "Attributes." prefix.
    /// </summary>
    public IReadOnlyDictionary<JobFields, SearchFieldMapping> Fields => new Dictionary<JobFields, SearchFieldMapping>
    {
        {JobFields.Address_AddressLine1, AddressAddressLine1},
        {JobFields.Address_Country, new SearchFieldMapping("Attributes.Address.Country", "Country", SearchOperators.StringOperators)},
        {JobFields.Address_Postcode, AddressPostcode},
        {JobFields.Address_State, AddressState},
        {JobFields.Address_Suburb, AddressSuburb},
        {JobFields.AssignedId, new SearchFieldMapping("Attributes.AssignedId", "Assigned Id", SearchOperators.StringOperators)},
        {JobFields.AuthorisedTotalExcludingTax, new SearchFieldMapping("Attributes.AuthorisedTotalExcludingTax", "Authorised Total Excluding Tax", SearchOperators.StringOperators)},
        {JobFields.AuthorisedTotalIncludingTax, new SearchFieldMapping("Attributes.AuthorisedTotalIncludingTax", "Authorised Total Including Tax", SearchOperators.StringOperators)},
        {JobFields.BusinessId, new SearchFieldMapping("Attributes.BusinessId", "Business Id", SearchOperators.StringOperators)},
        {JobFields.CaseManagerId, new SearchFieldMapping("Attributes.CaseManagerId", "Case Manager Id", SearchOperators.StringOperators)},
        {JobFields.CatastropheCodeId, new SearchFieldMapping("Attributes.CatastropheCodeId", "Catastrophe Code Id", SearchOperators.StringOperators)},
        {JobFields.ClientId, new SearchFieldMapping("Attributes.ClientId", "Client Id", SearchOperators.StringOperators)},
        {JobFields.ClientReference, new SearchFieldMapping("Attributes.ClientReference", "Client Reference", SearchOperators.StringOperators)},
        {JobFields.CreatedAt, new SearchFieldMapping("Attributes.CreatedAt", "Created At", SearchOperators.StringOperators)},
        {JobFields.CreatedBy, new SearchFieldMapping("Attributes.CreatedBy", "Created By", SearchOperators.StringOperators)},
        {JobFields.CustomerId, new SearchFieldMapping("Attributes.CustomerId", "Customer Id", SearchOperators.StringOperators)},
        {JobFields.Description, Description},
        {JobFields.DivisionId, new SearchFieldMapping("Attributes.DivisionId", "Division Id", SearchOperators.StringOperators)},
        {JobFields.ExcessAmount, ExcessAmount},
        {JobFields.FilterTags, new SearchFieldMapping("Attributes.FilterTags", "Filter Tags", SearchOperators.StringOperators)},
        {JobFields.Id, new SearchFieldMapping("Id", "Id", SearchOperators.StringOperators)},
        {JobFields.JobNumber, JobNumber},
        {JobFields.JobType, JobType},
        {JobFields.Notes, new SearchFieldMapping("Attributes.Notes", "Notes", SearchOperators.StringOperators)},
        {JobFields.OngoingJob, new SearchFieldMapping("Attributes.OngoingJob", "Ongoing Job", SearchOperators.StringOperators)},
        {JobFields.PerilId, new SearchFieldMapping("Attributes.PerilId", "Peril Id", SearchOperators.StringOperators)},
        {JobFields.PrimaryContactId, new SearchFieldMapping("Attributes.PrimaryContactId", "Primary Contact Id", SearchOperators.StringOperators)},
        {JobFields.Region, new SearchFieldMapping("Attributes.Region", "Region", SearchOperators.StringOperators)},
        {JobFields.StatusId, new SearchFieldMapping("Attributes.StatusId", "Status Id", SearchOperators.StringOperators)},
        {JobFields.SupervisorId, new SearchFieldMapping("Attributes.SupervisorId", "Supervisor Id", SearchOperators.StringOperators)},
        {JobFields.UpdatedAt, new SearchFieldMapping("Attributes.UpdatedAt", "Updated At", SearchOperators.StringOperators)},
        {JobFields.UpdatedBy, new SearchFieldMapping("Attributes.UpdatedBy", "Updated By", SearchOperators.StringOperators)},
        {JobFields.Version, new SearchFieldMapping("Attributes.Version", "Version", SearchOperators.StringOperators)},
        {JobFields.WorkflowId, new SearchFieldMapping("Attributes.WorkflowId", "Workflow Id", SearchOperators.StringOperators)}
    };

    /// <summary>
    /// These mappings are used directly by SearchJobsService and SearchJobsWindowOptions for the
    /// searchable fields, the default columns and the default search field. The same instances are
    /// also the values in Fields, so a change here shows up in both places.
    /// </summary>
    public readonly SearchFieldMapping JobType = new SearchFieldMapping("Attributes.JobType", "Job Type", SearchOperators.StringOperators);
    public readonly SearchFieldMapping JobNumber = new SearchFieldMapping("Attributes.JobNumber", "Job Number", SearchOperators.StringOperators);
    public readonly SearchFieldMapping Description = new SearchFieldMapping("Attributes.Description", "Description", SearchOperators.StringOperators);
    public readonly SearchFieldMapping ExcessAmount = new SearchFieldMapping("Attributes.ExcessAmount", "Excess Amount", SearchOperators.StringOperators);
    /// <summary>
    /// This field is labelled "Street" in the window, although its path ends in AddressLine1.
    /// </summary>
    public readonly SearchFieldMapping AddressAddressLine1 = new SearchFieldMapping("Attributes.Address.AddressLine1", "Street", SearchOperators.StringOperators);
    public readonly SearchFieldMapping AddressSuburb = new SearchFieldMapping("Attributes.Address.Suburb", "Suburb", SearchOperators.StringOperators);
    public readonly SearchFieldMapping AddressState = new SearchFieldMapping("Attributes.Address.State", "State", SearchOperators.StringOperators);
    public readonly SearchFieldMapping AddressPostcode = new SearchFieldMapping("Attributes.Address.Postcode", "Postcode", SearchOperators.StringOperators);


    /// <summary>
    /// Inverse of Fields. For example, "Attributes.Address.Suburb" gives JobFields.Address_Suburb
    /// and "Id" gives JobFields.Id. Matching is exact and case-sensitive, so
    /// "attributes.address.suburb" or a path with a trailing space is not recognised.
    /// </summary>
    public JobFields EnumFromId(string field_id)
    {
        // Any path not listed here, including null, falls to the discard arm. It throws a plain
        // Exception that names the id, e.g. "Unsupported Job field 'Attributes.Foo'", and never
        // returns a default enum value.
        return field_id switch
        {
            "Attributes.Address.AddressLine1" => JobFields.Address_AddressLine1,
            "Attributes.Address.Country" => JobFields.Address_Country,
            "Attributes.Address.Postcode" => JobFields.Address_Postcode,
            "Attributes.Address.State" => JobFields.Address_State,
            "Attributes.Address.Suburb" => JobFields.Address_Suburb,
            "Attributes.AssignedId" => JobFields.AssignedId,
            "Attributes.AuthorisedTotalExcludingTax" => JobFields.AuthorisedTotalExcludingTax,
            "Attributes.AuthorisedTotalIncludingTax" => JobFields.AuthorisedTotalIncludingTax,
            "Attributes.BusinessId" => JobFields.BusinessId,
            "Attributes.CaseManagerId" => JobFields.CaseManagerId,
            "Attributes.CatastropheCodeId" => JobFields.CatastropheCodeId,
            "Attributes.ClientId" => JobFields.ClientId,
            "Attributes.ClientReference" => JobFields.ClientReference,
            "Attributes.CreatedAt" => JobFields.CreatedAt,
            "Attributes.CreatedBy" => JobFields.CreatedBy,
            "Attributes.CustomerId" => JobFields.CustomerId,
            "Attributes.Description" => JobFields.Description,
            "Attributes.DivisionId" => JobFields.DivisionId,
            "Attributes.ExcessAmount" => JobFields.ExcessAmount,
            "Attributes.FilterTags" => JobFields.FilterTags,
            "Id" => JobFields.Id,
            "Attributes.JobNumber" => JobFields.JobNumber,
            "Attributes.JobType" => JobFields.JobType,
            "Attributes.Notes" => JobFields.Notes,
            "Attributes.OngoingJob" => JobFields.OngoingJob,
            "Attributes.PerilId" => JobFields.PerilId,
            "Attributes.PrimaryContactId" => JobFields.PrimaryContactId,
            "Attributes.Region" => JobFields.Region,
            "Attributes.StatusId" => JobFields.StatusId,
            "Attributes.SupervisorId" => JobFields.SupervisorId,
            "Attributes.UpdatedAt" => JobFields.UpdatedAt,
            "Attributes.UpdatedBy" => JobFields.UpdatedBy,
            "Attributes.Version" => JobFields.Version,
            "Attributes.WorkflowId" => JobFields.WorkflowId,
            _ => throw new Exception($"Unsupported Job field '{field_id}'")
        };
    }
}
