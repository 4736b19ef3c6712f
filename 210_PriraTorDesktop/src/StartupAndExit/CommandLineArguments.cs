using PriraTor.Core.StartupAndExit;

namespace PriraTor.Desktop.StartupAndExit;

/// <summary>
/// Provides parsed command line arguments of various kinds
/// </summary>
internal class CommandLineArguments
{
    /// <summary>
    /// Gets a value indicating whether a fallback logger should be used if there is a problem with an event logger.
    /// </summary>
    /// <returns>Returns true if a fallback logger should be used.</returns>
    public required bool UseFallbackLogging { get; init; }

    /// <summary>
    /// Gets the server arguments.
    /// </summary>
    public required ServerCommandLineOnlyArguments Server { get; init; }

    /// <summary>
    /// Gets the environment arguments.
    /// </summary>
    public required CommandLineOnlyArguments NonOverridable { get; init; }
}
