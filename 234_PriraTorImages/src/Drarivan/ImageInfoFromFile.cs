/*
 * Reads details for one page of a file with ImageX.QueryFile and converts them through
 * ImageInfoFromImageXData. The queried data is disposed when Query returns.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Images.Drarivan;

public class ImageInfoFromFile : IImageInfoQuery
{
    private readonly ImagXpress _imagxpress;
    private readonly IFilePageReference _pageReference;

    public ImageInfoFromFile(ImagXpress imagxpress, IFilePageReference page_reference)
    {
        _imagxpress = imagxpress;
        _pageReference = page_reference;
    }

    public ImageInfo Query()
    {
        using var image_data = ImageX.QueryFile(_imagxpress, _pageReference.Path, _pageReference.PageNumber);
        return new ImageInfoFromImageXData(image_data).Query();
    }
}
