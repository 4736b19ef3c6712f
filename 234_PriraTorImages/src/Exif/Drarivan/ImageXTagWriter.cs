using Drarivan.ImagXpressSdk;
using Drarivan.ImagXpressSdk.Exceptions;
using Microsoft.Extensions.Logging;
using System.Text;

namespace PriraTor.Images.Exif.Drarivan;

/// <summary>
/// Class ImageXTagWriter.
/// Implements the <see cref="PriraTor.Images.Exif.ITagWriter" />
/// </summary>
/// <seealso cref="PriraTor.Images.Exif.ITagWriter" />
public class ImageXTagWriter:
             ITagWriter
{

    private readonly ImageX _image;

    private readonly ILogger _logger;

   /// <summary>
    /// Initializes a new instance of the <see cref="ImageXTagWriter"/> class.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="logger">The logger.</param>
    public ImageXTagWriter
        (ImageX image, ILogger logger)
    {
        _image = image;
        _logger = logger;
    }

    /// <summary>
    /// Updates the tag.
    /// </summary>
    /// <param name="validator">The validator.</param>
    public void UpdateTag
       (ITagValueUpdateValidator<string> validator)
    {
        var existing_tag = ReadTagOrNull(validator.TagId);
        // A tag that is absent is always written. A tag that exists is rewritten only when the
        // validator says its ASCII text needs it.
        if (existing_tag == null || validator.NeedsUpdating(Encoding.ASCII.GetString(existing_tag.GetTagBytes())))
        {
            WriteTag(existing_tag, validator);
        }
        else
        {
            _logger.LogDebug($"Ignoring existing tag {validator.TagId}");
        }
    }

    /// <summary>
    /// Reads the tag or null.
    /// </summary>
    /// <param name="tag_number">The tag number.</param>
    /// <param name="tag_level">The tag level.</param>
    /// <returns><see cref="ImageXTag"/></returns>
    private ImageXTag? ReadTagOrNull(ExifTagId tag_number, byte tag_level=0)
    {
        // With no tag collection at all, the tag is treated as absent, so the caller goes on to
        // write it.
        if (_image.Tags == null)
        {
            return null;
        }

        try
        {
            #pragma warning disable CS0618
            {
                return _image.Tags.GetTag((int)tag_number, tag_level);
            }
            #pragma warning restore CS0618
        }
        catch (ImageXException e) when (e.Result == ImagXpressErrorCodes.DocOrPageDoesNotExistError)
        {
            // IX error #1031 or (0x407) is the code returned from the IX method GetPageTags(0,'PageInfo') 
            // when the provided page number (0) does not exist.
            return null;
        }
        catch (Exception ex)
        {
            // Any other read error is logged and also treated as absent, so the tag gets
            // rewritten.
            _logger.LogError("{ex}", ex);
            return null;
        }
    }

    /// <summary>
    /// Writes the tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <param name="_validator">The validator.</param>
    private void WriteTag
        (ImageXTag? tag, ITagValueUpdateValidator<string> _validator)
    {
        // Runs before the null-tag branch below, so Add never meets a null collection.
        if (_image.Tags == null)
        {
            // This will allow the overwriting of a corrupt metadata that was
            // in the non-Ascii format...
            // (ImageWrite will be called when the IX quit process kicks in).
            _image.Tags = new ImageXTagCollection();
        }

        string new_value = _validator.NewValue;
 
        if (tag != null)
        {
            _logger.LogDebug($"Updating existing tag {_validator.TagId} with value '{new_value}'");

            #pragma warning disable CS0618
            // The old tag is removed before the new one is added, which stops two tags sharing the
            // same number.
            _image.Tags.RemoveTag((int)_validator.TagId);
            #pragma warning restore CS0618

        }
        else
        {
            _logger.LogDebug($"Adding tag {_validator.TagId} with value '{new_value}'");
        }
        
        #pragma warning disable CS0618
        // The new tag is always added at level 0, whatever level the old one had.
        _image.Tags.Add
            (new ImageXTag((int)_validator.TagId, 
                    (byte)0,
                    new_value,
                    (TagTypes)_validator.TagDataType));   
        #pragma warning restore CS0618
    }
}
