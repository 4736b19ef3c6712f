using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// Preprocessor run by the named worker.
    /// </summary>
    public interface IPreProcessorStage
    {
        Guid Id { get; }

        string Worker { get; }

        bool Enabled { get; set; }

        string ShortName { get; set; }

        // Read by 056's pre-processing coordinator for its job log and failure handling; stages
        // without them have no name and stop on failure.
        string Name => null;

        bool SkipOnFailure => false;
    }
}
