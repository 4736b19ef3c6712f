/*
 * Maps each work order field enum value to a search field mapping whose member path serves as the
 * search window's Id, and maps those Ids back to enum values. Fields goes from enum to mapping and
 * EnumFromId goes from path string to enum, so the two must list the same paths for a round trip
 * to work. Seven fields are also exposed as named members so callers can pick them directly, and
 * the dictionary reuses those same instances. Every mapping here offers the string operator set.
 */
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using System.Collections.Generic;

namespace PriraTor.Connectors.TalnoRel.UI.Search.WorkOrders;

/// <summary>
/// Holds no state beyond the seven named mappings, so one instance can be shared, as the search
/// service does with a static one.
/// </summary>
public class SearchWorkOrdersDisplayFields : IDisplayFieldsMapper<WorkOrderFields>
{
    /// <summary>
    /// Each named mapping is created once per instance, and Fields points at these objects rather
    /// than building new ones, so a named member and its dictionary entry are the same record.
    /// </summary>
    public readonly SearchFieldMapping Description = new(
        "Attributes.Description",
        "Description",
        SearchOperators.StringOperators);

    public readonly SearchFieldMapping Label = new(
        "Attributes.Label",
        "Label",
        SearchOperators.StringOperators);

    public readonly SearchFieldMapping WorkOrderStatus = new(
        "Attributes.WorkOrderStatus",
        "Work Order Status",
        SearchOperators.StringOperators);

    public readonly SearchFieldMapping WorkOrderType = new(
        "Attributes.WorkOrderType",
        "Work Order Type",
        SearchOperators.StringOperators);

    public readonly SearchFieldMapping RemainingValue = new(
        "Attributes.RemainingValue",
        "Remaining Value",
        SearchOperators.StringOperators);

    public readonly SearchFieldMapping Start = new(
        "Attributes.Start",
        "Start",
        SearchOperators.StringOperators);

    public readonly SearchFieldMapping End = new(
        "Attributes.End",
        "End",
        SearchOperators.StringOperators);

    /// <summary>
    /// This is an expression-bodied property, so each read builds a new dictionary and new mappings
    /// for the unnamed entries. Keys go through Add, so a repeated enum value here would throw on
    /// the first read. Paths are the member names under an Attributes prefix, except Id, which sits
    /// at the top level.
    /// </summary>
    public IReadOnlyDictionary<WorkOrderFields, SearchFieldMapping> Fields =>
        new Dictionary<WorkOrderFields, SearchFieldMapping>
        {
            { WorkOrderFields.AllocationId, new SearchFieldMapping("Attributes.AllocationId", "Allocation Id", SearchOperators.StringOperators) },
            { WorkOrderFields.AssignedId, new SearchFieldMapping("Attributes.AssignedId", "Assigned Id", SearchOperators.StringOperators) },
            { WorkOrderFields.AttachmentId, new SearchFieldMapping("Attributes.AttachmentId", "Attachment Id", SearchOperators.StringOperators) },
            { WorkOrderFields.CostTaxTotal, new SearchFieldMapping("Attributes.CostTaxTotal", "Cost Tax Total", SearchOperators.StringOperators) },
            { WorkOrderFields.CostTotal, new SearchFieldMapping("Attributes.CostTotal", "Cost Total", SearchOperators.StringOperators) },
            { WorkOrderFields.CreatedAt, new SearchFieldMapping("Attributes.CreatedAt", "Created At", SearchOperators.StringOperators) },
            { WorkOrderFields.CreatedBy, new SearchFieldMapping("Attributes.CreatedBy", "Created By", SearchOperators.StringOperators) },
            { WorkOrderFields.Description, Description },
            { WorkOrderFields.End, End },
            { WorkOrderFields.EndTime, new SearchFieldMapping("Attributes.EndTime", "End Time", SearchOperators.StringOperators) },
            { WorkOrderFields.Id, new SearchFieldMapping("Id", "Id", SearchOperators.StringOperators) },
            { WorkOrderFields.IncludesTax, new SearchFieldMapping("Attributes.IncludesTax", "Includes Tax", SearchOperators.StringOperators) },
            { WorkOrderFields.JobId, new SearchFieldMapping("Attributes.JobId", "Job Id", SearchOperators.StringOperators) },
            { WorkOrderFields.Label, Label },
            { WorkOrderFields.LabourCostTotal, new SearchFieldMapping("Attributes.LabourCostTotal", "Labour Cost Total", SearchOperators.StringOperators) },
            { WorkOrderFields.LabourSellTotal, new SearchFieldMapping("Attributes.LabourSellTotal", "Labour Sell Total", SearchOperators.StringOperators) },
            { WorkOrderFields.MaterialCostTotal, new SearchFieldMapping("Attributes.MaterialCostTotal", "Material Cost Total", SearchOperators.StringOperators) },
            { WorkOrderFields.MaterialSellTotal, new SearchFieldMapping("Attributes.MaterialSellTotal", "Material Sell Total", SearchOperators.StringOperators) },
            { WorkOrderFields.RemainingValue, RemainingValue },
            { WorkOrderFields.SellTaxTotal, new SearchFieldMapping("Attributes.SellTaxTotal", "Sell Tax Total", SearchOperators.StringOperators) },
            { WorkOrderFields.SellTotal, new SearchFieldMapping("Attributes.SellTotal", "Sell Total", SearchOperators.StringOperators) },
            { WorkOrderFields.Start, Start },
            { WorkOrderFields.StartTime, new SearchFieldMapping("Attributes.StartTime", "Start Time", SearchOperators.StringOperators) },
            { WorkOrderFields.Tax, new SearchFieldMapping("Attributes.Tax", "Tax", SearchOperators.StringOperators) },
            { WorkOrderFields.UpdatedAt, new SearchFieldMapping("Attributes.UpdatedAt", "Updated At", SearchOperators.StringOperators) },
            { WorkOrderFields.UpdatedBy, new SearchFieldMapping("Attributes.UpdatedBy", "Updated By", SearchOperators.StringOperators) },
            { WorkOrderFields.Version, new SearchFieldMapping("Attributes.Version", "Version", SearchOperators.StringOperators) },
            { WorkOrderFields.WorkOrderStatus, WorkOrderStatus },
            { WorkOrderFields.WorkOrderType, WorkOrderType }
        };

