using PriraTor.Scanning;

namespace Desktop.Tests.Scanning;

/// <summary>
/// A page the scanner hands over with no resolution gets the scan's last resolution before it is
/// saved, as the ISIS, TWAIN and WIA scanners call ScanningUtil on each page.
/// </summary>
public class ScanningUtilTests
{
    private sealed class Page(int width, int height, float dpi) : IScannedImage
    {
        public int Width => width;
        public int Height => height;
        public float HorizontalResolution { get; private set; } = dpi;
        public float VerticalResolution { get; private set; } = dpi;
        public void SetDpi(int horizontal, int vertical) => (HorizontalResolution, VerticalResolution) = (horizontal, vertical);
        public void Rotate180() { }
        public void Save(string file_path) { }
        public void SaveToStream(Stream stream) { }
        public void Dispose() { }
    }

    [Fact]
    public void A_feeder_page_stored_with_no_dpi_takes_the_last_resolution()
    {
        var page = new Page(2480, 3508, 0);
        var last_resolution = 300;

        new ScanningUtil().FixScannedImageResUnits(page, false, ref last_resolution);

        Assert.Equal(300, page.HorizontalResolution);
        Assert.Equal(300, page.VerticalResolution);
    }
}
