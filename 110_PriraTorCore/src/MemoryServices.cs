/*
 * Bundles diagnostics logging, memory freeing, forced collection and the pressure check behind one
 * service by forwarding each call to the injected logger, optimiser or checker. It keeps no state
 * of its own, so behaviour such as the five-minute intervals comes from those collaborators.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Logging;

namespace PriraTor.Core;

public sealed class MemoryServices : IMemoryServices
{
	private readonly IDiagnosticsLogger _diagnosticsLogger;
	private readonly IMemoryOptimiser _memoryOptimiser;
	private readonly IMemoryPressureChecker _memoryPressureChecker;

	public MemoryServices(IDiagnosticsLogger diagnostics_logger, IMemoryOptimiser memory_optimiser,
						IMemoryPressureChecker memory_pressure_checker)
	{
		_diagnosticsLogger = diagnostics_logger;
		_memoryOptimiser = memory_optimiser;
		_memoryPressureChecker = memory_pressure_checker;
	}

	public void LogDiagnostics()
	{
		_diagnosticsLogger.Log();
	}

	public void FreeUnusedMemory()
	{
		_memoryOptimiser.Execute();
	}

	public void ForceAggressiveCollection()
	{
		_memoryOptimiser.ForceAggressiveCollection();
	}

	public bool HighMemoryPressureDetected()
	{
		return _memoryPressureChecker.HighPressureDetected();
	}
}
