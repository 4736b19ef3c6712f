namespace PriraTor.Recognition.SmartZone;

/// <summary>
/// Where the image of a SmartZoneImage comes from: a bitmap, a DIB handle or an ImageX.
/// </summary>
internal interface IImageSource
{
}
