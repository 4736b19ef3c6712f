/*
 * Pairs the batch context built from an import folder with whether that import succeeded.
 */
using PriraTor.Core.Documents.Contexts;

namespace PriraTor.Core.Routing.Import
{
    class ImportFolderBatchResult
    {
        public BatchContext BatchContext { get; set; }
        public bool Success { get; set; }
    }
}
