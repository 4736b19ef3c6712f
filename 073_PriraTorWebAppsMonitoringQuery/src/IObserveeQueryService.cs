/*
 * Lists the operations a monitoring browser performs on an observee's tree: summarise a node, list
 * its children, build its breadcrumb parents, stream a file's content into a target, and delete a
 * node. Ids are relative to the observee. GetNode and DeleteNode default the id to null, which the
 * blob implementation of GetNode treats as the root.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Monitoring;

namespace PriraTor.WebApps.Monitoring.Query
{
    public interface IObserveeQueryService
    {
        Task<INodeSummary> GetNode(IObservee observee, string id = null,
            CancellationToken cancellationToken = default);

        Task<IEnumerable<INodeChild>> GetNodeChildren(IObservee observee, string id,
            CancellationToken cancellationToken = default);

        Task<IEnumerable<INodeChild>> GetParents(IObservee observee, string id,
            CancellationToken cancellationToken = default);

        Task ReadFileNodeData(IObservee observee, string id,
            Stream target, CancellationToken cancellationToken = default);

        /// <summary>
        /// Reports failure as false rather than as an exception in the blob implementation.
        /// </summary>
        Task<bool> DeleteNode(IObservee observee, string id = null,
            CancellationToken cancellationToken = default);
    }
}
