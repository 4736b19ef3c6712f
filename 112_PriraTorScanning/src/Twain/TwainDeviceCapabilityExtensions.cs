using Drarivan.TwainProSdk;

namespace PriraTor.Scanning.Twain;

/// <summary>The TWAIN device's capability calls, by the scanner's capability ids.</summary>
internal static class TwainDeviceCapabilityExtensions
{
    public static CapabilityContainer GetCapability(this TwainDevice device, CapabilityIds capability)
    {
        return device.GetCapability((int)capability);
    }
}
