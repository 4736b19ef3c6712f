/*
 * Contract for a memory optimiser that runs, forces collections and exposes counters.
 */
namespace PriraTor.Core.Abstractions
{
    public interface IMemoryOptimiser
    {
        void Execute();
        void ForceAggressiveCollection();
        ulong Events { get; }
        ulong ConsecutiveUnsuccessfulForcedCollections { get; }
    }
}
