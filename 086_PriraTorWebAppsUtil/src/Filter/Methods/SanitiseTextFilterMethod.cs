/*
 * Applies one or more named clean-up steps to a string input in argument order, each step working
 * on the previous one's output, and returns the final text as a "result" primitive. Each argument
 * names a step as a string or object-wrapped value, matched case-insensitively to a StringHelper
 * routine. Null arguments, blank names and unrecognised names leave the text as it was. Non-string
 * input and an empty argument list both throw FilterHelperException.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class SanitiseTextFilterMethod : IFilterMethod
    {
        public string Name => "sanitiseText";
        
        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            if (input is not IFilterPrimitive<string> str)
            {
                throw new FilterHelperException("Can only operate on strings");
            }

            // At least one argument is required even though null ones are skipped later, so a list
            // of only nulls passes this check and returns the input unchanged.
            if (args.Length == 0)
            {
                throw new FilterHelperException("at least 1 sanitisation type is required");
            }

            var result = str.Value;
            
            // Order matters because each step works on the previous step's output: "spaces" then
            // "punctuation" runs RemoveSpaces before RemovePunctuation.
            foreach (var sanitisationType in args)
            {
                if (sanitisationType == null)
                {
                    continue;
                }
                
                result = applySanitisation(sanitisationType, result);
            }
            
            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", result));
        }

        private string applySanitisation(IFilterData arg, string input)
        {
            var sanitisationType = "";
            // This matches the concrete FilterPrimitive class rather than the interface, so any
            // other IFilterData implementation gives an empty name and the text passes through.
            if (arg is FilterPrimitive<object> obj)
            {
                sanitisationType = obj.Value.ToString();
            }
            else if (arg is FilterPrimitive<string> str)
            {
                sanitisationType = str.Value;
            }

            if (string.IsNullOrEmpty(sanitisationType))
            {
                return input;
            }

            // Lower-casing the name lets "Spaces", "SPACES" and "spaces" select the same routine.
            switch (sanitisationType.ToLower())
            {
                case "symbols":
                    input = StringHelper.RemoveSymbols(input);
                    break;
                case "spaces":
                    input = StringHelper.RemoveSpaces(input);
                    break;
                case "linebreaks":
                    input = StringHelper.RemoveLineBreaks(input);
                    break;
                case "punctuation":
                    input = StringHelper.RemovePunctuation(input);
                    break;
                case "punctuationignoreperiod":
                    input = StringHelper.RemovePunctuationIgnorePeriod(input);
                    break;
                case "period":
                    input = StringHelper.RemovePeriod(input);
                    break;
                case "alphanumeric":
                    input = StringHelper.RemoveAlphaNumeric(input);
                    break;
                case "alpha":
                    input = StringHelper.RemoveAlpha(input);
                    break;
                case "numeric":
                    input = StringHelper.RemoveNumeric(input);
                    break;
                case "invalidfilenamecharacters":
                    input = StringHelper.RemoveIllegalFileSystem(input);
                    break;
                case "quotes":
                    input = StringHelper.RemoveQuotes(input);
                    break;
                case "commas":
                    input = StringHelper.RemoveCommas(input);
                    break;
                // An unknown name is ignored rather than raising an error.
                default:
                    break;
            }

            return input;
        }
    }
}
