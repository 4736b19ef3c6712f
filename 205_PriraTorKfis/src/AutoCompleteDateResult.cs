/*
 * Result pairing an auto-complete date status with the resulting value.
 */
using PriraTor.Kfis;

namespace PriraTor.Kfis
{
    public class AutoCompleteDateResult
    { 
        public required AutoCompleteDateStatus Status { get; init; }

        public required string NewVaue { get; init; }
    }
}
