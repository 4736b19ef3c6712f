using System.Text;

namespace PriraTor.Connectors.DocuShare.Flex.Utils.Extensions.CustomExtensions;

internal static class StringExtensions
{
    /// <summary>
    /// Splits a camel-case name into words with a capital first letter: "documentClass" gives "Document Class".
    /// </summary>
    public static string FromCamelCase(this string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        var builder = new StringBuilder(value.Length + 8);
        builder.Append(char.ToUpperInvariant(value[0]));
        for (var i = 1; i < value.Length; i++)
        {
            if (char.IsUpper(value[i]) && !char.IsUpper(value[i - 1]))
            {
                builder.Append(' ');
            }
            builder.Append(value[i]);
        }
        return builder.ToString();
    }
}
