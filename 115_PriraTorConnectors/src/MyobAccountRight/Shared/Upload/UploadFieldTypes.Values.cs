namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	/// <summary>
	/// The type groups as constant text, for attribute arguments (Connector.Upload* attributes): a group's type
	/// names joined by commas (the *Value members) and the data type of a field of that group (*DataValue).
	/// </summary>
	public static partial class UploadFieldTypes
	{
		public const string CommonTypesValue = String + "," + Boolean + "," + Currency + "," + Date + "," + Decimal + "," + Integer;
		public const string StringTypesValue = String;
		public const string StringTypesDataValue = String;
		public const string DateTypesValue = Date;
		public const string DateTypesDataValue = Date;
		public const string DecimalTypesValue = Decimal;
		public const string DecimalTypesDataValue = Decimal;
	}
}
