/*
 * A queue type: a read-only id, with settable name, default and deleted flags.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IQueueType
    {
        Guid Id { get; }
        String Name { get; set; }
        bool Default { get; set; }
        bool Deleted { get; set; }
    }

}
