/*
 * Reads the metadata tags of one page of an image file and yields each one as an ImageTag, with
 * its values stored as strings. RetrieveTags is an iterator, so the file is opened only when the
 * caller starts enumerating. The ImagXpress instance and the metadata image are disposed when
 * enumeration finishes or is abandoned. A missing file, or a page whose metadata has no tag
 * collection, gives an empty sequence.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using System.Text;

namespace PriraTor.Images.Exif.Drarivan;

/// <inheritdoc />
/// <see href="https://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif.html" />
/// <see href="http://web.archive.org/web/20120610195220/http://www.exif.org/Exif2-2.PDF" />
public class ImageTagsImageSource:
     ITagSource
{
    private readonly string _filePath;

    /// <summary>
    /// Passed unchanged to ImageX.ReadAllMetaData to choose which page's metadata is read.
    /// </summary>
    private readonly int _pageNumber;

    /// <summary>
    /// Supplies a new ImagXpress instance on each enumeration, which RetrieveTags disposes.
    /// </summary>
    private readonly IImagXpressFactory _imagXpressFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageTagsImageSource"/> class.
    /// </summary>
    /// <param name="file_path"></param>
    /// <param name="page_number"></param>
    /// <param name="imagxpress_factory"></param>
    public ImageTagsImageSource
           (string file_path, 
            int page_number, 
            IImagXpressFactory imagxpress_factory)
    {
        _filePath = file_path;
        _pageNumber = page_number;
        _imagXpressFactory = imagxpress_factory;
    }

    /// <summary>
    /// Retrieves the tags.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ImageTag> RetrieveTags()
    {
        // If the file is absent, nothing is opened and the sequence is empty. Each new enumeration
        // repeats this check and the read.
        if (File.Exists(_filePath))
        using (ImagXpress image_control = _imagXpressFactory.Create())
        using (ImageX image_metadata = ImageX.ReadAllMetaData(image_control, _filePath, _pageNumber))
        if (image_metadata != null && image_metadata.Tags != null)
        {
                foreach (ImageXTag tag in image_metadata.Tags)
                {
                    // The tag number is cast straight to ExifTagId, so numbers the enum does not
                    // name still pass through as raw values. The level is kept as given.
                    var image_tag = new ImageTag((ExifTagId)tag.TagNumber, tag.TagLevel);

                    // ImagXpress parses 'TagType.Ascii' and 'TagType.Byte' as the same TagType - cast Byte value fixes this
                    // https://www.fileformat.info/format/exif/egff.htm
                    if (image_tag.TagId == ExifTagId.DateTime)
                    {
                        // This overwrites TagType on the library's own tag object before the
                        // switch reads it, so DateTime always takes the Ascii branch and becomes
                        // one decoded string.
                        tag.TagType = TagTypes.Ascii;
                    }

                    // A tag type not listed here leaves TagType and RawData unassigned by this
                    // method, but the tag is still yielded.
                    switch (tag.TagType)
                    {
                        case TagTypes.Ascii:
                            image_tag.TagType = ExifTagDataType.Ascii;
                            // Ascii data becomes a single element: bytes 65,66 give "AB". Any zero
                            // bytes are kept as characters in that string.
                            image_tag.RawData = new[] {Encoding.ASCII.GetString(tag.GetTagBytes())};
                            break;
                        case TagTypes.Byte:
                            image_tag.TagType = ExifTagDataType.Byte;
                            // Byte data becomes one decimal string per byte, so bytes 65,66 give
                            // "65","66" rather than text.
                            image_tag.RawData = tag.GetTagBytes().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.Binary:
                            image_tag.TagType = ExifTagDataType.Undefined;
                            // Binary data is reported as Undefined but is stored the same way as
                            // Byte.
                            image_tag.RawData = tag.GetTagBytes().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.SByte:
                            image_tag.TagType = ExifTagDataType.SByte;
                            image_tag.RawData = tag.GetTagSBytes().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.Double:
                            image_tag.TagType = ExifTagDataType.Double;
                            image_tag.RawData = tag.GetTagDouble().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.Float:
                            image_tag.TagType = ExifTagDataType.Float;
                            image_tag.RawData = tag.GetTagFloat().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.Long:
                            image_tag.TagType = ExifTagDataType.Long;
                            image_tag.RawData= tag.GetTagUInt32().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.SLong:
                            image_tag.TagType = ExifTagDataType.SLong;
                            image_tag.RawData = tag.GetTagInt32().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.Rational:
                            image_tag.TagType = ExifTagDataType.Rational;
                            image_tag.RawData = tag.GetTagRational().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.SRational:
                            image_tag.TagType = ExifTagDataType.SRational;
                            image_tag.RawData = tag.GetTagSRational().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.Short:
                            image_tag.TagType = ExifTagDataType.Short;
                            image_tag.RawData = tag.GetTagUInt16().Select(i => i.ToString()).ToArray();
                            break;
                        case TagTypes.SShort:
                            image_tag.TagType = ExifTagDataType.SShort;
                            image_tag.RawData = tag.GetTagInt16().Select(i => i.ToString()).ToArray(); 
                            break;
                    }

                    // The yield comes after the switch, so every tag reaches the caller, whether
                    // or not its type was mapped.
                    yield return image_tag;
                }
        }

        yield break;
    }
}
