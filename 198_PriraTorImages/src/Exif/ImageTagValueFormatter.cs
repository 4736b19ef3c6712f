using System.Globalization;

namespace PriraTor.Images.Exif;

/// <summary>
/// Turns the raw values of a tag into one display string: text tags as their text, date tags in
/// the system date layout, and every other tag as its values joined by ", ".
/// </summary>
public class ImageTagValueFormatter : ITagValueFormatter
{
  private static readonly ExifTagId[] DATE_TAGS = { ExifTagId.DateTime, ExifTagId.DateTimeOriginal, ExifTagId.CreateDate };

  public string FormatValue(ExifTagId tag_id, ExifTagDataType tag_type, string[] tag_values)
  {
    if (tag_values == null || tag_values.Length == 0)
      return string.Empty;

    if (tag_type == ExifTagDataType.AsciiChar)
    {
      var text = string.Concat(tag_values).TrimEnd('\0').Trim();
      // EXIF dates ("2020:01:31 13:05:09") are given in the system layout, which the date parser reads.
      if (DATE_TAGS.Contains(tag_id) &&
          DateTime.TryParseExact(text, DateFormats.Exif, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
      {
        return date.ToString(DateFormats.SystemDateTime, CultureInfo.InvariantCulture);
      }
      return text;
    }

    return string.Join(", ", tag_values);
  }
}

/// <summary>
/// Names a tag from the catalogue of known tags; an unknown id is named by its number.
/// </summary>
public class ImageTagNameRetriever : ITagNameRetriever
{
  private readonly ITagInfoRetriever _infoRetriever;

  public ImageTagNameRetriever(ITagInfoRetriever info_retriever)
  {
    _infoRetriever = info_retriever;
  }

  public string LookupName(ExifTagId tag_id)
  {
    return _infoRetriever.LookupInfo(tag_id)?.Name ?? ((int)tag_id).ToString(CultureInfo.InvariantCulture);
  }
}
