/*
 * Subscribes to OutOfMemoryError at construction. On each event it logs the process working set in
 * KB and the available physical memory in MB, then forces an aggressive collection.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Environment;
using PriraTor.Environment.Windows;
using Microsoft.Extensions.Logging;
using static System.Environment;

namespace PriraTor.Core.Common;

/// <summary>Listenes for certain memory events and performs aggressive garbage collection.</summary>
public sealed class MemoryEventListener
{
	private readonly IMemoryServices _memoryServices;
	private readonly ILogger _logger;
	private bool _isDisposed;

	public MemoryEventListener(IMemoryServices memory_services, ApplicationErrors application_errors, ILogger logger)
	{
		_memoryServices = memory_services;
		_logger = logger;

		application_errors.OutOfMemoryError += HandleOutOfMemoryError;
	}

	private void HandleOutOfMemoryError(object? sender, EventArgs e)
	{
		var processMemory = WorkingSet;
		var totalAvailableMemory = MemoryInfo.GetAvailablePhysicalMemoryNoThrow();

		string formattedProcessMemory = ByteFormatter.FormatValue(processMemory, ByteFormats.Kb, "#,##0", "#,##0.0");
		// When the available memory cannot be read, "(unsure)" is logged instead of a number.
		string formattedTotalMemory = totalAvailableMemory is null ? "(unsure)" : ByteFormatter.FormatValue((long)totalAvailableMemory, ByteFormats.Mb, "#,##0", "#,##0.0");

		_logger.LogWarning("Detected out of memory error. Current Working Set = {WorkingSetKb:l}, Total Physical Available = {TotalAvailableMb:l}", formattedProcessMemory, formattedTotalMemory);

		// Collection runs after the measurement, so the log shows memory as it was at the moment
		// of the error.
		_memoryServices.ForceAggressiveCollection();
	}
}
