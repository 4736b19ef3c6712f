/*
 * Profile state holding a Kfi configuration, its KfiContext and a SubmitDocumentResult, each set
 * once in the constructor and read-only afterwards.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Kfis.Data;
using PriraTor.Desktop.Jobs.Kfis.Handlers;
using PriraTor.Desktop.Jobs.Kfis.Services;

namespace PriraTor.Desktop.Jobs.Kfis.States
{
    internal partial class SubmittedState : IKfiProfileState
    {
        public KfiConfiguration Kfi { get; }
        public KfiContext KfiContext { get; }
        public SubmitDocumentResult DocumentResult { get; }

        public SubmittedState(
            KfiConfiguration kfi,
            KfiContext kfi_context,
            SubmitDocumentResult document_result)
        {
            Kfi = kfi;
            KfiContext = kfi_context;
            DocumentResult = document_result;
        }

        public Task DocumentModified(
            IProfileContext profile_context, DocumentModifiedAction options)
        {
            // The method is not async, so NotSupportedException is thrown at the call itself
            // rather than stored in a returned Task for an await to surface.
            throw new NotSupportedException();
        }
    }
}
