namespace PriraTor.Connectors.TalnoRel.Actions;

/// <summary>
/// Missing from the shipped part: the web-app searches' parameters: the service searches' record (display fields, query,
/// sort expression, results limit).
/// </summary>
internal record SearchOptions : Service.Actions.SearchOptions;
