/*
 * Exposes a KFI's field contexts, group states, settable configuration and state; the state can be
 * assigned only during object initialisation.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Contexts
{
    public interface IKfiContext
    {
        IReadOnlyList<IKfiFieldContext> Fields { get; }
        IReadOnlyList<GroupState> Groups { get; }
        KfiConfiguration KfiConfiguration { get; set; }
        KfiState State { get; init; }
    }
}
