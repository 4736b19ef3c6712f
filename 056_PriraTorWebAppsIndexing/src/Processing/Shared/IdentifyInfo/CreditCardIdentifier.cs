using System.Text.RegularExpressions;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Indexing.Processing.Shared.IdentifyInfo;

/// <summary>
/// Provide a credit card identification service.
/// </summary>
public static class CreditCardIdentifier
{
    /// <summary>
    /// Matches 13 to 19 digits, each optionally followed by spaces or hyphens. For example "4111
    /// 1111 1111 1111" is one match.
    /// </summary>
    private const string pattern = @"(?:\d[ -]*?){13,19}";


    /// <summary>
    /// Identify credit cards.
    /// </summary>
    /// <param name="pageText">Page text to process.</param>
    /// <param name="onlyValid">if set to <c>true</c> only credit cards that pass the Luhn check will be returned.</param>
    /// <returns>
    /// list of IdentifiedEntity objects
    /// </returns>
    public static List<IdentifiedEntity> IdentifyEntities(String pageText, Boolean onlyValid)
    {
        var result = new List<IdentifiedEntity>();

        // IgnorePatternWhitespace does not remove the literal space in the character class, so
        // spaced card numbers still match.
        foreach (Match match in Regex.Matches(pageText,pattern, RegexOptions.IgnorePatternWhitespace))
        {
            if (match.Success)
            {            
                var validData = match.Value.RemoveAlpha().RemovePunctuation().RemoveSpaces().RemoveSymbols();
                // Luhn-valid numbers score 1.0. Other digit runs are kept at 0.5 only when
                // onlyValid is false.
                if (IsLuhnValid(validData))
                {
                    result.Add(new IdentifiedEntity { start = match.Index, 
                        end = match.Index + match.Length, entity_type = "Credit_Card", score = 1.0 });
                }
                else if (!onlyValid)
                {
                    result.Add(new IdentifiedEntity { start = match.Index,
                        end = match.Index + match.Length, entity_type = "Credit_Card", score = 0.5 });
                }
            }
        }


        return result;
    }

    /// <summary>
    /// Doubles every second digit from the right and subtracts 9 when the result exceeds 9. For
    /// example "79927398713" sums to 70, so it is valid. An empty string sums to 0 and counts as
    /// valid.
    /// </summary>
    public static bool IsLuhnValid(string number)
    {
        number = Regex.Replace(number, @"[^\d]", ""); // Remove non-numeric characters

        int sum = 0;
        bool alternate = false;

        for (int i = number.Length - 1; i >= 0; i--)
        {
            int digit = int.Parse(number[i].ToString());

            if (alternate)
            {
                digit *= 2;
                if (digit > 9)
                {
                    digit = digit - 9; // Subtract 9 if greater than 9 after doubling
                }
            }

            sum += digit;
            alternate = !alternate;
        }

        return (sum % 10 == 0);
    }
}
