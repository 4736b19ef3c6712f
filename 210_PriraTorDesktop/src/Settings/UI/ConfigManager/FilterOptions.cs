/*
 * Flags combine; for example Value|Name|ExactMatch is 7, and None is 0.
 */
using System;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
    [Flags]
    internal enum FilterOptions
    {
        None = 0,
        Value = 1,
        Name = 2,
        ExactMatch = 4,
    }
}
