/*
 * Bundles a configuration with its field and group outputs, all three required at initialisation.
 */
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Output;

public class KfiOutput
{
    public required KfiConfiguration KfiConfiguration { get; init; }

    public required IReadOnlyList<FieldOutput> Fields { get; init; }

    public required IReadOnlyList<GroupOutput> Groups { get; init; }
}
