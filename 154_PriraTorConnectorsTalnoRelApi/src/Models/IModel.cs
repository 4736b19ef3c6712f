namespace PriraTor.Connectors.TalnoRel.Api.Models;

/// <summary>
/// Missing from the shipped part: a record the service answers (JSON:API style), known by its id.
/// </summary>
public interface IModel
{
    string Id { get; }
}
