/*
 * Carries the five values passed to a plugin host process. Every property is required and
 * init-only.
 */
namespace PriraTor.PluginHost.Shared;

public sealed class PluginHostOptions
{
	public required string AssemblyPath { get; init; }
	public required int ParentProcessId { get; init; }
	public required string ReadyEventWaitHandleName { get; init; }
	public required string PortMemoryMapFileName { get; init; }
	public required int ApplicationPort { get; init; }
}
