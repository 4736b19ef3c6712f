/*
 * Stage settings with a required target Guid, an optional route given by id and name, and a return
 * type.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class PriraTorProcessor : StageProcessor
{
    public const string ProcessorId = "prirator";
    public Guid TargetId { get; set; }
    public Guid? RouteId { get; set; }
    public string RouteName { get; set; }

    public override string Id => ProcessorId;

    public string ReturnType { get; set; }
}
