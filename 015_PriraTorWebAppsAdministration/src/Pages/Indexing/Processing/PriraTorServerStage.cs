/*
 * Holds the settings of a pre-processor stage that names a target and an optional route, all fixed
 * at construction. It also has an enabled flag and a return type taken from three string values.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class PriraTorServerStage : IPreProcessorStage
    {
        public const string WorkerName = "PriraTor.WebApps.PriraTorServer";

        public Guid TargetId { get; }
        /// <summary>
        /// RouteId may be null, and RouteName is stored as given with no check against RouteId.
        /// </summary>
        public Guid? RouteId { get; }
        public string RouteName { get; }

        public PriraTorServerStage(Guid id, Guid targetId, Guid? routeId, string routeName)
        {
            TargetId = targetId;
            RouteId = routeId;
            RouteName = routeName;
            Id = id;
        }

        public Guid Id { get; private set; }
        public string Worker => WorkerName;
        public bool Enabled { get; set; }
        /// <summary>
        /// The ReturnTypes fields are static and not readonly, so reassigning Single changes this
        /// default for stages created afterwards.
        /// </summary>
        public string ReturnType { get; set; } = ReturnTypes.Single;

        public string ShortName { get; set; }

        public struct ReturnTypes
        {
            public static string None = "none";
            public static string Single = "single";
            public static string Multiple = "multiple";
        }
    }
}
