namespace PriraTor.Scanning;

public interface IScannedImageFactory
{
    /// <summary>
    /// Create a new scanned image from a byte array
    /// </summary>
    /// <param name="data">byte array containing the image data</param>
    /// <param name="page_number">current page number</param>
    public IScannedImage FromByteArray(byte[] data, int page_number);
    
    /// <summary>
    /// Create a new scanned image from a HDIB implemented by the ISIS Xpress API
    /// </summary>
    /// <param name="hdib">Global Memory handle to the image to be loaded</param>
    /// <param name="owns_dib">Specifies whether the instance will own the HDIB, if so it will dispose of it, if not it won't!</param>
    /// 
    /// <remarks>
    /// 
    /// <para>
    /// Documentation on a HDIB is sparse (highly discouraged by Drarivan). 
    /// </para>
    /// 
    /// <para>
    /// Essentially a HDIB is very similar to a normal Windows HDIB. The Windows API's Global Memory functions are used to 
    /// manage the manipulation and de-allocation within the object. A HDIB supports additional capabilities of the ISIS Xpress API's
    /// features like multi-page TIFF's, jbig2, etc. This allows for ease of manipulation and other advantages so the ISIS Xpress API's
    /// functions can work with a local pointer implementation instead of a file or a stream.
    /// </para>
    /// 
    /// <para>
    /// HDIB's have an additional caveat to be aware of (because they are global, there is the caveat where one instance could be in use by
    /// several objects. This can cause potential problems with the Windows OS, as well as cause other issues with corruption. This dependant
    /// state means that when the free factory function is called, it will fail on a HDIB that has already been disposed of or can possibly
    /// create a violation in Windows, this is extremely dependent on the situation.
    /// </para>
    /// 
    /// </remarks>
    public IScannedImage FromHdib(IntPtr hdib, bool owns_dib = true);
    
    /// <summary>
    /// The caller keeps ownership of the stream.
    /// </summary>
    public IScannedImage FromStream(Stream stream, int page_number);
    
    /// <summary>
    /// page_number tells which page of a multi-page file to load.
    /// </summary>
    public IScannedImage FromFile(string file_path, int page_number);
}
