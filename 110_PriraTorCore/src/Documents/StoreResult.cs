/*
 * Outcome of storing documents in a batch; PageHarvester throws an IOException carrying
 * ErrorMessage when FileSystemResult is not OK.
 */
using PriraTor.IO;

namespace PriraTor.Core.Documents
{
    public class StoreResult
    {
        public FileSystemResult FileSystemResult { get; set; }
        public string ErrorMessage { get; set; }
        public IReadOnlyList<string> ProblemSourceFiles { get; set; }
        public bool RollbackCompleted { get; set; }
    }
}
