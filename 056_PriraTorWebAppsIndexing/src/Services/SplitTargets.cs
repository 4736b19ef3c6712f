/*
 * Carries the split points for SplitService: each target's page index, optional name, split number
 * and metadata.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Services
{
    public class SplitTarget
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public int? SplitNumber { get; set; }
        public IMetadataCollection Metadata { get; set; }
    }

    public class SplitTargets
    {
        private readonly IEnumerable<SplitTarget> _targets;

        public SplitTargets(IEnumerable<SplitTarget> targets)
        {
            _targets = targets;
        }

        public SplitTargets(params SplitTarget[] targets)
        {
            _targets = targets;
        }

        /// <summary>
        /// The targets are sorted by Index afresh on each read, and the stored sequence is kept by
        /// reference, so later changes to it show here.
        /// </summary>
        public IEnumerable<SplitTarget> Targets => _targets.OrderBy(target => target.Index);
    }
}
