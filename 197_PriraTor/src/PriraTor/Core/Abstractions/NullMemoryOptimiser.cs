/*
 * Memory optimiser that does nothing: Execute and forced collection return at once, and both
 * counters always read zero.
 */
namespace PriraTor.Core.Abstractions
{
    public sealed class NullMemoryOptimiser : IMemoryOptimiser
    {
        public NullMemoryOptimiser()
        {
        }

        /// <summary>
        /// Shared stateless instance that callers can use in place of a real optimiser.
        /// </summary>
        public static IMemoryOptimiser Instance { get; } = new NullMemoryOptimiser();

        public void Execute()
        {
        }

        public void ForceAggressiveCollection()
        {
        }

        public ulong Events { get { return 0; } }
        public ulong ConsecutiveUnsuccessfulForcedCollections { get { return 0; } }
    }
}
