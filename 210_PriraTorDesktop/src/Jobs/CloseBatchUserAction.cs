/*
 * Requests closing a batch: the constructor fixes the action kind, the caller supplies close
 * options and may pass a callback that receives the release choices.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs;

public sealed class CloseBatchUserAction : JobActionOptions {

    [SetsRequiredMembers]
    public CloseBatchUserAction() {
        Action = JobUserActions.CloseBatch;
    }

    public required CloseBatchOptions Options { get; init; }
    public Action<ReleaseChoices>? Callback { get; init; }

}
