/*
 * Pairs one group's configuration and state with its zero-based position, and Number gives the
 * one-based position.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Core.Kfis.Contexts;

public class KfiGroupContext
{
    public KfiOmrGroupConfiguration GroupConfiguration { get; set; }

    public int Index { get; set; }

    public int Number => Index + 1;

    public GroupState State { get; set; }
}
