namespace PriraTor.Scanning;

/// <summary>
/// A scanned image that can be disposed etc
/// </summary>
public interface IScannedImage: IDisposable
{
    /// <summary>
    /// The height of this scanned image
    /// </summary>
    public int Height { get; }

    /// <summary>
    /// The width of this scanned image
    /// </summary>
    public int Width { get; }

    /// <summary>
    /// The resolution stored in this scanned image, 0 where the scanner set none
    /// </summary>
    public float HorizontalResolution { get; }

    public float VerticalResolution { get; }

    /// <summary>
    /// This turns the image in place, for example a duplex back side read upside down.
    /// </summary>
    public void Rotate180();
    
    public void SetDpi(int horizontal,  int vertical);

    /// <summary>
    /// The file format is decided by the implementation.
    /// </summary>
    public void Save(string file_path);

    public void SaveToStream(Stream stream);
}
