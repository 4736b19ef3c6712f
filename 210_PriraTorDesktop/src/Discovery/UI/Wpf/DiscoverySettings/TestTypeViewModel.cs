/*
 * Pairs a display name with the command that runs that kind of test.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    internal sealed class TestTypeViewModel
    {
        public required string Name { get; init; }

        public required IDelegateCommand Execute { get; init; }
    }
}
