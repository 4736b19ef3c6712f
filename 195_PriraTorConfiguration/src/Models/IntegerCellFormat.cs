/*
 * Describes the integer cell format, and delegates equality checks to a shared comparer.
 */
namespace PriraTor.Configuration.Models
{
    public class IntegerCellFormat : ICellFormat
    {
        public bool ValueEquals(ICellFormat cell_format)
        {
            return CellFormatCoreComparer.ValuesAreEqual(this, cell_format);
        }

        public string Name { get; } = DataTypeName;
        public CellFormatTypes DataType { get; } = CellFormatTypes.IntegerFormat;
        public bool IsNumeric { get; } = true;
        public string ValidationRegex { get; } = _validationRegex;

        /// <summary>
        /// Allows an optional leading minus followed by one or more digits, so "-42" passes while
        /// "+3", "4.0" and "" fail.
        /// </summary>
        private const string _validationRegex = @"^-?\d+$";

        public static string DataTypeName { get; } = "Integer";
        /// <summary>
        /// Declared after DataTypeName, so that static is already set when this instance copies it
        /// into Name.
        /// </summary>
        public static IntegerCellFormat SharedInstance { get; } = new IntegerCellFormat();
    }
}
