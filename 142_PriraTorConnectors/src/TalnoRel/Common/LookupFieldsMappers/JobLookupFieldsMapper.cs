/*
 * Converts between the lookup API's camelCase job field names and the JobFields enum, and turns a
 * "field|direction" sort expression into a SortOrder<JobFields>. MapToSortOrder splits and trims
 * the expression and picks a direction. It then hands the field part to MapToEnum, so an unknown
 * field name makes the whole parse throw.
 */
using System;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;

namespace PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

public class JobLookupFieldsMapper : ILookupFieldsMapper<JobFields>
{
    /// <summary>
    /// Matching is exact and case-sensitive. "createdAt" maps to CreatedAt, but "CreatedAt" or
    /// "created_at" falls to the discard arm and throws a plain Exception naming the text.
    /// "workflowId", with a lowercase f, maps to WorkFlowId.
    /// </summary>
    public JobFields MapToEnum(string field) => field switch
    {
        "street" => JobFields.Street,
        "country" => JobFields.Country,
        "postcode" => JobFields.Postcode,
        "state" => JobFields.State,
        "suburb" => JobFields.Suburb,
        "assignedId" => JobFields.AssignedId,
        "authorisedTotalExcludingTax" => JobFields.AuthorisedTotalExcludingTax,
        "authorisedTotalIncludingTax" => JobFields.AuthorisedTotalIncludingTax,
        "businessId" => JobFields.BusinessId,
        "caseManagerId" => JobFields.CaseManagerId,
        "catastropheCodeId" => JobFields.CatastropheCodeId,
        "clientId" => JobFields.ClientId,
        "clientReference" => JobFields.ClientReference,
        "createdAt" => JobFields.CreatedAt,
        "createdBy" => JobFields.CreatedBy,
        "customerId" => JobFields.CustomerId,
        "description" => JobFields.Description,
        "divisionId" => JobFields.DivisionId,
        "excessAmount" => JobFields.ExcessAmount,
        "filterTags" => JobFields.FilterTags,
        "id" => JobFields.Id,
        "jobNumber" => JobFields.JobNumber,
        "jobType" => JobFields.JobType,
        "notes" => JobFields.Notes,
        "ongoingJob" => JobFields.OngoingJob,
        "perilId" => JobFields.PerilId,
        "primaryContactId" => JobFields.PrimaryContactId,
        "region" => JobFields.Region,
        "statusId" => JobFields.StatusId,
        "supervisorId" => JobFields.SupervisorId,
        "updatedAt" => JobFields.UpdatedAt,
        "updatedBy" => JobFields.UpdatedBy,
        "version" => JobFields.Version,
        "workflowId" => JobFields.WorkFlowId,
        _ => throw new Exception($"Unsupported Job field '{field}'")
    };

    /// <summary>
    /// The two switches list the same pairs, so any name accepted by MapToEnum comes back unchanged
    /// here. The discard arm catches enum values that are not listed, such as an integer cast to
    /// JobFields.
    /// </summary>
    public string MapToString(JobFields field) => field switch
    {
        JobFields.Street => "street",
        JobFields.Country => "country",
        JobFields.Postcode => "postcode",
        JobFields.State => "state",
        JobFields.Suburb => "suburb",
        JobFields.AssignedId => "assignedId",
        JobFields.AuthorisedTotalExcludingTax => "authorisedTotalExcludingTax",
        JobFields.AuthorisedTotalIncludingTax => "authorisedTotalIncludingTax",
        JobFields.BusinessId => "businessId",
        JobFields.CaseManagerId => "caseManagerId",
        JobFields.CatastropheCodeId => "catastropheCodeId",
        JobFields.ClientId => "clientId",
        JobFields.ClientReference => "clientReference",
        JobFields.CreatedAt => "createdAt",
        JobFields.CreatedBy => "createdBy",
        JobFields.CustomerId => "customerId",
        JobFields.Description => "description",
        JobFields.DivisionId => "divisionId",
        JobFields.ExcessAmount => "excessAmount",
        JobFields.FilterTags => "filterTags",
        JobFields.Id => "id",
        JobFields.JobNumber => "jobNumber",
        JobFields.JobType => "jobType",
        JobFields.Notes => "notes",
        JobFields.OngoingJob => "ongoingJob",
        JobFields.PerilId => "perilId",
        JobFields.PrimaryContactId => "primaryContactId",
        JobFields.Region => "region",
        JobFields.StatusId => "statusId",
        JobFields.SupervisorId => "supervisorId",
        JobFields.UpdatedAt => "updatedAt",
        JobFields.UpdatedBy => "updatedBy",
        JobFields.Version => "version",
        JobFields.WorkFlowId => "workflowId",
        _ => throw new Exception($"Unsupported Job field '{field}'"),
    };

    /// <summary>
    /// Null or empty input returns null, meaning no sort; any other input either yields a SortOrder
    /// or throws. Example: "createdAt|DESC" gives CreatedAt descending, and "jobNumber" alone gives
    /// JobNumber ascending.
    /// </summary>
    public SortOrder<JobFields>? MapToSortOrder(string? sort_expression)
    {
        SortOrder<JobFields>? rtn = null;

        if (!string.IsNullOrEmpty(sort_expression))
        {
            // Empty pieces are dropped before trimming. So "id||DESC" gives two items, but "id| "
            // gives ["id", ""] and the blank direction then throws. A whitespace-only expression
            // leaves one empty item, which MapToEnum rejects.
            string[] items = sort_expression
                .Split('|', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .ToArray();

            SortDirection direction = SortDirection.Ascending;

            // The direction is read only when there are exactly two parts, and it must be
            // upper-case "ASC" or "DESC". With one part, or three or more, it stays ascending and
            // anything after the field is ignored.
            if (items.Length == 2)
                direction = items.LastOrDefault() switch
                {
                    "ASC" => SortDirection.Ascending,
                    "DESC" => SortDirection.Descending,
                    _ => throw new Exception("Unknown sort direction")
                };

            // The field is always the first part. If splitting left no parts, as with "|",
            // FirstOrDefault yields null and MapToEnum throws.
            rtn = new SortOrder<JobFields>
            {
                SortField = MapToEnum(items.FirstOrDefault()!),
                SortDirection = direction
            };
        }

        return rtn;
    }
}
