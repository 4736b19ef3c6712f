/*
 * Pressure checker that always reports no high pressure, so callers never take their high-pressure
 * path.
 */
namespace PriraTor.Core.Abstractions
{
    public sealed class NullMemoryPressureChecker : IMemoryPressureChecker
    {
        public static IMemoryPressureChecker Instance = new NullMemoryPressureChecker();
        public NullMemoryPressureChecker()
        {
        }

        public bool HighPressureDetected()
        {
            return false;
        }
    }
}
