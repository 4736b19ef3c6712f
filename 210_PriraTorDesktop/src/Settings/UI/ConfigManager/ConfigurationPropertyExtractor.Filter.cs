/*
 * Holds a filter name and its FilterOptions as required, init-only properties, so both are fixed
 * once the object is built.
 */
using PriraTor.Configuration.Common;

namespace PriraTor.Desktop.Settings.UI.ConfigManager;

class Filter
{
    public Filter() { }

    public Filter(string name, FilterOptions options) : this()
    {
        Name = name;
        Options = options;
    }
    
    public required string Name { get; init; }
    public required FilterOptions Options { get; init; }
}
