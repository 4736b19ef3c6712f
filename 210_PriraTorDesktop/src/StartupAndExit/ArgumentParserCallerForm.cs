using System.Collections.Generic;
using PriraTor.Environment.CommandLine;

namespace PriraTor.Desktop.StartupAndExit;

/// <summary>
/// The named form the tool switches are declared in (key, description, category, min_values, max_values,
/// hints); it hands on to ArgumentParser.AddComplex.
/// </summary>
internal static class ArgumentParserCallerForm
{
    public static ArgumentDetails AddComplex(this ArgumentParser parser, string key, IEnumerable<ArgumentSwitch>? switches,
                                             string description = "", string category = "",
                                             int min_values = 0, int max_values = 0,
                                             IEnumerable<string>? hints = null,
                                             int switchless_priority = 0,
                                             bool show_in_help = true)
        => parser.AddComplex(key, switches, description, category, min_values, max_values, hints, switchless_priority, show_in_help);
}
