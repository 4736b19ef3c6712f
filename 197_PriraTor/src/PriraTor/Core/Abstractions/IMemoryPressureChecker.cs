/*
 * Contract for a single yes-or-no check of whether memory pressure is high.
 */
namespace PriraTor.Core.Abstractions
{
    public interface IMemoryPressureChecker
    {
        public bool HighPressureDetected();
    }
}
