/*
 * Global user variables with a fixed 50 slots, numbered from 1.
 */
namespace PriraTor.Kfis
{
    public class KfiGlobalVariables : UserVariables
    {
        public const int COUNT = 50;

        public KfiGlobalVariables() : base(COUNT)
        {
        }
    }
}
