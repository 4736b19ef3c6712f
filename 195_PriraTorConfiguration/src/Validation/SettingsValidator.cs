/*
 * Checks a whole application configuration, and optionally repairs it, by building a tree of rules
 * and running it once. Each section (jobs, KFIs, uploads, routes, barcode templates and reports)
 * gets a collection validator and a per-item validator. The section validators are chained into
 * one top-level validator, together with rules that check each section's current selection. Rules
 * report problems as ValidationFailureResult objects, which can be marked repaired or failed, and
 * the caller gets one bool summarising them.
 */
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Validation;

namespace PriraTor.Configuration.Validation
{
    public static class SettingsValidator
    {
        /// <summary>
        /// A fresh rule tree is built on every call, so no rule state carries over between calls.
        /// attempt_repair goes to the rules that accept it, while HasName and HasMeta are built
        /// without it.
        /// </summary>
        public static bool ValidateFullConfig(ApplicationConfiguration app_config, bool attempt_repair)
        {
            var validate_jobs = new ApplicationConfigurationRules.ValidateJobs();
            // When the job collection lacks a default, the repair callback appends a new job
            // cloned under the name "_Default"; the same pattern repeats for each section below.
            validate_jobs.CollectionValidator.AddRule(new PrimaryCollectionRules.HasDefault<JobConfiguration>(import_configuration => {import_configuration.Add(new JobConfiguration().CloneAsNew("_Default"));}));
            validate_jobs.ItemValidator.AddRule(new IPrimaryObjectRules.HasName<JobConfiguration>());
            validate_jobs.ItemValidator.AddRule(new IPrimaryObjectRules.HasMeta<JobConfiguration>());
            validate_jobs.ItemValidator.AddRule(new IPrimaryObjectRules.HasUid<JobConfiguration>(attempt_repair));
            validate_jobs.ItemValidator.AddRule(new JobRules.HasAtLeastOneScanProfile(attempt_repair));
            validate_jobs.ItemValidator.AddRule(new JobRules.CurrentScanProfileExists(attempt_repair));
            validate_jobs.ItemValidator.AddRule(new JobRules.ImportFileEnhancementProfileExists(attempt_repair));
            validate_jobs.ItemValidator.AddRule(new JobRules.ImportFolderEnhancementProfileExists(attempt_repair));
            validate_jobs.ItemValidator.AddRule(new JobRules.ViewerEnhancementProfileExists(attempt_repair));
            validate_jobs.ItemValidator.AddRule(new JobRules.AllScanningProfilesEnhancementProfileExists(attempt_repair));
            var validate_kfis = new ApplicationConfigurationRules.ValidateKfis();
            validate_kfis.CollectionValidator.AddRule(new PrimaryCollectionRules.HasDefault<KfiConfiguration>(config => {config.Add(new KfiConfiguration().CloneAsNew("_Default"));}));
            validate_kfis.ItemValidator.AddRule(new IPrimaryObjectRules.HasName<KfiConfiguration>());
            validate_kfis.ItemValidator.AddRule(new IPrimaryObjectRules.HasMeta<KfiConfiguration>());
            validate_kfis.ItemValidator.AddRule(new IPrimaryObjectRules.HasUid<KfiConfiguration>(attempt_repair));
            // The OMR group checks form their own nested validator, which is registered as an item
            // rule of the KFI section rather than at the top level.
            var validate_kfi_omr_groups = new KfiRules.ValidateKfiOmrGroups();
            validate_kfi_omr_groups.CollectionValidator.AddRule(new KfiRules.AllOmrGroupsHaveMembers(attempt_repair));
            validate_kfis.ItemValidator.AddRule(validate_kfi_omr_groups);
            var validate_uploads = new ApplicationConfigurationRules.ValidateUploads();
            validate_uploads.CollectionValidator.AddRule(new PrimaryCollectionRules.HasDefault<UploadConfiguration>(config => {config.Add(new UploadConfiguration().CloneAsNew("_Default"));}));
            validate_uploads.ItemValidator.AddRule(new IPrimaryObjectRules.HasName<UploadConfiguration>());
            validate_uploads.ItemValidator.AddRule(new IPrimaryObjectRules.HasMeta<UploadConfiguration>());
            validate_uploads.ItemValidator.AddRule(new IPrimaryObjectRules.HasUid<UploadConfiguration>(attempt_repair));
            var validate_routes = new ApplicationConfigurationRules.ValidateRoutes();
            validate_routes.CollectionValidator.AddRule(new PrimaryCollectionRules.HasDefault<RouteConfiguration>(config => {config.Add(new RouteConfiguration().CloneAsNew("_Default"));}));
            validate_routes.ItemValidator.AddRule(new IPrimaryObjectRules.HasName<RouteConfiguration>());
            validate_routes.ItemValidator.AddRule(new IPrimaryObjectRules.HasMeta<RouteConfiguration>());
            validate_routes.ItemValidator.AddRule(new IPrimaryObjectRules.HasUid<RouteConfiguration>(attempt_repair));
            var validate_barcodes = new ApplicationConfigurationRules.ValidateBarcodes();
            validate_barcodes.CollectionValidator.AddRule(new PrimaryCollectionRules.HasDefault<BarcodePrintTemplateConfiguration>(config => {config.Add(new BarcodePrintTemplateConfiguration().CloneAsNew("_Default"));}));
            validate_barcodes.ItemValidator.AddRule(new IPrimaryObjectRules.HasName<BarcodePrintTemplateConfiguration>());
            validate_barcodes.ItemValidator.AddRule(new IPrimaryObjectRules.HasMeta<BarcodePrintTemplateConfiguration>());
            validate_barcodes.ItemValidator.AddRule(new IPrimaryObjectRules.HasUid<BarcodePrintTemplateConfiguration>(attempt_repair));
            var validate_reports = new ApplicationConfigurationRules.ValidateReports();
            validate_reports.CollectionValidator.AddRule(new PrimaryCollectionRules.HasDefault<ReportConfiguration>(config => {config.Add(new ReportConfiguration().CloneAsNew("_Default"));}));
            validate_reports.ItemValidator.AddRule(new IPrimaryObjectRules.HasName<ReportConfiguration>());
            validate_reports.ItemValidator.AddRule(new IPrimaryObjectRules.HasMeta<ReportConfiguration>());
            validate_reports.ItemValidator.AddRule(new IPrimaryObjectRules.HasUid<ReportConfiguration>(attempt_repair));
            var full_validate = new ApplicationConfigurationRules.ValidateApplicationConfiguration();
            // Each section validator is followed by the rule that checks that section's current
            // selection, so in list order the section's own rules, including the default repair,
            // come before that lookup.
            full_validate.Validator
                .AddRule(validate_jobs)
                .AddRule(new ApplicationConfigurationRules.CurrentJobExists(attempt_repair))
                .AddRule(validate_kfis)
                .AddRule(new ApplicationConfigurationRules.CurrentKfiExists(attempt_repair))
                .AddRule(validate_uploads)
                .AddRule(new ApplicationConfigurationRules.CurrentUploadExists(attempt_repair))
                .AddRule(validate_routes)
                .AddRule(new ApplicationConfigurationRules.CurrentRouteExists(attempt_repair))
                .AddRule(validate_barcodes)
                .AddRule(new ApplicationConfigurationRules.CurrentBarcodeExists(attempt_repair))
                .AddRule(validate_reports)
                .AddRule(new ApplicationConfigurationRules.CurrentReportExists(attempt_repair));
            var validator = new ModelValidator<ApplicationConfiguration>();
            validator.AddRule(full_validate);
            // ToList runs every rule to completion before the check. Applying All directly to the
            // lazy SelectMany would stop at the first unrepaired failure and skip the rules, and
            // repairs, after it.
            var results = validator.GetFailures(app_config).ToList();
            // An empty failure list yields true, as does one where each failure is
            // RepairSucceeded. For example, three failures with two repaired and one FailRepair
            // give false.
            return results.All(failure_result => failure_result.RepairStatus == RepairStatuses.RepairSucceeded);
        }
    }

