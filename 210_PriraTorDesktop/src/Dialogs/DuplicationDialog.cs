/*
 * Choices for duplicating zones: zone kinds as combinable flags, for example Fields | OmitZones =
 * 9, and which zones to copy.
 */
using System;
using System.Windows.Forms;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Zones;
using PriraTor.Documents.OmrDocuments;

namespace PriraTor.Desktop.Dialogs
{
    [Flags]
    internal enum DuplicationZoneTypes
    {
        None = 0,
        Fields = 1,
        OMRGroups = 2,
        RegistrationPoints = 4,
        OmitZones = 8
    }

    internal enum SelectedZonesForDuplication
    {
        SelectedZones,
        AllZones,
        SelectedTypes
    }
}
