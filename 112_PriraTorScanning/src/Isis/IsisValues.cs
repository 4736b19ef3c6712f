namespace PriraTor.Scanning.Isis;

/// <summary>TAG_SCANORIENTATION values.</summary>
internal enum ScanOrientations
{
    SO_PORTRAIT = 0,
    SO_LANDSCAPE = 1,
    SO_90DEGROTATEDCOORDINATES = 2
}

/// <summary>TAG_DETECTPAGESIZE values.</summary>
internal enum AutoDetectPageSizeModes
{
    AutoSize_Off = 0,
    AutoSize_Mixed_AspectAndRatio = 1
}

/// <summary>TAG_PHOTOMETRICINTERPRETATION values, numbered as TIFF numbers them.</summary>
internal enum PhotometricInterpretation
{
    PHOTOMETRIC_BILEVEL = 0,
    PHOTOMETRIC_GRAYSCALE = 1,
    PHOTOMETRIC_RGB = 2
}
