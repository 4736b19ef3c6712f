/*
 * Holds the settings of one pre-processing stage bound to a target and an optional route, which
 * the constructor fixes. A ReturnType text is chosen from ReturnTypes.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class PriraTorServerStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.PriraTorServer";

    public struct ReturnTypes
    {
        public static string None = "none";
        public static string Single = "single";
        public static string Multiple = "multiple";
    }

    /// <summary>
    /// TargetId, RouteId and RouteName are get-only, so only the constructor sets them, and RouteId
    /// may be null.
    /// </summary>
    public Guid TargetId { get; }

    public Guid? RouteId { get; }

    public string RouteName { get; }

    /// <summary>
    /// Starts false, so a new stage is off until Enabled is set.
    /// </summary>
    public bool Enabled { get; set; } = false;

    /// <summary>
    /// Takes the value of ReturnTypes.Single, so a new stage starts with "single".
    /// </summary>
    public string ReturnType { get; set; } = ReturnTypes.Single;


    public PriraTorServerStage(Guid id, Guid targetId, Guid? routeId, string routeName)
    {
        TargetId = targetId;
        RouteId = routeId;
        RouteName = routeName;

        Id = id;
    }

    public Guid Id { get; private set; }

    public string Worker => WorkerName;

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }
}
