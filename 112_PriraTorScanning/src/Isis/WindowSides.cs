namespace PriraTor.Scanning.Isis;

/// <summary>
/// Sign gives the side and magnitude gives the device, so -2 means the back of the second device.
/// </summary>
internal enum WindowSides
{
    FrontSecondary = 2,
    FrontPrimary = 1,
    BothPrimary = 0, // Primary meaning first device selected in system, secondary meaning second device selected
    BackPrimary = -1,
    BackSecondary = -2
}
