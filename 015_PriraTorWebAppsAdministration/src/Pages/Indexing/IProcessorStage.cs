/*
 * Exposes a processor stage's identity, its cascade, index and disabled flags, and a nullable Guid
 * for its next stage.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IProcessorStage
    {
        Guid Id { get; }

        string Name { get; }

        string Alias { get; }

        bool Cascade { get; }

        Guid? NextStage { get; }

        bool Index { get; }

        bool Disabled { get; }

    }
}
