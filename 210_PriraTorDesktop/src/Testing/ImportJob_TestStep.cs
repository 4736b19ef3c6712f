/*
 * Loads one job definition from a JSON file into the live application configuration as a test
 * step. All the work runs synchronously and the result comes back as an already-completed task.
 * Each failed check logs a warning and returns Failed before the job list is touched, so the
 * configuration changes only on the Completed path.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Testing
{
    /// <summary>
    /// Adds the job held in a JSON file (parameter 'file', relative to the test case file) to the
    /// configuration. A job of the same name is replaced unless 'replace' is "no".
    /// </summary>
    partial class ImportJob_TestStep
    {
        public Task<TestStatuses> ContinueTest(TestStep test_step)
        {
            var file = test_step.Param("file", string.Empty);
            if (string.IsNullOrEmpty(file))
            {
                test_step.Logger.LogWarning("ImportJob_TestStep: required 'file' parameter not found");
                return Task.FromResult(TestStatuses.Failed);
            }

            if (!Path.IsPathRooted(file))
            {
                // A relative name is resolved against the folder that holds the processor's config
                // file. With ConfigPath C:\t\case.xml, 'jobs\a.json' becomes C:\t\jobs\a.json.
                file = Path.Combine(Directory.GetParent(test_step.Processor.ConfigPath)!.FullName, file);
            }

            if (!File.Exists(file))
            {
                test_step.Logger.LogWarning($"Can't import job because '{file}' doesn't exist");
                return Task.FromResult(TestStatuses.Failed);
            }

            var job = JsonConvert.DeserializeObject<JobConfiguration>(File.ReadAllText(file));
            // A file holding JSON null deserializes to null and fails here. Text that isn't valid
            // JSON throws from DeserializeObject instead of returning Failed.
            if (job == null || string.IsNullOrEmpty(job.Name))
            {
                test_step.Logger.LogWarning($"'{file}' doesn't hold a named job");
                return Task.FromResult(TestStatuses.Failed);
            }

            var jobs = test_step.Container.AppContext.AppConfig.Jobs;
            var existing = jobs.ItemOrNullByName(job.Name);
            if (existing != null)
            {
                // Only "no", in any letter case, stops a replacement. A missing 'replace' counts
                // as "yes", and any other value, such as "false", still replaces the job.
                if (string.Equals(test_step.Param("replace", "yes"), "no", StringComparison.CurrentCultureIgnoreCase))
                {
                    test_step.Logger.LogWarning($"Can't import job '{job.Name}' because it already exists");
                    return Task.FromResult(TestStatuses.Failed);
                }
                // The old entry is removed first, so after the Add below the list still holds one
                // job with this name.
                jobs.Remove(existing);
            }

            test_step.Logger.LogInformation($"Importing job '{job.Name}' from '{file}'");
            jobs.Add(job);
            return Task.FromResult(TestStatuses.Completed);
        }
    }
}
