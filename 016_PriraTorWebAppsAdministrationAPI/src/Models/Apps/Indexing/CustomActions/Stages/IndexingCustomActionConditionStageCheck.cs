/*
 * Data holder for one stage condition check: nullable Input and Target strings around a
 * non-nullable Operator string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;

public class IndexingCustomActionConditionStageCheck
{
    public string? Input { get; set; }
    public string Operator { get; set; }
    public string? Target { get; set; }
}
