/*
 * Flags for showing active, inactive, internal and external locations, plus the initial selection;
 * values only, nothing here enforces them.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public class LocationDialogOptions
    {
        public bool ShowActiveLocations { get; set; }

        public bool ShowInactiveLocations { get; set; }

        public bool ShowInternalLocations { get; set; }

        public bool ShowExternalLocations { get; set; }

        public LocationSelections InitialSelection { get; set; }
    }
}
