using System;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    /// <summary>
    /// Flags values are distinct powers of two so several zone kinds can be combined in one value;
    /// None (0) means no kind is chosen.
    /// </summary>
    [Flags]
    enum DuplicationZoneTypes
    {
        None = 0,
        Fields = 1,
        OMRGroups = 2,
        RegistrationPoints = 4,
        OmitZones = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        DataFields = Fields,
        RegoPoints = RegistrationPoints,
    }
}
