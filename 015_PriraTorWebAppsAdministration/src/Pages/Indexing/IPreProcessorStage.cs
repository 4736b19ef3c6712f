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
    }
}
