/*
 * Translates work order field names used by the lookup API into WorkOrderFields values and back,
 * and builds a SortOrder<WorkOrderFields> from a "field|direction" expression. The sort parser
 * splits on '|' and chooses the direction from the second part. It then resolves the first part
 * with MapToEnum, which throws on an unrecognised name. The class holds no fields, so each call
 * stands alone.
 */
using System;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;

namespace PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

public class WorkOrderLookupFieldsMapper : ILookupFieldsMapper<WorkOrderFields>
{
    /// <summary>
    /// Similar names such as "start"/"startTime" and "end"/"endTime" each map to their own member.
    /// Matching is case-sensitive, and any other string throws an Exception quoting it.
    /// </summary>
    public WorkOrderFields MapToEnum(string field) => field switch
    {
        "allocationId" => WorkOrderFields.AllocationId,
        "assignedId" => WorkOrderFields.AssignedId,
        "attachmentId" => WorkOrderFields.AttachmentId,
        "costTaxTotal" => WorkOrderFields.CostTaxTotal,
        "costTotal" => WorkOrderFields.CostTotal,
        "createdAt" => WorkOrderFields.CreatedAt,
        "createdBy" => WorkOrderFields.CreatedBy,
        "description" => WorkOrderFields.Description,
        "end" => WorkOrderFields.End,
        "endTime" => WorkOrderFields.EndTime,
        "id" => WorkOrderFields.Id,
        "includesTax" => WorkOrderFields.IncludesTax,
        "jobId" => WorkOrderFields.JobId,
        "label" => WorkOrderFields.Label,
        "labourCostTotal" => WorkOrderFields.LabourCostTotal,
        "labourSellTotal" => WorkOrderFields.LabourSellTotal,
        "materialCostTotal" => WorkOrderFields.MaterialCostTotal,
        "materialSellTotal" => WorkOrderFields.MaterialSellTotal,
        "remainingValue" => WorkOrderFields.RemainingValue,
        "sellTaxTotal" => WorkOrderFields.SellTaxTotal,
        "sellTotal" => WorkOrderFields.SellTotal,
        "start" => WorkOrderFields.Start,
        "startTime" => WorkOrderFields.StartTime,
        "tax" => WorkOrderFields.Tax,
        "updatedAt" => WorkOrderFields.UpdatedAt,
        "updatedBy" => WorkOrderFields.UpdatedBy,
        "version" => WorkOrderFields.Version,
        "workOrderStatus" => WorkOrderFields.WorkOrderStatus,
        "workOrderType" => WorkOrderFields.WorkOrderType,
        _ => throw new Exception($"Unsupported Work Order field '{field}'")
    };

    /// <summary>
    /// Returns the same camelCase names that MapToEnum accepts, so MapToString(MapToEnum(s)) gives
    /// s back for every listed name. An unlisted enum value throws.
    /// </summary>
    public string MapToString(WorkOrderFields field) => field switch
    {
        WorkOrderFields.AllocationId => "allocationId",
        WorkOrderFields.AssignedId => "assignedId",
        WorkOrderFields.AttachmentId => "attachmentId",
        WorkOrderFields.CostTaxTotal => "costTaxTotal",
        WorkOrderFields.CostTotal => "costTotal",
        WorkOrderFields.CreatedAt => "createdAt",
        WorkOrderFields.CreatedBy => "createdBy",
        WorkOrderFields.Description => "description",
        WorkOrderFields.End => "end",
        WorkOrderFields.EndTime => "endTime",
        WorkOrderFields.Id => "id",
        WorkOrderFields.IncludesTax => "includesTax",
        WorkOrderFields.JobId => "jobId",
        WorkOrderFields.Label => "label",
        WorkOrderFields.LabourCostTotal => "labourCostTotal",
        WorkOrderFields.LabourSellTotal => "labourSellTotal",
        WorkOrderFields.MaterialCostTotal => "materialCostTotal",
        WorkOrderFields.MaterialSellTotal => "materialSellTotal",
        WorkOrderFields.RemainingValue => "remainingValue",
        WorkOrderFields.SellTaxTotal => "sellTaxTotal",
        WorkOrderFields.SellTotal => "sellTotal",
        WorkOrderFields.Start => "start",
        WorkOrderFields.StartTime => "startTime",
        WorkOrderFields.Tax => "tax",
        WorkOrderFields.UpdatedAt => "updatedAt",
        WorkOrderFields.UpdatedBy => "updatedBy",
        WorkOrderFields.Version => "version",
        WorkOrderFields.WorkOrderStatus => "workOrderStatus",
        WorkOrderFields.WorkOrderType => "workOrderType",
        _ => throw new Exception($"Unsupported Work Order field '{field}'"),
    };

    /// <summary>
    /// A null or empty expression means no sort and returns null. Example: "remainingValue|DESC"
    /// gives RemainingValue descending, and "tax" gives Tax ascending.
    /// </summary>
    public SortOrder<WorkOrderFields>? MapToSortOrder(string? sort_expression)
    {
        SortOrder<WorkOrderFields>? rtn = null;

        if (!string.IsNullOrEmpty(sort_expression))
        {
            // Splitting drops empty pieces before trimming. So "label||ASC" is read as two parts,
            // while "label| " keeps a blank second part that fails the direction check.
            string[] items = sort_expression
                .Split('|', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .ToArray();

            SortDirection direction = SortDirection.Ascending;

            // With exactly two parts, the second must be exactly "ASC" or "DESC", or an Exception
            // is thrown. One part keeps the direction ascending, and with three or more parts the
            // later ones are ignored.
            if (items.Length == 2)
                direction = items.LastOrDefault() switch
                {
                    "ASC" => SortDirection.Ascending,
                    "DESC" => SortDirection.Descending,
                    _ => throw new Exception("Unknown sort direction")
                };

            // The first part is the field. "|" alone leaves no parts, so FirstOrDefault is null
            // and MapToEnum throws.
            rtn = new SortOrder<WorkOrderFields>
            {
                SortField = MapToEnum(items.FirstOrDefault()!),
                SortDirection = direction
            };
        }

        return rtn;
    }
}
