using BitMiracle.LibTiff.Classic;

namespace WebApps.Tests;

/// <summary>A LibTiff client stream that leaves the caller's stream open when the TIFF is closed.</summary>
internal sealed class KeepOpen : TiffStream
{
    public override void Close(object clientData) { }
}
