/*
 * Adapts strongly typed observee query services to the non-generic IObservee interface. Each
 * public method casts the incoming IObservee to TObservee and awaits the protected abstract
 * overload of the same name, which a subclass implements. Because the argument is then statically
 * TObservee, overload resolution picks the protected overload rather than calling the public one
 * again. An observee that is not a TObservee makes the cast throw before any subclass code runs.
 */
using PriraTor.WebApps.Administration.Pages.Monitoring;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Monitoring.Query
{
    public abstract class BaseObserveeQueryService<TObservee> : IObserveeQueryService<TObservee>, IObserveeQueryService where TObservee : IObservee
    {
        /// <summary>
        /// Both GetNode and DeleteNode default id to null and pass it unchanged; what a null id
        /// selects is up to the subclass.
        /// </summary>
        public async Task<INodeSummary> GetNode(IObservee observee, string id = null, CancellationToken cancellationToken = default)
            => await GetNode((TObservee)observee, id, cancellationToken);

        public async Task<bool> DeleteNode(IObservee observee, string id = null, CancellationToken cancellationToken = default)
            => await DeleteNode((TObservee)observee, id, cancellationToken);


        /// <summary>
        /// The token is always passed explicitly, so the protected overloads need no default for
        /// it.
        /// </summary>
        public async Task<IEnumerable<INodeChild>> GetNodeChildren(IObservee observee, string id, CancellationToken cancellationToken = default)
            => await GetNodeChildren((TObservee)observee, id, cancellationToken);

        public async Task<IEnumerable<INodeChild>> GetParents(IObservee observee, string id, CancellationToken cancellationToken = default)
            => await GetParents((TObservee)observee, id, cancellationToken);

        public async Task ReadFileNodeData(IObservee observee, string id, Stream target, CancellationToken cancellationToken = default)
            => await ReadFileNodeData((TObservee)observee, id, target, cancellationToken);

        protected abstract Task<INodeSummary> GetNode(TObservee observee, string id = null, CancellationToken cancellationToken = default);
        protected abstract Task<IEnumerable<INodeChild>> GetNodeChildren(TObservee observee, string id, CancellationToken cancellationToken);
        protected abstract Task<IEnumerable<INodeChild>> GetParents(TObservee observee, string id, CancellationToken cancellationToken);
        protected abstract Task ReadFileNodeData(TObservee observee, string id, Stream target, CancellationToken cancellationToken = default);
        protected abstract Task<bool> DeleteNode(TObservee observee, string id = null, CancellationToken cancellationToken = default);
    }
}
