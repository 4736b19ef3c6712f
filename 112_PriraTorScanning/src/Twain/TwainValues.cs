namespace PriraTor.Scanning.Twain;

/// <summary>ICAP_BITDEPTHREDUCTION values, as TWAIN numbers them.</summary>
internal enum TwainBitDepthReduction
{
    TWBR_THRESHOLD = 0,
    TWBR_HALFTONE = 1
}

/// <summary>ICAP_COMPRESSION values used for the transfer, as TWAIN numbers them.</summary>
internal enum AdvancedCapabilityCompression
{
    None = 0,
    TWCP_JPEG = 6
}

/// <summary>CAP_DOUBLEFEEDDETECTIONSENSITIVITY values, as TWAIN numbers them.</summary>
internal enum TwainDoubleFeedDetectionSensitivity
{
    TWDS_LOW = 0,
    TWDS_MEDIUM = 1,
    TWDS_HIGH = 2
}

/// <summary>TWAIN's boolean values.</summary>
internal enum BeltafenBool
{
    False = 0,
    True = 1
}

/// <summary>The double feed detections a scan profile asks for, as flags of its DoubleFeedDetectionType.</summary>
[Flags]
internal enum ScanDoubleFeedDetectionTypes
{
    None = 0,
    Ultrasonic = 1,
    Length = 2
}
