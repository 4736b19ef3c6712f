/*
 * Supplies a job lookup configured by a name filter and a pipe-separated output format.
 * LookupValuesAsync opens a client from the shared connector and collects every job the name
 * search yields into a list. It passes that list to SerializeToResultList, which adds one entry
 * per job by joining the requested fields with "||". Any failure is logged and returned as an
 * Error result.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.TalnoRel.Actions
{
    class JobLookupProvider : ILookup, IActionProvider
    {
        private const string SearchFilter = "SearchFilter";
        private const string OutputFormat = "OutputFormat";

        private readonly Connector _connector;

        public JobLookupProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings lookupSettings)
        {
            lookupSettings.AddTextSetting(SearchFilter, "Filter", "WorkOrderName for the job in question.", TextBoxValidations.None);
            lookupSettings.AddTextSetting(OutputFormat, "Format", "Output format", TextBoxValidations.None);

            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings, CancellationToken cancellationToken)
        {
            try
            {
                context.Logger.LogInformation("Searching for Job " + lookupSettings[SearchFilter].Value);

                // Unlike the contact lookup, the filter is sent without an empty check, and the
                // client is disposed when the try block exits.
                using var client = _connector.CreatePrimeClient(context, connectionSettings);
                // ToListAsync buffers the whole search so the formatter can count and loop over
                // the jobs.
                var foundJob = await client.GetJobByName(lookupSettings[SearchFilter].Value, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);

                context.Logger.LogInformation("Formatting search results");
                var valueList = SerializeToResultList(foundJob, lookupSettings[OutputFormat].Value, context);
                return new LookupValuesResult(StatusCodes.Success, valueList);
            }
            catch (Exception ex)
            {
                // Exceptions from the search or from formatting, including an unknown field name,
                // become an Error result with the exception message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.Error, ex.Message);
            }
        }

        private LookupValueList SerializeToResultList(IReadOnlyList<Job> models, string outputFormat, IContext context)
        {
            context.Logger.LogInformation("Prime: Using output format: " + outputFormat);
            // Same format rule as the contact lookup: blank means the ID alone, otherwise fields
            // are split on '|' and trimmed.
            string[] formats = string.IsNullOrWhiteSpace(outputFormat) ? new[] { "ID" } : outputFormat.Split('|');
            LookupValueList results = new LookupValueList();

            // An empty job list skips formatting and returns an empty list, which the caller
            // reports as Success.
            if (models.Count() > 0)
            {
                foreach (Job model in models)
                {
                    // The key is reset for each job so every job gets its own entry rather than
                    // one growing string.
                    string key = "";
                    foreach (var format in formats)
                    {
                        context.Logger.LogInformation("Prime: Using output item: " + format.Trim());
                        // "ID", in any letter case, takes model.Id instead of an Attributes
                        // property.
                        if (format.Trim().ToUpper() == "ID")
                        {
                            if (key == "")
                                key = model.Id;
                            else
                                key = key.ToString() + "||" + model.Id;
                        }
                        else
                        {
                            var property = model.Attributes.GetType().GetProperty(format.Trim(), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
                            // Unlike the contact lookup, any property type is accepted through
                            // ToString and a null value becomes empty, but an unknown field name throws
                            // and fails the lookup, and empty values are not replaced with "N/A".
                            var val = property.GetValue(model.Attributes)?.ToString() ?? "";
                            // Example: format "ID|JobNumber" for job Id "7" with JobNumber "J-100"
                            // yields "7||J-100".
                            if (key == "")
                                key = val.ToString();
                            else
                                key = key.ToString() + "||" + val;
                        }
                    }
                    context.Logger.LogInformation("Prime: final item: " + key);
                    var v = key;
                    var text = model.Attributes.JobNumber;
                    // Each job adds one entry, passing its joined key as both arguments, so the
                    // entries keep the search's order.
                    results.Add(v, v);
                }
            }

            return results;
        }
    }
}
