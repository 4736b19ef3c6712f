/*
 * Contract bundling memory diagnostics logging, freeing, forced collection and pressure detection.
 */
namespace PriraTor.Core.Abstractions
{
    public interface IMemoryServices
    {
        void LogDiagnostics();
        void FreeUnusedMemory();
        void ForceAggressiveCollection();
        bool HighMemoryPressureDetected();
    }
}
