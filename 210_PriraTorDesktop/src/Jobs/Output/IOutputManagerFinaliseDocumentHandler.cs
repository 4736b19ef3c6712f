/*
 * A contract for a handler that finalises the document of the given job.
 */
namespace PriraTor.Desktop.Jobs.Output;

internal interface IOutputManagerFinaliseDocumentHandler
{
    void FinaliseDocument(Job job);
}
