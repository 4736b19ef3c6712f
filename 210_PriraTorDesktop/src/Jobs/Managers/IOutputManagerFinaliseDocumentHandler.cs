/*
 * Contract for finishing a document, given its job context.
 */
using PriraTor.Core.Jobs.Contexts;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal interface IOutputManagerFinaliseDocumentHandler
    {
        void FinaliseDocument(JobContext job_context);
    }
}