    /// <summary>
    /// Describes one rule violation on a model object and property, and records the outcome of any
    /// repair attempt on it.
    /// </summary>
    public class ValidationFailureResult
    {        
        public ValidationFailureResult(object model, string property_name, string failure_message)
        {            
            Model = model;
            PropertyName = property_name;
            FailureMessage = failure_message;
        }

        /// <summary>
        /// Returns the same instance, so a rule can create, repair and yield a result in one
        /// expression.
        /// </summary>
        public ValidationFailureResult Repair(string message)
        {
            RepairedMessage = message;
            RepairStatus = RepairStatuses.RepairSucceeded;
            return this;
        }

        /// <summary>
        /// Counterpart of Repair for a failed attempt; whichever of the two is called last decides
        /// the message and status.
        /// </summary>
        public ValidationFailureResult FailRepair(string message)
        {
            RepairedMessage = message;
            RepairStatus = RepairStatuses.RepairFailed;
            return this;
        }

        public object Model { get; }

        public string PropertyName { get; }

        public string FailureMessage { get; }

        /// <summary>
        /// Null until Repair or FailRepair is called.
        /// </summary>
        public string RepairedMessage { get; private set; }

        /// <summary>
        /// Holds the default value of RepairStatuses until Repair or FailRepair sets it.
        /// </summary>
        public RepairStatuses RepairStatus { get; private set; }
    }
}
