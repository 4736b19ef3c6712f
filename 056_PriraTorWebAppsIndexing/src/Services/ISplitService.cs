/*
 * Splits a source item into SplitTargets, with an optional principal, returning a SplitItemResult.
 */
using PriraTor.WebApps.FileManagement.Domain.Folders.Files;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using System;
using System.Security.Principal;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Services
{
    public interface ISplitService
    {
        Task<SplitItemResult> Split(Guid sourceId, SplitTargets targets, IPrincipal user = null);
    }
}
