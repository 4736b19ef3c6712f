/*
 * A single cancellable entry point for bootstrapping the forms process managers.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Process_Managers;

public interface IFormsProcessManagerBootstrap
{
    Task Bootstrap(CancellationToken cancellationToken);
}
