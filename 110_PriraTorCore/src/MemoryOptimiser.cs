/*
 * Keeps process memory in check with garbage collections and usage logging. Execute is the
 * periodic entry point: it compacts the large object heap at most once every five minutes. It then
 * runs an aggressive full collection if the working set is high, or otherwise just logs
 * diagnostics. Collect maintains the count of consecutive aggressive collections that freed little
 * memory, which callers read through ConsecutiveUnsuccessfulForcedCollections. Events totals
 * collections and compactions.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Logging;
using PriraTor.Environment;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core;

[SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "<Pending>")]
public class MemoryOptimiser : IMemoryOptimiser
{
	/// <summary>
	/// 500,000,000 bytes; a larger working set makes Execute collect instead of only logging.
	/// </summary>
	private const int HIGH_MEMORY_THRESHOLD = 500000000; //bytes

	private readonly IDiagnosticsLogger _diagnosticsLogger;
	private readonly ILogger _logger;

	/// <summary>
	/// Null until the first compaction, so the first Execute call always compacts.
	/// </summary>
	private DateTime? _lastCompactTime;

	private ulong _collections;
	private ulong _compactions;

	public MemoryOptimiser(IDiagnosticsLogger diagnostics_logger, ILogger logger)
	{
		_diagnosticsLogger = diagnostics_logger;
		_logger = logger;
	}

	public void Execute()
	{
		if (!_lastCompactTime.HasValue || (DateTime.Now > (_lastCompactTime + TimeSpan.FromMinutes(5))))
		{
			Compact();
		}

		if (System.Environment.WorkingSet > HIGH_MEMORY_THRESHOLD)
		{
			Collect();
		}
		else
		{
			_diagnosticsLogger.Log();
		}
	}

	/// <summary>
	/// Leaves all counters untouched, unlike Collect, and logs the before and after sizes at trace
	/// level only.
	/// </summary>
	public void ForceAggressiveCollection()
	{
		long pre_memory = System.Environment.WorkingSet;
		string pre_formatted_memory_usage = ByteFormatter.FormatValue(pre_memory, ByteFormats.MegaBytes, "#,##0", "#,##0.0");

		GC.Collect(GC.MaxGeneration, GCCollectionMode.Aggressive);

		GC.WaitForPendingFinalizers();

		long post_memory = System.Environment.WorkingSet;
		string post_formatted_memory_usage = ByteFormatter.FormatValue(post_memory, ByteFormats.MegaBytes, "#,##0", "#,##0.0");

		_logger.LogTrace("Forcing memory collection (before: {before_memory}, after: {after_memory}",
						pre_formatted_memory_usage, post_formatted_memory_usage);		
	}

	private void Collect()
	{
		long pre_memory = System.Environment.WorkingSet;
		string pre_formatted_memory_usage = ByteFormatter.FormatValue(pre_memory, ByteFormats.MegaBytes, "#,##0", "#,##0.0");
		_logger.LogInformation("Flushing memory due to higher than normal usage: {memory_used}", pre_formatted_memory_usage);

		GC.Collect(GC.MaxGeneration, GCCollectionMode.Aggressive);

		GC.WaitForPendingFinalizers();

		_diagnosticsLogger.Log();

		_collections++;

		var post_memory = System.Environment.WorkingSet;

		// Anything under 2% counts as a failure. A drop from 600 MB to 590 MB is about 1.7% and
		// extends the streak, while a drop from 600 MB to 560 MB is about 6.7% and resets it to
		// zero.
		if (post_memory >= pre_memory || MemoryReductionPercent(pre_memory, post_memory) < 0.02)
		{
			ConsecutiveUnsuccessfulForcedCollections++;
			_logger.LogInformation("Memory pressure is still high ({times})", ConsecutiveUnsuccessfulForcedCollections);
		}
		else
		{
			ConsecutiveUnsuccessfulForcedCollections = 0;
		}
	}

	/// <summary>
	/// Yields a fraction rather than a percentage: 500 down to 480 gives 0.04.
	/// </summary>
	private double MemoryReductionPercent(long pre_memory_usage, long post_memory_usage)
	{
		return Convert.ToDouble(pre_memory_usage - post_memory_usage) / Convert.ToDouble(pre_memory_usage);
	}

	private void Compact()
	{
		_lastCompactTime = DateTime.Now;

		string formatted_memory_usage = ByteFormatter.FormatValue(System.Environment.WorkingSet, ByteFormats.MegaBytes, "#,##0", "#,##0.0");
		_logger.LogInformation(
			"Performing garbage collection and compacting large object heap: CurrentWorkingSet=" +
			formatted_memory_usage);

		// CompactOnce affects only the next blocking full collection, which is why it is set just
		// before GC.Collect.
		GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
		GC.Collect();
		GC.WaitForPendingFinalizers();

		_diagnosticsLogger.Log();

		_compactions++;
	}

	public ulong Events => _collections + _compactions;
	public ulong ConsecutiveUnsuccessfulForcedCollections { get; private set; }
}
