/*
 * Reads one field of a job response by name. GetFieldValue resolves the string through
 * JobLookupFieldsMapper to a JobFields value, and GetPropertyValue returns the matching property
 * as object from a single switch. Id comes from the job itself, the five address parts default to
 * an empty string when missing, and every other field passes through from Attributes as stored.
 */
using System;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Common.FieldExtractors;

public class JobFieldExtractor : IFieldExtractor<Job>
{
    /// <summary>
    /// Attributes is read without a null check, so all cases but Id expect it to be present. The
    /// result is typed object, so any value-type attribute is boxed, and callers must unbox or
    /// convert it.
    /// </summary>
    public object GetPropertyValue(Job job, JobFields field)
    {
        // For address fields, both a missing Address and a null part become "": with Address null,
        // AddressPostcode returns an empty string rather than null. Other fields, FilterTags
        // included, return whatever is stored, null included. An enum value without an arm throws
        // with its name.
        return field switch
        {
            JobFields.AddressAddressLine1
                => job.Attributes.Address?.AddressLine1 ?? string.Empty,
            JobFields.AddressCountry
                => job.Attributes.Address?.Country ?? string.Empty,
            JobFields.AddressPostcode
                => job.Attributes.Address?.Postcode ?? string.Empty,
            JobFields.AddressState
                => job.Attributes.Address?.State ?? string.Empty,
            JobFields.AddressSuburb
                => job.Attributes.Address?.Suburb ?? string.Empty,
            JobFields.AssignedId
                => job.Attributes.AssignedId,
            JobFields.AuthorisedTotalExcludingTax
                => job.Attributes.AuthorisedTotalExcludingTax,
            JobFields.AuthorisedTotalIncludingTax
                => job.Attributes.AuthorisedTotalIncludingTax,
            JobFields.BusinessId
                => job.Attributes.BusinessId,
            JobFields.CaseManagerId
                => job.Attributes.CaseManagerId,
            JobFields.CatastropheCodeId
                => job.Attributes.CatastropheCodeId,
            JobFields.ClientId
                => job.Attributes.ClientId,
            JobFields.ClientReference
                => job.Attributes.ClientReference,
            JobFields.CreatedAt
                => job.Attributes.CreatedAt,
            JobFields.CreatedBy
                => job.Attributes.CreatedBy,
            JobFields.CustomerId
                => job.Attributes.CustomerId,
            JobFields.Description
                => job.Attributes.Description,
            JobFields.DivisionId
                => job.Attributes.DivisionId,
            JobFields.ExcessAmount
                => job.Attributes.ExcessAmount,
            JobFields.FilterTags
                => job.Attributes.FilterTags,
            JobFields.Id
                => job.Id,
            JobFields.JobNumber
                => job.Attributes.JobNumber,
            JobFields.JobType
                => job.Attributes.JobType,
            JobFields.Notes
                => job.Attributes.Notes,
            JobFields.OngoingJob
                => job.Attributes.OngoingJob,
            JobFields.PerilId
                => job.Attributes.PerilId,
            JobFields.PrimaryContactId
                => job.Attributes.PrimaryContactId,
            JobFields.Region
                => job.Attributes.Region,
            JobFields.StatusId
                => job.Attributes.StatusId,
            JobFields.SupervisorId
                => job.Attributes.SupervisorId,
            JobFields.UpdatedAt
                => job.Attributes.UpdatedAt,
            JobFields.UpdatedBy
                => job.Attributes.UpdatedBy,
            JobFields.Version
                => job.Attributes.Version,
            JobFields.WorkflowId
                => job.Attributes.WorkflowId,
            _ => throw new Exception($"Unsupported Job field '{field}'")
        };
    }

    public object GetFieldValue(Job model, string field)
    {
        // A new mapper is made on each call, and the enum value it returns drives the switch in
        // GetPropertyValue.
        var field_mapper = new JobLookupFieldsMapper();
        return GetPropertyValue(model, field_mapper.MapToEnum(field));
    }
}
