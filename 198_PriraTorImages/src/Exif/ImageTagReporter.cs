// Written for the build (not shipped): the report the desktop's image tag chooser (210 SelectImageTags_Form) shows:
// the tags an image holds, and the known tags it does not.
namespace PriraTor.Images.Exif;

public class ImageTagReporter
{
    private readonly ITagSource _source;

    public ImageTagReporter(ITagSource source)
    {
        _source = source ?? throw new ArgumentNullException(nameof(source));
    }

    /// <summary>The tags the source gave at the last <see cref="Query"/>, in the order it gave them.</summary>
    public IReadOnlyList<ImageTag> FoundTags { get; private set; } = Array.Empty<ImageTag>();

    /// <summary>The known tags with an id none of the found tags has, in id order.</summary>
    public IReadOnlyList<ExifTagInfo> MissingTags { get; private set; } = Array.Empty<ExifTagInfo>();

    /// <summary>Reads the source's tags and works out which known tags are missing.</summary>
    public void Query()
    {
        FoundTags = _source.RetrieveTags().ToList();
        var found_ids = new HashSet<ExifTagId>(FoundTags.Select(tag => tag.TagId));
        MissingTags = KnownExifTags.Instance.Values
            .Where(info => !found_ids.Contains(info.Id))
            .OrderBy(info => info.Id)
            .ToList();
    }
}
