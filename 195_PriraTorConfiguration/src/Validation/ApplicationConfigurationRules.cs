/*
 * Validates an ApplicationConfiguration with two kinds of rule. The collection rules hand each
 * named collection (jobs, KFIs, uploads, routes, barcode print templates, reports) to a validator
 * for the collection as a whole, then to a validator for each item, and chain the failures in that
 * order. The Current...Exists rules check that each current-selection name is found in its
 * collection. When built with repair enabled, they point a missing selection at the entry named
 * '_Default' if that entry exists. The Current...Exists rules are iterator methods, so their
 * checks and repairs run only when the caller enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Configuration.Validation
{
  /// <summary>
  /// Holds the rules as nested classes; each implements
  /// IValidationRule&lt;ApplicationConfiguration&gt; and is used through its Execute method.
  /// </summary>
  public static class ApplicationConfigurationRules
  {
    public sealed class ValidateApplicationConfiguration : IValidationRule<ApplicationConfiguration>
    {
      /// <summary>
      /// Built once for each rule instance and exposed read-only, so every Execute call on this
      /// rule goes through the same ModelValidator instance.
      /// </summary>
      public ModelValidator<ApplicationConfiguration> Validator { get; } = new ModelValidator<ApplicationConfiguration>();

      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        // Whatever failures the validator reports for the whole model are passed on as they are;
        // nothing is added or filtered here.
        return Validator.GetFailures(model);
      }
    }
    
    public sealed class ValidateJobs : IValidationRule<ApplicationConfiguration>
    {
      /// <summary>
      /// One validator handles the Jobs collection as a whole and the other handles each
      /// JobConfiguration in it.
      /// </summary>
      public ModelValidator<PrimaryConfigurationCollection<JobConfiguration>> CollectionValidator { get; } = new ModelValidator<PrimaryConfigurationCollection<JobConfiguration>>();
      public ModelValidator<JobConfiguration> ItemValidator { get; } = new ModelValidator<JobConfiguration>();
      
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        // Collection-level failures come first, then each job's own failures in collection order;
        // for jobs A and B the sequence is collection failures, then A's, then B's. SelectMany
        // defers the per-item calls until the result is enumerated.
        return CollectionValidator.GetFailures(model.Jobs)
          .Concat(model.Jobs.SelectMany(item => ItemValidator.GetFailures(item)));
      }
    }
    
    /// <summary>
    /// Uses the same collection-then-item pattern as ValidateJobs, applied to Kfis.
    /// </summary>
    public sealed class ValidateKfis : IValidationRule<ApplicationConfiguration>
    {
      public ModelValidator<PrimaryConfigurationCollection<KfiConfiguration>> CollectionValidator { get; } = new ModelValidator<PrimaryConfigurationCollection<KfiConfiguration>>();
      public ModelValidator<KfiConfiguration> ItemValidator { get; } = new ModelValidator<KfiConfiguration>();
      
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        // The per-KFI failures follow the collection failures, in the order the items appear in
        // Kfis.
        return CollectionValidator.GetFailures(model.Kfis)
          .Concat(model.Kfis.SelectMany(item => ItemValidator.GetFailures(item)));
      }
    }
    
    /// <summary>
    /// Uses the same collection-then-item pattern as ValidateJobs, applied to Uploads.
    /// </summary>
    public sealed class ValidateUploads : IValidationRule<ApplicationConfiguration>
    {
      public ModelValidator<PrimaryConfigurationCollection<UploadConfiguration>> CollectionValidator { get; } = new ModelValidator<PrimaryConfigurationCollection<UploadConfiguration>>();
      public ModelValidator<UploadConfiguration> ItemValidator { get; } = new ModelValidator<UploadConfiguration>();
      
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        return CollectionValidator.GetFailures(model.Uploads)
          .Concat(model.Uploads.SelectMany(item => ItemValidator.GetFailures(item)));
      }
    }
    
    /// <summary>
    /// Uses the same collection-then-item pattern as ValidateJobs, applied to Routes.
    /// </summary>
    public sealed class ValidateRoutes : IValidationRule<ApplicationConfiguration>
    {
      public ModelValidator<PrimaryConfigurationCollection<RouteConfiguration>> CollectionValidator { get; } = new ModelValidator<PrimaryConfigurationCollection<RouteConfiguration>>();
      public ModelValidator<RouteConfiguration> ItemValidator { get; } = new ModelValidator<RouteConfiguration>();
      
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        return CollectionValidator.GetFailures(model.Routes)
          .Concat(model.Routes.SelectMany(item => ItemValidator.GetFailures(item)));
      }
    }
    
    /// <summary>
    /// Uses the same collection-then-item pattern as ValidateJobs, applied to
    /// BarcodePrintTemplates.
    /// </summary>
    public sealed class ValidateBarcodes : IValidationRule<ApplicationConfiguration>
    {
      public ModelValidator<PrimaryConfigurationCollection<BarcodePrintTemplateConfiguration>> CollectionValidator { get; } = new ModelValidator<PrimaryConfigurationCollection<BarcodePrintTemplateConfiguration>>();
      public ModelValidator<BarcodePrintTemplateConfiguration> ItemValidator { get; } = new ModelValidator<BarcodePrintTemplateConfiguration>();
      
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        return CollectionValidator.GetFailures(model.BarcodePrintTemplates)
          .Concat(model.BarcodePrintTemplates.SelectMany(item => ItemValidator.GetFailures(item)));
      }
    }

    /// <summary>
    /// Uses the same collection-then-item pattern as ValidateJobs, applied to Reports.
    /// </summary>
    public sealed class ValidateReports : IValidationRule<ApplicationConfiguration>
    {
      public ModelValidator<PrimaryConfigurationCollection<ReportConfiguration>> CollectionValidator { get; } = new ModelValidator<PrimaryConfigurationCollection<ReportConfiguration>>();
      public ModelValidator<ReportConfiguration> ItemValidator { get; } = new ModelValidator<ReportConfiguration>();
      
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        return CollectionValidator.GetFailures(model.Reports)
          .Concat(model.Reports.SelectMany(item => ItemValidator.GetFailures(item)));
      }
    }

    /// <summary>
    /// Validate the CurrentJobName exists, or optionally repair by setting the CurrentJobName to _Default
    /// </summary>
    public sealed class CurrentJobExists : IValidationRule<ApplicationConfiguration>
    {
      /// <summary>
      /// Fixed at construction for the rule's lifetime: false only reports the problem, true also
      /// rewrites the model.
      /// </summary>
      private readonly bool _attemptRepair;

      public CurrentJobExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// The lookup and any repair happen only when the result is enumerated. Enumerating again
      /// repeats the check, and after a successful repair the second pass yields nothing, because
      /// the name now resolves to '_Default'.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        // Membership is decided by the collection's ContainsName, and at most one failure is
        // produced per call.
        if (!model.Jobs.ContainsName(model.CurrentJobName))
        {
          // The failure is created before any repair, so it records the name that was actually
          // missing.
          var failureResult = new ValidationFailureResult(model, nameof(ApplicationConfiguration.CurrentJobName), $"ApplicationConfiguration.CurrentJobName '{model.CurrentJobName}' does not exist");
          
          if (_attemptRepair)
          {
            // Example: if CurrentJobName is 'Nightly' and absent while '_Default' is present, the
            // failure is marked repaired and the name becomes '_Default'. If both are absent,
            // FailRepair is recorded and the name stays 'Nightly'. With repair off, neither call
            // is made.
            if (model.Jobs.ContainsName("_Default"))
            {
              // Repair is called before the assignment so the interpolated message still holds the
              // old name; swapping the two lines would print '_Default' in both places.
              failureResult.Repair($"ApplicationConfiguration.CurrentJobName '{model.CurrentJobName}' updated to '_Default' as '{model.CurrentJobName}' does not exist");
              model.CurrentJobName = "_Default";
            }
            else
            {
              // The model is left untouched here; only the failure records that the fallback could
              // not be applied.
              failureResult.FailRepair($"ApplicationConfiguration.CurrentJobName '{model.CurrentJobName}' Failed to update to '_Default' as it and '{model.CurrentJobName}' do not exist");
            }
          }
        
          // The failure is yielded in every branch, so a repaired problem is still reported,
          // carrying whatever Repair or FailRepair recorded.
          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the CurrentKfiName exists, or optionally repair by setting the CurrentKfiName to _Default
    /// </summary>
    public sealed class CurrentKfiExists : IValidationRule<ApplicationConfiguration>
    {
      private readonly bool _attemptRepair;

      public CurrentKfiExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Runs the same check and '_Default' fallback as CurrentJobExists, against Kfis and
      /// CurrentKfiName.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        if (!model.Kfis.ContainsName(model.CurrentKfiName))
        {
          var failureResult = new ValidationFailureResult(model, nameof(ApplicationConfiguration.CurrentKfiName), $"ApplicationConfiguration.CurrentKfiName '{model.CurrentKfiName}' does not exist");

          if (_attemptRepair)
          {
            if (model.Kfis.ContainsName("_Default"))
            {
              // The message is built before the assignment on the next line, so it names the KFI
              // that was missing.
              failureResult.Repair($"ApplicationConfiguration.CurrentKfiName '{model.CurrentKfiName}' updated to '_Default' as '{model.CurrentKfiName}' does not exist");
              model.CurrentKfiName = "_Default";
            }
            else
            {
              failureResult.FailRepair($"ApplicationConfiguration.CurrentKfiName '{model.CurrentKfiName}' Failed to update to '_Default' as it and '{model.CurrentKfiName}' do not exist");
            }
          }
        
          // Yielded whether or not a repair was attempted or succeeded.
          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the CurrentUploadName exists, or optionally repair by setting the CurrentUploadName to _Default
    /// </summary>
    public sealed class CurrentUploadExists : IValidationRule<ApplicationConfiguration>
    {
      private readonly bool _attemptRepair;

      public CurrentUploadExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Runs the same check and '_Default' fallback as CurrentJobExists, against Uploads and
      /// CurrentUploadName.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        if (!model.Uploads.ContainsName(model.CurrentUploadName))
        {
          var failureResult = new ValidationFailureResult(model, nameof(ApplicationConfiguration.CurrentUploadName), $"ApplicationConfiguration.CurrentUploadName '{model.CurrentUploadName}' does not exist");
          
          if (_attemptRepair)
          {
            if (model.Uploads.ContainsName("_Default"))
            {
              // The message is built before the assignment on the next line, so it names the
              // upload that was missing.
              failureResult.Repair($"ApplicationConfiguration.CurrentUploadName '{model.CurrentUploadName}' updated to '_Default' as '{model.CurrentUploadName}' does not exist");
              model.CurrentUploadName = "_Default";
            }
            else
            {
              failureResult.FailRepair($"ApplicationConfiguration.CurrentUploadName '{model.CurrentUploadName}' Failed to update to '_Default' as it and '{model.CurrentUploadName}' do not exist");
            }
          }
        
          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the CurrentRouteName exists, or optionally repair by setting the CurrentRouteName to _Default
    /// </summary>
    public sealed class CurrentRouteExists : IValidationRule<ApplicationConfiguration>
    {
      private readonly bool _attemptRepair;

      public CurrentRouteExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Checks CurrentRoutingName against the Routes collection, and the failure names
      /// CurrentRoutingName as its property.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        if (!model.Routes.ContainsName(model.CurrentRoutingName))
        {
          var failureResult = new ValidationFailureResult(model, nameof(ApplicationConfiguration.CurrentRoutingName), $"ApplicationConfiguration.CurrentRoutingName '{model.CurrentRoutingName}' does not exist");
          
          if (_attemptRepair)
          {
            if (model.Routes.ContainsName("_Default"))
            {
              // The message is built before the assignment on the next line, so it names the route
              // that was missing.
              failureResult.Repair($"ApplicationConfiguration.CurrentRoutingName '{model.CurrentRoutingName}' updated to '_Default' as '{model.CurrentRoutingName}' does not exist");
              model.CurrentRoutingName = "_Default";
            }
            else
            {
              failureResult.FailRepair($"ApplicationConfiguration.CurrentRoutingName '{model.CurrentRoutingName}' Failed to update to '_Default' as it and '{model.CurrentRoutingName}' do not exist");
            }
          }
        
          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the CurrentBarcodePrintTemplateName exists, or optionally repair by setting the CurrentBarcodePrintTemplateName to _Default
    /// </summary>
    public sealed class CurrentBarcodeExists : IValidationRule<ApplicationConfiguration>
    {
      private readonly bool _attemptRepair;

      public CurrentBarcodeExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Runs the same check and '_Default' fallback as CurrentJobExists, against
      /// BarcodePrintTemplates and CurrentBarcodePrintTemplateName.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        if (!model.BarcodePrintTemplates.ContainsName(model.CurrentBarcodePrintTemplateName))
        {
          var failureResult = new ValidationFailureResult(model, nameof(ApplicationConfiguration.CurrentBarcodePrintTemplateName), $"ApplicationConfiguration.CurrentBarcodePrintTemplateName '{model.CurrentBarcodePrintTemplateName}' does not exist");

          if (_attemptRepair)
          {
            if (model.BarcodePrintTemplates.ContainsName("_Default"))
            {
              // The message is built before the assignment on the next line, so it names the
              // template that was missing.
              failureResult.Repair($"ApplicationConfiguration.CurrentBarcodePrintTemplateName '{model.CurrentBarcodePrintTemplateName}' updated to '_Default' as '{model.CurrentBarcodePrintTemplateName}' does not exist");
              model.CurrentBarcodePrintTemplateName = "_Default";
            }
            else
            {
              failureResult.FailRepair($"ApplicationConfiguration.CurrentBarcodePrintTemplateName '{model.CurrentBarcodePrintTemplateName}' Failed to update to '_Default' as it and '{model.CurrentBarcodePrintTemplateName}' do not exist");
            }
          }
        
          yield return failureResult;
        }
      }
    }

    /// <summary>
    /// Validate the CurrentReportName exists, or optionally repair by setting the CurrentReportName to _Default
    /// </summary>
    public sealed class CurrentReportExists : IValidationRule<ApplicationConfiguration>
    {
      private readonly bool _attemptRepair;

      public CurrentReportExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Runs the same check and '_Default' fallback as CurrentJobExists, against Reports and
      /// CurrentReportName.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(ApplicationConfiguration model)
      {
        if (!model.Reports.ContainsName(model.CurrentReportName))
        {
          var failureResult = new ValidationFailureResult(model, nameof(ApplicationConfiguration.CurrentReportName), $"ApplicationConfiguration.CurrentReportName '{model.CurrentReportName}' does not exist");

          if (_attemptRepair)
          {
            if (model.Reports.ContainsName("_Default"))
            {
              // The message is built before the assignment on the next line, so it names the
              // report that was missing.
              failureResult.Repair($"ApplicationConfiguration.CurrentReportName '{model.CurrentReportName}' updated to '_Default' as '{model.CurrentReportName}' does not exist");
              model.CurrentReportName = "_Default";
            }
            else
            {
              failureResult.FailRepair($"ApplicationConfiguration.CurrentReportName '{model.CurrentReportName}' Failed to update to '_Default' as it and '{model.CurrentReportName}' do not exist");
            }
          }
        
          // At most one failure per call, reported even after a successful repair.
          yield return failureResult;
        }
      }
    }
  }
}
