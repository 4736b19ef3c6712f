namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form
    {
        /// <summary>As the three-argument form, giving an empty text when the value is not a number.</summary>
        private static string FormatStringNumericValue(string starting_value, int decimal_places)
            => FormatStringNumericValue(starting_value, decimal_places, string.Empty);
    }
}
