/*
 * The tests build tags in memory through a small ITagSource that returns fixed ImageTag values.
 * They pour one or more sources into ImageTags with Populate, then look tags up by numeric id and
 * level, where -1 searches every level. Other tests check name-to-id and id-to-name lookups, and
 * when the date and software validators decide a stored value must be rewritten and what the new
 * value is.
 */
using PriraTor.Images.Exif;

namespace Imaging.Tests.PriraTorImages.Exif;

/// <summary>
/// Reading an image's tags: placeholders name a tag, the catalogue gives its id, the tags read from
/// the image sources are looked up by id and level, and the value is formatted for display and, for
/// dates, read back as a date.
/// </summary>
public class ExifTagsTests
{
    /// <summary>
    /// Returns the same captured array on every call.
    /// </summary>
    private sealed class FixedTags(params ImageTag[] tags) : ITagSource
    {
        public IEnumerable<ImageTag> RetrieveTags() => tags;
    }

    /// <summary>
    /// RawData takes the tag's values as strings, one per element.
    /// </summary>
    private static ImageTag Tag(ExifTagId id, int level, ExifTagDataType type, params string[] values)
        => new ImageTag(id, level) { TagType = type, RawData = values };

    [Fact]
    public void A_named_tag_is_found_in_the_image_tags_and_its_date_read_back()
    {
        // The lookup ignores case and maps "modifydate" to the DateTime tag, as the first
        // assertion checks.
        var id = new ImageTagIdRetriever().LookupId("modifydate");
        var tags = new ImageTags();
        // Two sources feed one collection: Make sits at level 0 and the date at level 1, and the
        // level -1 lookup below finds the date whatever its level.
        tags.Populate(new TagSourceCollection(
            new FixedTags(Tag(ExifTagId.Make, 0, ExifTagDataType.AsciiChar, "Scanner Co\0")),
            new FixedTags(Tag(ExifTagId.DateTime, 1, ExifTagDataType.AsciiChar, "2020:01:31 13:05:09"))));

        var tag = tags.GetTag((int)id, -1);
        // The formatted date text must be something DateTimeTagValueParser reads back into the
        // same moment.
        var text = new ImageTagValueFormatter().FormatValue(tag.TagId, tag.TagType, tag.RawData);

        Assert.Equal(ExifTagId.DateTime, id);
        Assert.Equal(new DateTime(2020, 1, 31, 13, 5, 9), new DateTimeTagValueParser().Parse(text));
        // The ASCII value loses its trailing NUL character when formatted.
        Assert.Equal("Scanner Co", new ImageTagValueFormatter().FormatValue(ExifTagId.Make, ExifTagDataType.AsciiChar, tags.GetTag((int)ExifTagId.Make, 0).RawData));
    }

    [Fact]
    public void Catalogue_names_ignore_case_keep_aliases_and_give_unknown_for_other_names()
    {
        var ids = new ImageTagIdRetriever();
        Assert.Equal(ExifTagId.GpsLatitude, ids.LookupId("gpslatitude"));
        // "ImageLength" resolves to ImageWidth, and both an unknown name and null give Unknown
        // rather than throwing.
        Assert.Equal(ExifTagId.ImageWidth, ids.LookupId("ImageLength"));
        Assert.Equal(ExifTagId.Unknown, ids.LookupId("NoSuchTag"));
        Assert.Equal(ExifTagId.Unknown, ids.LookupId(null));

        var names = new ImageTagNameRetriever(new ImageTagInfoRetriever());
        Assert.Equal("ImageWidth", names.LookupName(ExifTagId.ImageWidth));
        Assert.Equal("DateTime", names.LookupName(ExifTagId.DateTime));
        Assert.Equal("GPSLatitude", names.LookupName((ExifTagId)(99000 + 2)));
        // An id with no catalogue entry is named by its number.
        Assert.Equal("12345", names.LookupName((ExifTagId)12345));
    }

    [Fact]
    public void A_level_is_searched_alone_and_any_level_finds_the_lowest_first()
    {
        var tags = new ImageTags();
        tags.Populate(new FixedTags(
            Tag(ExifTagId.Software, 2, ExifTagDataType.AsciiChar, "level two"),
            Tag(ExifTagId.Software, 1, ExifTagDataType.AsciiChar, "level one")));

        // With level -1 the lowest level wins even though the level-2 tag was added first; a
        // specific level searches only that level, so level 0 gives null.
        Assert.Equal("level one", tags.GetTag((int)ExifTagId.Software, -1).RawData[0]);
        Assert.Equal("level two", tags.GetTag((int)ExifTagId.Software, 2).RawData[0]);
        Assert.Null(tags.GetTag((int)ExifTagId.Software, 0));
        Assert.False(tags.TagExists((int)ExifTagId.Artist, -1));
    }

    [Fact]
    public void Values_other_than_text_are_listed_and_no_values_give_empty_text()
    {
        var formatter = new ImageTagValueFormatter();
        // Values other than text are joined with ", ", a date tag whose text is not a date comes
        // back unchanged, and null values give empty text.
        Assert.Equal("72, 1", formatter.FormatValue(ExifTagId.XResolution, ExifTagDataType.Rational, new[] { "72", "1" }));
        Assert.Equal("not a date", formatter.FormatValue(ExifTagId.DateTime, ExifTagDataType.AsciiChar, new[] { "not a date" }));
        Assert.Equal(string.Empty, formatter.FormatValue(ExifTagId.Make, ExifTagDataType.AsciiChar, null));
    }

    [Fact]
    public void A_date_tag_in_the_written_layout_needs_no_update_and_an_old_layout_keeps_its_time()
    {
        var now = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        // A value already in the ISO UTC layout yyyy-MM-ddTHH:mm:ssZ needs no update.
        Assert.False(new DateTimeTagValueUpdateValidator(now).NeedsUpdating("2021-02-03T04:05:06Z"));

        var validator = new DateTimeTagValueUpdateValidator(now);
        Assert.True(validator.NeedsUpdating("2021:02:03 04:05"));
        // The colon layout without seconds is read as local time with zero seconds, converted to
        // UTC and written in the ISO layout. The expected value is built the same way, so the test
        // holds in any time zone.
        Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 0).ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"), validator.NewValue);

        // The software check ignores case.
        Assert.False(new SoftwareTagValueUpdateValidator("ScanApp").NeedsUpdating("SCANAPP"));
    }

    [Fact]
    public void A_date_tag_in_the_exif_layout_with_seconds_keeps_its_time()
    {
        var validator = new DateTimeTagValueUpdateValidator(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc));

        Assert.True(validator.NeedsUpdating("2021:02:03 04:05:06"));
        // When seconds are present they are kept, and the local time is converted to UTC in the
        // same ISO layout.
        Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6).ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"), validator.NewValue);
    }
}
