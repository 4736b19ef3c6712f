namespace PriraTor.Scanning.Isis;

/// <summary>
/// Determines the method to scan.
/// </summary>
internal enum ScanTypes
{
    /// <summary>
    /// Instructs the driver to retrieve the source used from the device                      
    /// </summary>
    Automatic = 0,

    /// <summary>
    /// Retrieves images placed in the device's transparency unit
    /// </summary>
    Transperency = 1,

    /// <summary>
    /// Retrieves images using the device's flatbed units
    /// </summary>
    Flatbed = 2,

    /// <summary>
    /// Retrieves images using the device's feeder unit
    /// </summary>
    Feeder = 3,

    /// <summary>
    /// Retrieves images using the feeder, scanning both sides of the documents.
    /// 
    /// 'Reverse side first' model is always used and simulated by the driver on scanners that do not support it in hardware.
    /// </summary>
    Duplex = 4,

    /// <summary>
    /// Retrieves the Front and Back bitmaps of only one side. Use this to retrieve the front and back of a single image.
    /// </summary>
    BackFront = 5,

    /// <summary>
    /// Only scans Reverse sides in Duplex mode
    /// </summary>
    BackOnly = 6
}
