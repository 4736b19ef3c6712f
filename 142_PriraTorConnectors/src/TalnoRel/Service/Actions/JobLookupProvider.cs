/*
 * Finds jobs by id or by name and formats each match as a lookup value. LookupValuesAsync chooses
 * the search from the SearchFilter text: a GUID triggers a fetch by id, and anything else a search
 * by name that may return several jobs. SerializeToResultList turns each job into one value via
 * CreateLookupValueFromJob. The pipe-separated OutputFormat decides the segments, which are either
 * the job id or a property path read from the job's attributes. No match produces an empty list
 * with an Ok status.
 */
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Shared.Core;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace PriraTor.Connectors.TalnoRel.Service.Actions;

internal class JobLookupProvider : ILookup
{
    private const string SEARCH_FILTER = "SearchFilter";
    private const string OUTPUT_FORMAT = "OutputFormat";

    private readonly Connector _connector;

    public JobLookupProvider(Connector connector) => _connector = connector;

    /// <summary>
    /// Declares the two free-text settings read by name in LookupValuesAsync, with no validation
    /// and empty defaults.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings lookup_settings)
    {
        lookup_settings.AddTextSetting(SEARCH_FILTER, "Filter", "ID or Name of the job to find.", TextBoxValidations.None, "");
        lookup_settings.AddTextSetting(OUTPUT_FORMAT, "Format", "Output format", TextBoxValidations.None, "");

        return true;
    }

    public async Task<LookupValuesResult> LookupValuesAsync(IContext context,
                                                            ISettings connection_settings,
                                                            PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
                                                            ISettings lookup_settings,
                                                            CancellationToken cancellation_token)
    {
        try
        {
            var searchText = lookup_settings[SEARCH_FILTER].Value;
            context.Logger.LogInformation("Searching for Job {SearchValue}", searchText);

            using var client = _connector.CreatePrimeClient(context, connection_settings);

            IReadOnlyList<Job> jobs = null;

            // Only text that parses as a GUID is treated as an id; all other text, including an
            // empty filter, goes to the name search.
            if (Guid.TryParse(searchText, out var _))
            {
                // search is a GUID - identify by ID
                var job = await client.GetJobById(searchText, cancellation_token).ConfigureAwait(false);
                // A missing job leaves jobs null, which SerializeToResultList treats the same as
                // an empty result.
                jobs = job == null ? null : [job];
            }
            else
            {
                // search by name
                jobs = await client.GetJobByName(searchText, cancellation_token).ToListAsync(cancellation_token).ConfigureAwait(false);
            }

            context.Logger.LogInformation("Formatting search results");
            var lookupValues = SerializeToResultList(jobs, lookup_settings[OUTPUT_FORMAT].Value, context.Logger);

            // Ok is returned even when nothing matched, so callers see an empty list rather than a
            // not-found status.
            return new LookupValuesResult(StatusCodes.Ok, lookupValues);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.ErrProvider, ex.Message);
        }
    }

    private LookupValueList SerializeToResultList(IReadOnlyList<Job> jobs, string output_format, ILogger logger)
    {
        logger.LogInformation("Prime: Using output format: {OutputFormat}", output_format);

        var lookupValues = new LookupValueList();

        // Null and empty inputs both return an empty list; otherwise there is one value per job,
        // in the order the client returned them.
        if (jobs != null && jobs.Count > 0)
        {
            foreach (var job in jobs)
            {
                var lookupValue = CreateLookupValueFromJob(job, output_format, logger);
                lookupValues.Add(lookupValue);
            }
        }

        return lookupValues;
    }

    /// <summary>
    /// With output format "ID | Name", a job whose Name reads as "Roof" becomes "&lt;id&gt;||Roof",
    /// used as both Name and Value; a null format makes Split throw, and the caller's catch turns
    /// that into ErrProvider.
    /// </summary>
    private static LookupValue CreateLookupValueFromJob(Job job, string output_format, ILogger logger)
    {
        var outputItems = output_format.Split('|')
                                .Select(x => x.Trim())
                                .ToArray();

        var outputValues = new List<string>();
        foreach (var item in outputItems)
        {
            logger.LogInformation("Prime: Using output item: {PropertyName}", item);
            // ID is matched case-insensitively and taken from the job itself, not from its
            // attributes.
            if (item.Equals("ID", StringComparison.CurrentCultureIgnoreCase))
            {
                outputValues.Add(job.Id);
                continue;
            }

            // An unresolved path becomes an empty segment, so "ID|Missing" yields "<id>||" and
            // keeps one segment per format item.
            var value = GetPropertyValueOrNull(job.Attributes, item, logger) ?? string.Empty;
            outputValues.Add(value);
        }

        var formattedValue = string.Join("||", outputValues);

        logger.LogInformation("Prime: final item: {FormattedValue}", formattedValue);
        return new LookupValue
        {
            Name = formattedValue,
            Value = formattedValue
        };
    }

    /// <summary>
    /// Reads a property path from the job attributes and converts the result to a string; any
    /// exception is logged and becomes null.
    /// </summary>
    private static string GetPropertyValueOrNull(JobAttributes job_attributes, string property_path, ILogger logger)
    {
        try
        {
            var reader = new InstancePropertyReader(property_path);
            return Convert.ToString(reader.ReadValue(job_attributes));
        }
        catch (Exception ex)
        {
            logger.LogWarning("Could not find property {PropertyPath}. Ex={Exception}", property_path, ex);
            return null;
        }
    }
}
