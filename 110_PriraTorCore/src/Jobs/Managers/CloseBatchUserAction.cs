/*
 * A JobActionOptions whose Action is fixed to CloseBatch; assigning Action throws
 * InvalidOperationException, and Options must be supplied at construction.
 */
using System;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Jobs.Managers
{
    public sealed class CloseBatchUserAction : JobActionOptions
    {
        public override JobUserActions Action
        {
            get => JobUserActions.CloseBatch;
            set => throw new InvalidOperationException();
        }
        public required CloseBatchOptions Options { get; init; }

        public Action<ReleaseChoices> Callback { get; init; }
    }
}
