/*
 * Decides whether memory pressure is high and runs the optimiser at most every five minutes. It
 * sets a flag once the optimiser's failed-collection streak passes ten or the working set exceeds
 * 1,000,000,000 bytes.
 */
using PriraTor.Core.Abstractions;

namespace PriraTor.Core;

public class MemoryPressureChecker : IMemoryPressureChecker
{
	private readonly IMemoryOptimiser _memoryOptimiser;
	private readonly TimeSpan _timeBetweenChecks;
	private DateTimeOffset _nextCheck;

	private const long MEMORY_PRESSURE_THRESHOLD = 1000000000;
	private const ulong MAX_FORCED_GC_EVENT_COUNT = 10;

	private bool _highPressureDetected;
	private ulong _eventCount;

	public MemoryPressureChecker(IMemoryOptimiser memory_optimiser)
	{
		_memoryOptimiser = memory_optimiser;
		_timeBetweenChecks = TimeSpan.FromMinutes(5);
		_nextCheck = DateTimeOffset.UtcNow + _timeBetweenChecks;
	}

	public bool HighPressureDetected()
	{
		if (_nextCheck < DateTimeOffset.UtcNow)
		{
			_memoryOptimiser.Execute();
			_nextCheck = DateTimeOffset.UtcNow + _timeBetweenChecks;
		}

		// The thresholds are tested only when the streak exceeds the highest value already seen.
		// Once the flag is set, it stays true for this instance.
		if (_eventCount < _memoryOptimiser.ConsecutiveUnsuccessfulForcedCollections)
		{
			_eventCount = _memoryOptimiser.ConsecutiveUnsuccessfulForcedCollections;

			bool gc_event_count_exceeded = _eventCount > MAX_FORCED_GC_EVENT_COUNT;
			bool memory_over_threshold = System.Environment.WorkingSet > MEMORY_PRESSURE_THRESHOLD;

			if (gc_event_count_exceeded || memory_over_threshold)
			{
				_highPressureDetected = true;
			}
		}

		return _highPressureDetected;
	}
}
