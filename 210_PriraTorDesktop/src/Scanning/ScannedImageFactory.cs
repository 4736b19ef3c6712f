/*
 * Wraps toolkit images produced during scanning as IScannedImage instances. ScannedImageFactory
 * builds them from a byte array, a file page, a device-independent bitmap handle or a stream, and
 * passes each one the same toolkit instance and save options. Each ScannedImage owns its ImageX
 * and disposes it, but never the shared toolkit instance. Save options are chosen when saving,
 * from the image's bit depth at that moment.
 */
using System.IO;
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using PriraTor.Scanning;

namespace PriraTor.Desktop.Scanning;

internal sealed class ScannedImage : IScannedImage
{
    internal ImageX Image { get; }
    internal ImagXpress ImagXpress { get; }
    public ImageSaveOptions ImageSaveOptions { get; }

    public ScannedImage(ImageX image, ImagXpress imagxpress, ImageSaveOptions image_save_options)
    {
        Image = image ?? throw new ArgumentNullException(nameof(image));
        ImagXpress = imagxpress ?? throw new ArgumentNullException(nameof(imagxpress));
        ImageSaveOptions = image_save_options;
        // Setting the units to inches makes the SetDpi values and the reported resolutions dots
        // per inch.
        Image.ImageXData.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
    }

    public int Height => Image.Height;

    public int Width => Image.Width;

    public float HorizontalResolution => Image.HorizontalResolution;

    public float VerticalResolution => Image.VerticalResolution;

    public void Rotate180()
    {
        // Rotates the wrapped image in place; the processor is disposed straight after the
        // rotation.
        using var processor = new Processor(ImagXpress, Image);
        processor.Rotate(180);
    }

    public void Save(string file_path)
    {
        // Choosing options at save time lets a bit-depth change after creation pick matching
        // options.
        var options = ImageSaveOptions.SelectSaveOptions(new BitDepthForSaving(Image).Query());
        Image.Save(file_path, options);
    }

    public void SaveToStream(Stream stream)
    {
        var options = ImageSaveOptions.SelectSaveOptions(new BitDepthForSaving(Image).Query());
        Image.SaveStream(stream, options);
    }

    public void SetDpi(int horizontal, int vertical)
    {
        Image.ImageXData.Resolution.Dimensions = new(horizontal, vertical);
    }

    #region IDisposable Support

    /// <summary>
    /// Only the image is disposed; the ImagXpress instance is shared with the factory and other
    /// images.
    /// </summary>
    public void Dispose() => Image.Dispose();

    #endregion
}

internal sealed class ScannedImageFactory : IScannedImageFactory
{
    private readonly ImagXpress _imagXpress;
    private readonly ImageSaveOptions _imageSaveOptions;

    public ScannedImageFactory(ImagXpress imagxpress, ImageSaveOptions image_save_options)
    {
        _imagXpress = imagxpress ?? throw new ArgumentNullException(nameof(imagxpress));
        _imageSaveOptions = image_save_options;
    }

    public IScannedImage FromByteArray(byte[] data, int page_number)
        => new ScannedImage(ImageX.FromByteArray(_imagXpress, data), _imagXpress, _imageSaveOptions);

    public IScannedImage FromFile(string file_path, int page_number)
        => new ScannedImage(ImageX.FromFile(_imagXpress, file_path, page_number), _imagXpress, _imageSaveOptions);

    /// <summary>
    /// owns_dib is passed straight to the toolkit and decides whether the handle's memory passes to
    /// the new image.
    /// </summary>
    public IScannedImage FromHdib(nint hdib, bool owns_dib)
        => new ScannedImage(ImageX.FromHdib(_imagXpress, hdib, owns_dib), _imagXpress, _imageSaveOptions);

    public IScannedImage FromStream(Stream stream, int page_number)
        => new ScannedImage(ImageX.FromStream(_imagXpress, stream, page_number), _imagXpress, _imageSaveOptions);
}
