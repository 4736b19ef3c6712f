/*
 * Loads a serialized annotation byte array into the given NotateXpress instance's layers as
 * NotateXpress-format data, with all layers, user data and Unicode text, and without keeping Wang
 * layers.
 */
using NotateXpressSdk = Drarivan.NotateXpressSdk;

namespace PriraTor.Images.Annotations.Drarivan;

public class AnnotationLoader
{
	private readonly NotateXpressSdk.NotateXpress _notateXpress;

	public AnnotationLoader(NotateXpressSdk.NotateXpress notate_xpress)
	{
		_notateXpress = notate_xpress;
	}

	public void FromByteArray(byte[] _annotationData)
	{
		_notateXpress.Layers.FromByteArray(_annotationData, new NotateXpressSdk.LoadOptions
		{
			AllLayers = true,
			AnnType = NotateXpressSdk.AnnotationType.NotateXpress,
			LoadUserData = true,
			PreserveWangLayers = false,
			UnicodeMode = true
		});
	}
}
