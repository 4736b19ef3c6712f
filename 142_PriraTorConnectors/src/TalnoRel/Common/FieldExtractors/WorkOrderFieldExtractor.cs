/*
 * Reads one field of a work order response by name. GetFieldValue maps the string through
 * WorkOrderLookupFieldsMapper to a WorkOrderFields value, and GetPropertyValue returns the
 * matching property as object. No case applies a default: Id is read from the work order itself,
 * and each other case returns the Attributes property unchanged, null included.
 */
using System;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Common.FieldExtractors;

public class WorkOrderFieldExtractor : IFieldExtractor<WorkOrder>
{
    /// <summary>
    /// Start, End, StartTime and EndTime are four separate arms, each read independently, so the
    /// extractor never combines them and callers needing several must ask for each. Cost, sell, tax
    /// and RemainingValue fields are likewise returned as stored, with no recalculation here.
    /// </summary>
    public object GetPropertyValue(WorkOrder work_order, WorkOrderFields field)
    {
        // Attributes is dereferenced with no null check, so every case except Id needs it set. An
        // enum value with no arm throws an Exception naming the value.
        return field switch
        {
            WorkOrderFields.AllocationId
                => work_order.Attributes.AllocationId,
            WorkOrderFields.AssignedId
                => work_order.Attributes.AssignedId,
            WorkOrderFields.AttachmentId
                => work_order.Attributes.AttachmentId,
            WorkOrderFields.CostTaxTotal
                => work_order.Attributes.CostTaxTotal,
            WorkOrderFields.CostTotal
                => work_order.Attributes.CostTotal,
            WorkOrderFields.CreatedAt
                => work_order.Attributes.CreatedAt,
            WorkOrderFields.CreatedBy
                => work_order.Attributes.CreatedBy,
            WorkOrderFields.Description
                => work_order.Attributes.Description,
            WorkOrderFields.End
                => work_order.Attributes.End,
            WorkOrderFields.EndTime
                => work_order.Attributes.EndTime,
            WorkOrderFields.Id
                => work_order.Id,
            WorkOrderFields.IncludesTax
                => work_order.Attributes.IncludesTax,
            WorkOrderFields.JobId
                => work_order.Attributes.JobId,
            WorkOrderFields.Label
                => work_order.Attributes.Label,
            WorkOrderFields.LabourCostTotal
                => work_order.Attributes.LabourCostTotal,
            WorkOrderFields.LabourSellTotal
                => work_order.Attributes.LabourSellTotal,
            WorkOrderFields.MaterialCostTotal
                => work_order.Attributes.MaterialCostTotal,
            WorkOrderFields.MaterialSellTotal
                => work_order.Attributes.MaterialSellTotal,
            WorkOrderFields.RemainingValue
                => work_order.Attributes.RemainingValue,
            WorkOrderFields.SellTaxTotal
                => work_order.Attributes.SellTaxTotal,
            WorkOrderFields.SellTotal
                => work_order.Attributes.SellTotal,
            WorkOrderFields.Start
                => work_order.Attributes.Start,
            WorkOrderFields.StartTime
                => work_order.Attributes.StartTime,
            WorkOrderFields.Tax
                => work_order.Attributes.Tax,
            WorkOrderFields.UpdatedAt
                => work_order.Attributes.UpdatedAt,
            WorkOrderFields.UpdatedBy
                => work_order.Attributes.UpdatedBy,
            WorkOrderFields.Version
                => work_order.Attributes.Version,
            WorkOrderFields.WorkOrderStatus
                => work_order.Attributes.WorkOrderStatus,
            WorkOrderFields.WorkOrderType
                => work_order.Attributes.WorkOrderType,
            _ => throw new Exception($"Unsupported Work Order field '{field}'")
        };
    }

    public object GetFieldValue(WorkOrder model, string field)
    {
        // A new mapper is made on each call and dropped afterwards; the enum value it yields
        // selects the switch arm in GetPropertyValue.
        var field_mapper = new WorkOrderLookupFieldsMapper();
        return GetPropertyValue(model, field_mapper.MapToEnum(field));
    }
}
