/*
 * Decides whether a byte array holds any annotation by loading it through AnnotationLoader into a
 * shared NotateXpress instance and checking whether any layer has at least one element. Null or
 * empty data returns false without touching the instance.
 */
using NotateXpressSdk = Drarivan.NotateXpressSdk;

namespace PriraTor.Images.Annotations.Drarivan;

public class ByteDataContainsAnnotationsQuery
{
	private readonly NotateXpressSdk.NotateXpress _notateXpress;
	private readonly byte[] _annotationData;

	public ByteDataContainsAnnotationsQuery(NotateXpressSdk.NotateXpress notate_xpress, byte[] annotation_data)
	{
		_notateXpress = notate_xpress;
		_annotationData = annotation_data;
	}

	public bool Query()
	{
		if ((_annotationData is null) || (!_annotationData.Any()))
		{
			return false;
		}

		// Clearing first stops layers left on the shared instance by earlier loads from being
		// counted.
		_notateXpress.Layers.Clear();

		var loader = new AnnotationLoader(_notateXpress);
		loader.FromByteArray(_annotationData);

		return _notateXpress.Layers.Cast<NotateXpressSdk.Layer>()
			.Any(layer => layer.Elements.Count > 0);
	}
}
