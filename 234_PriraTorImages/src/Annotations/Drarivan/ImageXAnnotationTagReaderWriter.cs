/*
 * Reads and replaces annotation data stored as a byte-typed tag, with a fixed tag number, in an
 * ImageX image's tag collection. Read returns null when the tag or the collection is absent.
 */
using System.Linq;
using Drarivan.ImagXpressSdk;

namespace PriraTor.Images.Annotations.Drarivan;

public class ImageXAnnotationTagReaderWriter
{
	private const int NxpAnnotationTifTag = 34686;

	private readonly ImageX _image;

	public ImageXAnnotationTagReaderWriter(ImageX image)
	{
		_image = image;
	}

	public byte[] Read()
	{
		var annotation_tag = ReadImageXTagOrNull(NxpAnnotationTifTag);
		return annotation_tag?.GetTagBytes();
	}

	public void Write(byte[] annotation_data)
	{
		// Any existing tag is removed first, so at most one annotation tag remains, and null or
		// empty data just clears it.
		var annotation_tag = ReadImageXTagOrNull(NxpAnnotationTifTag);
		if (annotation_tag != null)
		{
			_image.Tags.Remove(annotation_tag);
		}

		if (annotation_data is { Length: > 0 })
		{
			annotation_tag = new ImageXTag(
				NxpAnnotationTifTag,
				(byte)0,
				annotation_data,
				TagTypes.Byte);
			
			_image.Tags.Add(annotation_tag);
		}
	}

	private ImageXTag? ReadImageXTagOrNull(int tag_number)
	{
		var tags = _image.Tags;
		return tags?.Cast<ImageXTag>().FirstOrDefault(t => t.TagNumber == tag_number);
	}
}
