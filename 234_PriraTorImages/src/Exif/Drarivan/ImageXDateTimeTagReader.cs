using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Images.Exif.Drarivan;

/// <summary>
/// Class ImageXDateTimeTagReader.
/// Implements the <see cref="PriraTor.Images.Exif.IDateTimeTagReader" />
/// </summary>
/// <seealso cref="PriraTor.Images.Exif.IDateTimeTagReader" />
public class ImageXDateTimeTagReader:
             IDateTimeTagReader
{
    private readonly string _filePath;

    private readonly IDateTimeTagValueParser _tagValueParser;

    private readonly IImagXpressFactory _imagXpressFactory;

    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageXDateTimeTagReader"/> class.
    /// </summary>
    /// <param name="file_path">The file path.</param>
    /// <param name="tag_value_parser">The tag value parser.</param>
    /// <param name="imagxpress_factory">The imagxpress factory.</param>
    /// <param name="logger">The logger.</param>
    public ImageXDateTimeTagReader(string file_path,
                               IDateTimeTagValueParser tag_value_parser,
                               IImagXpressFactory imagxpress_factory,
                               ILogger logger)
    {
        _filePath = file_path;
        _tagValueParser = tag_value_parser;
        _imagXpressFactory = imagxpress_factory;
        _logger = logger;
    }

    /// <summary>
    /// Queries this instance.
    /// </summary>
    /// <returns>DateTime? the results of the query, can be null.</returns>
    public DateTime? Query()
    {
        // A missing file or an unsupported extension returns null without touching the library.
        if (File.Exists(_filePath))
        if (FileTypeSupportsDateTimeTag(Path.GetExtension(_filePath)))
        {
            return GetImageCreationDateFromTag();
        }
        return null;
    }

    /// <summary>
    /// Files the type supports date time tag.
    /// </summary>
    /// <param name="extension">The extension.</param>
    /// <returns><c>true</c> if supports, <c>false</c> otherwise.</returns>
    private bool FileTypeSupportsDateTimeTag(string extension)
    {
        // see https://en.wikipedia.org/wiki/Exif#Example_EXIF_Metadata_in_Hex
        return extension.TrimStart('.').ToLower() switch
        {
            "tif" or "tiff" or "jpg" or"jpeg"  => true,
            _ => false
        };
    }

    /// <summary>
    /// Gets the image creation date from tag.
    /// </summary>
    /// <returns>DateTime? the creation date from the tag.</returns>
    private DateTime? GetImageCreationDateFromTag()
    {
        try
        {
            var tag_value_formatter = new ImageTagValueFormatter();
            var tags = new ImageTags();
            // Only page 1 is read, so a date held on any later page is never found.
            tags.Populate
                (new ImageTagsImageSource
                    (_filePath, 1, _imagXpressFactory));
            #pragma warning disable CS0618
            {
                // The level -1 is passed as given to TagExists and GetTag.
                if (tags.TagExists((int)ExifTagId.DateTime, -1))
                {
                    var tag = tags.GetTag((int)ExifTagId.DateTime, -1);
                    if (tag != null)
                    {
                        // The raw strings are formatted first and then parsed, so a value the
                        // parser rejects comes back as whatever Parse returns.
                        var tag_value = tag_value_formatter.FormatValue(ExifTagId.DateTime, tag.TagType, tag.RawData);
                        return _tagValueParser.Parse(tag_value);
                    }
                }
            }
            #pragma warning restore CS0618
        }
        catch (Exception ex)
        {
            // Any failure while reading or parsing is logged and turns into a null result, so
            // callers cannot tell an error from a missing tag.
            _logger.LogError("{ex}", ex);
        }

        return null;
    }
}