    /// <summary>
    /// Reverses Fields by matching the whole path exactly and case-sensitively: "Attributes.Start"
    /// gives Start, while "Start" or "attributes.start" fall to the default arm and throw a plain
    /// Exception that names the id. A null id also reaches that arm. A path added to Fields without
    /// a matching arm here makes any condition on that field throw.
    /// </summary>
    public WorkOrderFields EnumFromId(string field_id)
    {
        return field_id switch
        {
            "Attributes.AllocationId" => WorkOrderFields.AllocationId,
            "Attributes.AssignedId" => WorkOrderFields.AssignedId,
            "Attributes.AttachmentId" => WorkOrderFields.AttachmentId,
            "Attributes.CostTaxTotal" => WorkOrderFields.CostTaxTotal,
            "Attributes.CostTotal" => WorkOrderFields.CostTotal,
            "Attributes.CreatedAt" => WorkOrderFields.CreatedAt,
            "Attributes.CreatedBy" => WorkOrderFields.CreatedBy,
            "Attributes.Description" => WorkOrderFields.Description,
            "Attributes.End" => WorkOrderFields.End,
            "Attributes.EndTime" => WorkOrderFields.EndTime,
            "Id" => WorkOrderFields.Id,
            "Attributes.IncludesTax" => WorkOrderFields.IncludesTax,
            "Attributes.JobId" => WorkOrderFields.JobId,
            "Attributes.Label" => WorkOrderFields.Label,
            "Attributes.LabourCostTotal" => WorkOrderFields.LabourCostTotal,
            "Attributes.LabourSellTotal" => WorkOrderFields.LabourSellTotal,
            "Attributes.MaterialCostTotal" => WorkOrderFields.MaterialCostTotal,
            "Attributes.MaterialSellTotal" => WorkOrderFields.MaterialSellTotal,
            "Attributes.RemainingValue" => WorkOrderFields.RemainingValue,
            "Attributes.SellTaxTotal" => WorkOrderFields.SellTaxTotal,
            "Attributes.SellTotal" => WorkOrderFields.SellTotal,
            "Attributes.Start" => WorkOrderFields.Start,
            "Attributes.StartTime" => WorkOrderFields.StartTime,
            "Attributes.Tax" => WorkOrderFields.Tax,
            "Attributes.UpdatedAt" => WorkOrderFields.UpdatedAt,
            "Attributes.UpdatedBy" => WorkOrderFields.UpdatedBy,
            "Attributes.Version" => WorkOrderFields.Version,
            "Attributes.WorkOrderStatus" => WorkOrderFields.WorkOrderStatus,
            "Attributes.WorkOrderType" => WorkOrderFields.WorkOrderType,
            _ => throw new System.Exception($"Unsupported Work Order field '{field_id}'")
        };
    }
}
