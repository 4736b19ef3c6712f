/*
 * Collection of UploadFieldInfo entries, indexed by position (settable) or by field name
 * (read-only).
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public interface IUploadFieldDictionary
	{
		int Count { get; }

		UploadFieldInfo this[int index] { get; set; }

		UploadFieldInfo this[string field_name] { get; }

		void Add(UploadFieldInfo upload_field);
	}
}
