/*
 * A manager unit of work that also exposes the repositories for the submission, payment and form
 * output process managers.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Forms.Process_Managers.FormOutput;

namespace PriraTor.WebApps.Forms.Process_Managers;

public interface IFormsManagerUnitOfWork : IManagerUnitOfWork
{
    ISubmissionProcessManagerRepository Submissions { get; }

    IPaymentProcessManagerRepository Payments { get; }

    IFormOutputProcessManagerRepository FormOutputs { get; }
}
