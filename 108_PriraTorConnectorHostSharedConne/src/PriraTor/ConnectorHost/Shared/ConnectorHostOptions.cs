/*
 * Holds the settings passed to a connector host process, all of which must be set when the object
 * is created.
 */
namespace PriraTor.ConnectorHost.Shared;

public sealed class ConnectorHostOptions
{
    public required string AssemblyPath { get; init; }
    public required int ParentProcessId { get; init; }
    public required string ReadyEventWaitHandleName { get; init; }
    
    public required string PortMemoryMapFileName { get; init; }
    public required int ApplicationPort { get; init; }
}
