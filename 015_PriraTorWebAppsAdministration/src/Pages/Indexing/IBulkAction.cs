/*
 * Names an action by its Guid and flags whether it is enabled for bulk use.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IBulkAction
    {
        Guid Id { get; }

        bool Enabled { get; }
    }
}
