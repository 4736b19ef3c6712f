/*
 * Exposes the GPS metadata of a JPEG file as generic ImageTag values: RetrieveTags opens the file,
 * has ExifMetadata decode its GPS entries, and converts each one to an ImageTag with an id of
 * 99000 or above.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriraTor.Images.Exif;

namespace PriraTor.Images.Windows.Exif
{
    public class GpsImageTagsImageSource(
       string file_path,
       int page_number) : ITagSource
    {
        private readonly string _filePath = file_path;
        private readonly int _pageNumber = page_number;

        public IEnumerable<ImageTag> RetrieveTags()
        {
            // A missing file, or an extension other than .jpg or .jpeg in any letter case,
            // produces an empty sequence rather than an error.
            if (File.Exists(_filePath) &&
                FileTypeSupportsGpsTags(Path.GetExtension(_filePath)))
            {
                ImageTag[] tags;
                using (var stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
                {
                    // ToArray runs the lazy reader to completion while the stream is still open,
                    // so the file is closed before any tag is yielded.
                    tags = new ExifMetadata()
                            .ReadGpsTags(stream)
                            .Select(e => ConvertExitGpsTagToImageTag(e))
                            .ToArray();
                }

                foreach (var tag in tags)
                {
                    yield return tag;
                }
            }
        }

        private static bool FileTypeSupportsGpsTags(string extension)
        {
            var file_extension = extension.TrimStart('.').ToLower();

            return
                file_extension == "jpg" ||
                file_extension == "jpeg";
        }

        private static ImageTag ConvertExitGpsTagToImageTag(ExifGpsTag gps_tag)
        {
            var tag = new ImageTag((ExifTagId)(99000 + gps_tag.TagId), 99);

            var tag_info = new ImageTagInfoRetriever().LookupInfo(tag.TagId);

            // When the lookup finds no info for the id, TagType falls back to its default value.
            tag.TagType = tag_info?.TagType ?? default;
            tag.RawData = gps_tag.RawData;

            return tag;
        }
    }
}
