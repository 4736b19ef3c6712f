/*
 * Describes one upload field: its name, candidate types and selected type, its value, three flags,
 * and system and default user length limits.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library
{
	public struct UploadFieldInfo
	{
		public string FieldName { get; set; }

		public string[] FieldTypes { get; set; }

		public string SelectedType { get; set; }

		public string Value { get; set; }

		public bool isIgnored { get; set; }

		public bool isUserCustom { get; set; }

		public bool IsCustomLookup { get; set; }

		public int SystemMaxLength { get; set; }
		public int UserMaxLengthDefault { get; set; }
	}

}
