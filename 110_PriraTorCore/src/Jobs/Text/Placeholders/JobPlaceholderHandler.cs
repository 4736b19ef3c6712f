/*
 * Resolves job-level placeholders to values from one JobConfiguration and lists those it
 * advertises. GetValue matches on the upper-cased text and returns a ReplaceResult for a known
 * name, or null when nothing matches; several names are aliases, e.g. JOB, (JOB NAME) and S9 all
 * give the job name. The hex forms of the image base number are matched by prefix only after the
 * exact names fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Placeholders;
using PriraTor.Primitives.Formatting;

namespace PriraTor.Core.Jobs.Text.Placeholders
{
    public class JobPlaceholderHandler : IPlaceholderHandler
    {
        private readonly JobConfiguration _job;

        public JobPlaceholderHandler(JobConfiguration job)
        {
            _job = job;
        }

        /// <summary>
        /// Matching uses uppercase_placeholder_text; placeholder_text is read only for its length
        /// in the hex cases.
        /// </summary>
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                case "JOB" or "(JOB NAME)" or "S9":
                    return new ReplaceResult { Value = _job.Name };

                case "S10":
                    // S10, S11 and S12 resolve only when the batch identifier comes from user
                    // input; otherwise they break out and end at the final null return.
                    if (_job.BatchIdentifierSource == BatchIdentifierSources.UserInput)
                    {
                        // ValueContainsPlaceholders is true when the value holds "<<", and false
                        // for a null prefix.
                        return new ReplaceResult
                        {
                            Value = _job.BatchPrefix,
                            ValueContainsPlaceholders = _job.BatchPrefix?.Contains("<<") ?? false
                        };
                    }
                    break;

                case "S11":
                    if (_job.BatchIdentifierSource == BatchIdentifierSources.UserInput)
                    {
                        return new ReplaceResult
                        {
                            Value = _job.IncrementingBatchSuffix,
                            ValueContainsPlaceholders = _job.IncrementingBatchSuffix?.Contains("<<") ?? false
                        };
                    }
                    break;

                case "S12":
                    if (_job.BatchIdentifierSource == BatchIdentifierSources.UserInput)
                    {
                        // Concatenating nulls gives an empty string, so combined is never null and
                        // Contains needs no null check.
                        var combined = _job.BatchPrefix + _job.IncrementingBatchSuffix;
                        return new ReplaceResult
                        {
                            Value = combined,
                            ValueContainsPlaceholders = combined.Contains("<<")
                        };
                    }
                    break;

                case "S13" or "(BATCH DOC ID)":
                    return new ReplaceResult
                    {
                        Value = _job.BatchHeaderLastBatchDocId
                    };

                case "S18" or "(IMAGE BASE FILENAME)":
                    return new ReplaceResult
                    {
                        Value = _job.ImageBaseFilename
                    };

                case "S19" or "(IMAGE BASE NUMBER)":
                    return new ReplaceResult
                    {
                        Value = $"{_job.ImageBaseNumber}"
                    };

                case "S20" or "(IMAGE BASE FILENAME + IMAGE BASE NUMBER)":
                    return new ReplaceResult
                    {
                        Value = _job.ImageBaseFilename + $"{_job.ImageBaseNumber}"
                    };

                default:
                    break;
            }

            // Hex width is the count of characters beyond the bare "S19(HEX)" (8 characters): a
            // 12-character text gives 12 − 8 = 4; Math.Max turns a shorter text's negative result
            // into 0.
            if (uppercase_placeholder_text.StartsWith("S19(HEX"))
            {
                return new ReplaceResult
                {
                    Value = Int32Formatting.ToHexPadded(_job.ImageBaseNumber, Math.Max(0, placeholder_text.Length - "S19(HEX)".Length))
                };
            }

            // Same rule for the long name: its bare form is 24 characters, so a 27-character text
            // gives width 3.
            if (uppercase_placeholder_text.StartsWith("(IMAGE BASE NUMBER)(HEX"))
            {
                return new ReplaceResult
                {
                    Value = Int32Formatting.ToHexPadded(_job.ImageBaseNumber, Math.Max(0, placeholder_text.Length - "(IMAGE BASE NUMBER)(HEX)".Length))
                };
            }

            // there is not match
            return null;
        }

        /// <summary>
        /// Returns a list of placeholders supported by this handler.
        /// </summary>
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // Five definitions are listed; S10–S12, the bracketed long names and the hex forms
            // that GetValue accepts are not among them. S18–S20 exclude the global scope.
            return new[]{
                new PlaceholderDefinition("JOB", "Job Name", PlaceholderScopes.AllScopes, new List<string> { "S9" }, null),
                new PlaceholderDefinition("S13", "Batch Doc ID", PlaceholderScopes.AllScopes, null, null),
                new PlaceholderDefinition("S18", "Image Base Filename", PlaceholderScopes.AllScopesExceptGlobal, null, null),
                new PlaceholderDefinition("S19", "Image Base Number", PlaceholderScopes.AllScopesExceptGlobal, null, null),
                new PlaceholderDefinition("S20", "Image Base Filename + Image Base Number", PlaceholderScopes.AllScopesExceptGlobal, null, null),
            };
        }
    }
}
