/*
 * Resolves job-level placeholders from one JobConfiguration. GetValue matches the upper-cased
 * placeholder text against named and short-code aliases and returns a ReplaceResult, or null when
 * the text is not one it answers. Batch prefix and suffix codes answer only when the job's batch
 * identifier source is prefix plus increment, and they flag values containing "<<" as holding
 * further placeholders. GetDefinitions lists a subset of these codes with the scopes they operate
 * in.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Jobs.Placeholders;

public class JobPlaceholderHandler : IPlaceholderHandler
{
    readonly JobConfiguration _job;

    public JobPlaceholderHandler(JobConfiguration job)
    {
        _job = job;
    }

    public ReplaceResult? GetValue(string placeholder_text,
        string uppercase_placeholder_text)
    {
        // Matching uses the upper-cased form, and each group of stacked case labels returns the
        // same value, so "(JOB NAME)", "JOB" and "S9" all give the job name.
        switch (uppercase_placeholder_text)
        {
            case "(JOB NAME)":
            case "JOB":
            case "S9":
            {
                return new ReplaceResult { Value = _job.Name };
            }
            case "S10":
            {
                // For any other batch identifier source, S10 falls through to null; a null prefix
                // gives ValueContainsPlaceholders false through the ?? fallback.
                if (_job.BatchIdentifierSource == BatchIdentifierSources.JobPrefixPlusIncrement)
                {
                    return new ReplaceResult
                    {
                        Value = _job.BatchPrefix,
                        ValueContainsPlaceholders = _job.BatchPrefix?.Contains("<<") ?? false
                    };
                }

                return null;
            }
            case "S11":
            {
                if (_job.BatchIdentifierSource == BatchIdentifierSources.JobPrefixPlusIncrement)
                {
                    return new ReplaceResult
                    {
                        Value = _job.IncrementingBatchSuffix,
                        ValueContainsPlaceholders = _job.IncrementingBatchSuffix?.Contains("<<") ?? false
                    };
                }

                return null;
            }
            case "S12":
            {
                if (_job.BatchIdentifierSource == BatchIdentifierSources.JobPrefixPlusIncrement)
                {
                    // Interpolation turns a null part into empty text, so prefix "INV" with a null
                    // suffix gives "INV"; the joined text is checked for "<<" as a whole.
                    var value = $"{_job.BatchPrefix}{_job.IncrementingBatchSuffix}";
                    return new ReplaceResult { Value = value, ValueContainsPlaceholders = value.Contains("<<") };
                }

                return null;
            }
            case "(BATCH DOC ID)":
            case "S13":
            {
                return new ReplaceResult { Value = _job.BatchHeaderLastBatchDocId };
            }
            case "(IMAGE BASE FILENAME)":
            case "S18":
            {
                return new ReplaceResult { Value = _job.ImageBaseFilename };
            }
            case "(IMAGE BASE NUMBER)":
            case "S19":
            {
                return new ReplaceResult { Value = _job.ImageBaseNumber.ToString() };
            }
            case "(IMAGE BASE FILENAME + IMAGE BASE NUMBER)":
            case "S20":
            {
                // The + operator converts the number to text, so filename "IMG" and number 42 give
                // "IMG42"; unlike the batch codes, this result is not flagged as containing
                // placeholders.
                return new ReplaceResult
                {
                    Value = _job.ImageBaseFilename + _job.ImageBaseNumber
                };
            }
        }

        // Hex forms are matched by prefix after the switch. The padding width is how far the
        // original text runs past the bare form: "S19(HEX)" gives 0, a text three characters
        // longer gives 3, and Math.Max keeps the width from going below 0.
        if (uppercase_placeholder_text.StartsWith("S19(HEX"))
        {
            return new ReplaceResult
            {
                Value = PriraTor.Primitives.Formatting.Int32Formatting.ToHexPadded(_job.ImageBaseNumber,
                    Math.Max(0, placeholder_text.Length - "S19(HEX)".Length))
            };
        }
        else if (uppercase_placeholder_text.StartsWith("(IMAGE BASE NUMBER)(HEX"))
        {
            return new ReplaceResult
            {
                Value = PriraTor.Primitives.Formatting.Int32Formatting.ToHexPadded(_job.ImageBaseNumber,
                    Math.Max(0, placeholder_text.Length - "(IMAGE BASE NUMBER)(HEX)".Length))
            };
        }

        return null;
    }
    
    /// <summary>
    /// Lists JOB (with S9), S13, S18, S19 and S20 with display names and scopes; only JOB and S13
    /// include the JobConfiguration scope, and S10 to S12 and the hex forms are not listed here.
    /// </summary>
    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        yield return new PlaceholderDefinition("JOB", "Job Name",
            operates_in: PlaceholderScopes.JobConfiguration | PlaceholderScopes.Scripting | PlaceholderScopes.Actions, ["S9"], null);

        yield return new PlaceholderDefinition("S13", "Batch Doc ID",
            operates_in: PlaceholderScopes.JobConfiguration | PlaceholderScopes.Scripting | PlaceholderScopes.Actions, null, null);

        yield return new PlaceholderDefinition("S18", "Image Base Filename",
            operates_in: PlaceholderScopes.Scripting | PlaceholderScopes.Actions, null, null);

        yield return new PlaceholderDefinition("S19", "Image Base Number",
            operates_in: PlaceholderScopes.Scripting | PlaceholderScopes.Actions, null, null);

        yield return new PlaceholderDefinition("S20", "Image Base Filename + Image Base Number",
            operates_in: PlaceholderScopes.Scripting | PlaceholderScopes.Actions, null, null);
    }
}
