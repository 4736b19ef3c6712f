using System.Runtime.CompilerServices;

// HdibMethods is shared by the engines' managed faces, which reach it from their own assemblies.
[assembly: InternalsVisibleTo("Drarivan.ImagXpressSdk")]
[assembly: InternalsVisibleTo("Drarivan.BarcodeXpressSdk")]
[assembly: InternalsVisibleTo("Drarivan.TwainProSdk")]
[assembly: InternalsVisibleTo("Drarivan.ISISXpressSdk")]
[assembly: InternalsVisibleTo("Drarivan.SmartZoneICRSdk")]
