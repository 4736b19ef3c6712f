/*
 * Batch-level user variables with a fixed 50 slots, numbered from 1.
 */
namespace PriraTor.Kfis
{
    public class KfiBatchVariables : UserVariables
    {
        public const int COUNT = 50;

        public KfiBatchVariables() : base(COUNT)
        {
        }
    }
}
