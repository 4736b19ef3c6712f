using ProtoBuf;

namespace PriraTor.PluginHost.Shared.ApplicationServices.Contracts
{
    /// <summary>
    /// The numbering matches Microsoft.Extensions.Logging.LogLevel up to Critical, but that enum's
    /// None value (6) has no member here.
    /// </summary>
    [ProtoContract]
    public enum LogLevel
    {
        /// <summary>
        /// Trace is 0, so any request that omits LogLevel is treated as Trace.
        /// </summary>
        [ProtoEnum(Name = "Trace")]
        Trace,

        // Summary:
        //     Logs that are used for interactive investigation during development. These
        //     logs should primarily contain information useful for debugging and have no
        //     long-term value.
        [ProtoEnum(Name = "Debug")]
        Debug,

        // Summary:
        //     Logs that track the general flow of the application. These logs should have
        //     long-term value.
        [ProtoEnum(Name = "Information")]
        Information,

        // Summary:
        //     Logs that highlight an abnormal or unexpected event in the application flow,
        //     but do not otherwise cause the application execution to stop.
        [ProtoEnum(Name = "Warning")]
        Warning,

        // Summary:
        //     Logs that highlight when the current flow of execution is stopped due to a
        //     failure. These should indicate a failure in the current activity, not an application-wide
        //     failure.
        [ProtoEnum(Name = "Error")]
        Error,

        // Summary:
        //     Logs that describe an unrecoverable application or system crash, or a catastrophic
        //     failure that requires immediate attention.
        [ProtoEnum(Name = "Critical")]
        Critical,
    }
}
