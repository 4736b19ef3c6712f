/*
 * Plain data types for GPS metadata read from images: each ExifGpsTag pairs a GPS tag identifier
 * with its value rendered as strings, and the enums name the decoded forms of reference and mode
 * fields.
 */
namespace PriraTor.Images.Windows.Exif;

internal sealed class ExifGpsTag
{
    public GpsExifTagId TagId { get; init; }
    public required string[] RawData { get; init; }
}

/// <summary>
/// Member order matters: the tag source adds each ordinal to 99000 to form its tag id, so
/// reordering members changes every id after the change.
/// </summary>
internal enum GpsExifTagId
{
    GpsVersionID,
    GpsLatitudeRef,
    GpsLatitude,
    GpsLongitudeRef,
    GpsLongitude,
    GpsAltitudeRef,
    GpsAltitude,
    GpsTimeStamp,
    GpsSatellites,
    GpsStatus,
    GpsMeasureMode,
    GpsDOP,
    GpsSpeedRef,
    GpsSpeed,
    GpsTrackRef,
    GpsTrack,
    GpsImgDirectionRef,
    GpsImgDirection,
    GpsMapDatum,
    GpsDestLatitudeRef,
    GpsDestLatitude,
    GpsDestLongitudeRef,
    GpsDestLongitude,
    GpsDestBearingRef,
    GpsDestBearing,
    GpsDestDistanceRef,
    GpsDestDistance,
    GpsProcessingMethod,
    GpsAreaInformation,
    GpsDateStamp,
    GpsDifferential
}

internal enum ExifGpsStatus
{
    InProgress,
    Interoperability
}

internal enum ExifGpsMeasureMode
{
    Mode2D,
    Mode3D
}

internal enum ExifGpsSpeedReference
{
    KilometersPerHour,
    MilesPerHour,
    Knots
}

internal enum ExifGpsLatitudeReference
{
    North,
    South
}

internal enum ExifGpsLongitudeReference
{
    East,
    West
}

internal enum ExifGpsAltitudeReference
{
    SeaLevel = 0,
    SeaLevelReference = 1
}

internal enum ExifGpsDirectionReference
{
    True,
    Magnetic
}

internal enum ExifGpsDistanceReference
{
    Kilometers,
    Miles,
    Knots
}

/// <summary>
/// Filled by casting the field's first byte, so 0 and 1 map to these members in declaration order.
/// </summary>
internal enum ExifGpsDifferential
{
    WithoutDifferentialCorrection,
    DifferentialCorrectionApplied
}
