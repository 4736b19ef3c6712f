// Written for the build (not shipped): what the web API reads from and asks of the running route server
// (its state, why it aborts) and of the route configuration (routes, import folders, folder paths, the file log).
using PriraTor.Configuration.Models;
using PriraTor.Routing;

namespace PriraTor.Server
{
    /// <summary>
    /// Declares the two states and three abort reasons of a route server and its contract to start,
    /// stop and wait on it. It also declares what the web API uses around the server: a route
    /// store, per-route import folders and paths, and file-log settings. These are enums,
    /// interfaces and one data class, so they define no behaviour of their own.
    /// </summary>
    public enum ServerStatus
    {
        Stopped,
        Running
    }

    public enum AbortReason
    {
        StopRequested,
        ExitRequested,
        FatalError
    }

    public interface IRouteServer
    {
        IServerIdentification Identification { get; }

        ServerStatus Status { get; }

        event EventHandler<AbortReason> Aborting;

        void Start();

        void Stop();

        bool Wait(TimeSpan timeout);
    }
}

namespace PriraTor.Server.Web
{
    public interface IRouteStore
    {
        IEnumerable<RouteConfiguration> Routes { get; }

        /// <summary>
        /// The return type is nullable, so callers must handle a uid that matches no route.
        /// </summary>
        RouteConfiguration? FindByUid(RouteUid uid);

        void Update(RouteConfiguration route);

        void SetPrimaryRoute(RouteConfiguration? route = null);

        void SaveChanges();
    }

    public interface IRouteImportFolder
    {
        string Path { get; }

        int GetPendingFileCountNoThrow();
    }

    public interface IRouteImportFolderProvider
    {
        IRouteImportFolder ForRoute(RouteConfiguration route);
    }

    /// <summary>
    /// Each path defaults to an empty string rather than null when it is not set.
    /// </summary>
    public class RoutePaths
    {
        public string ImportPath { get; init; } = string.Empty;
        public string ErrorPath { get; init; } = string.Empty;
        public string GenericExceptionsFolder { get; init; } = string.Empty;
        public string KfiExceptionsFolder { get; init; } = string.Empty;
        public string UploadExceptionsFolder { get; init; } = string.Empty;
    }

    public interface IRoutePathsProvider
    {
        RoutePaths ForRoute(RouteConfiguration route);
    }

    public interface IFileLogger
    {
        bool Enabled { get; set; }

        /// <summary>
        /// The name is fully qualified so that it refers to the API contracts' LogLevel type.
        /// </summary>
        PriraTor.Server.Api.Contracts.Models.LogLevel MinSeverity { get; set; }

        string LogDirectory { get; }

        string CurrentFilePath { get; }
    }
}
