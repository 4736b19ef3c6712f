// PriraTor.PluginUtils: small helpers the older plug-ins (149 CalneTix) call; FillComboBox as 156's FormUtil holds it.
using System.Windows.Forms;

namespace PriraTor.PluginUtils.Common
{
    public static class StringExtensions
    {
        /// <summary>The string itself, or "" for null.</summary>
        public static string NonNull(this string? value)
        {
            return value ?? "";
        }
    }

    public static class ArrayUtil
    {
        /// <summary>Length of the array; 0 for null.</summary>
        public static int Length<T>(T[]? array)
        {
            return array?.Length ?? 0;
        }
    }

    public static class FormUtil
    {
        public static void FillComboBox(ComboBox target_combobox, string[] values_array, bool clear_existing, bool allow_blank_values)
        {
            if (clear_existing)
            {
                target_combobox.Items.Clear();
            }

            if (values_array != null)
            {
                foreach (var value in values_array)
                {
                    // Null and empty strings are skipped unless allow_blank_values is set.
                    if (!string.IsNullOrEmpty(value) || allow_blank_values)
                    {
                        target_combobox.Items.Add(value);
                    }
                }
            }
        }
    }
}
