/*
 * A contract for one output destination: Execute outputs the document in the context, optionally
 * for a user action, and returns the result.
 */
using PriraTor.Core.Common.Notifications.Events;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using System.Threading.Tasks;

namespace PriraTor.Desktop.Jobs.Output;

internal interface IOutputTarget
{
  Task<OutputManagerResult> Execute(
    IOutputDocumentExecutionContext context,
    IProfileUserAction? action = null);
}
