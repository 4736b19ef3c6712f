/*
 * Validation rule keyed "query" that names a provider and refers to a data source and a data query
 * by nullable ids.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class QueryFieldValidationModel : FieldValidationModel
{
    public new const string TypeId = "query";
    public string Provider { get; set; }
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }
}
