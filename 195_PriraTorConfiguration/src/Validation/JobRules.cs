/*
 * Validates one JobConfiguration in several ways. It checks that the job has scan profiles and
 * that its current scan profile names one of them. It also checks that each enhancement-profile
 * reference (import file, import folder, viewer, and each scan profile's) is either the literal
 * '(none)' or a name in EnhancementProfiles, matched with current-culture, case-insensitive
 * comparison. Every rule is an iterator built with an attempt_repair flag; with it set,
 * enumerating the result also rewrites the job. Rule order therefore matters where one rule reads
 * what another repairs.
 */
using PriraTor.Configuration.Models;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Validation
{
  public static class JobRules
  {
    /// <summary>
    /// Validate the list has at least one item, and optionally repair by adding a default.
    /// </summary>
    public sealed class HasAtLeastOneScanProfile : IValidationRule<JobConfiguration>
    {
      private readonly bool _attemptRepair;

      public HasAtLeastOneScanProfile(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      public IEnumerable<ValidationFailureResult> Execute(JobConfiguration model)
      {
        // A null list and an empty list are treated alike.
        if (model.ScanProfiles == null || !model.ScanProfiles.Any())
        {
          // The failure names CurrentScanProfileName as its property.
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.CurrentScanProfileName), $"There are no Scan Profiles defined on Job '{model.Name}'");
          if (_attemptRepair)
          {
            // Repair replaces the whole list with ScanProfileConfiguration.DefaultList(); the
            // current name is left for CurrentScanProfileExists to set.
            model.ScanProfiles = ScanProfileConfiguration.DefaultList();
            failureResult.Repair("Created Default Scan Profile");
          }

          // Yielded even after a repair, so the caller still sees that the list was empty.
          yield return failureResult;
        }
      }
    }

    /// <summary>
    /// Validate the CurrentScanProfileName exists, or optionally repair by setting the current to the first
    /// </summary>
    public sealed class CurrentScanProfileExists : IValidationRule<JobConfiguration>
    {
      private readonly bool _attemptRepair;

      public CurrentScanProfileExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Reads ScanProfiles without a null check, so the list must exist when this runs. Two
      /// branches cover an unset name and a name that matches no profile.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(JobConfiguration model)
      {
        // Option if not set
        if (string.IsNullOrEmpty(model.CurrentScanProfileName))
        {
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.CurrentScanProfileName), $"Current Scan Profile is not set on Job '{model.Name}'");
          if (_attemptRepair)
          {
            // Repair needs a first profile with a non-empty name. With an empty list, or a first
            // profile without a name, the failure is yielded with no Repair call and the name
            // stays unset.
            if (!string.IsNullOrEmpty(model.ScanProfiles.FirstOrDefault()?.Name))
            {
              model.CurrentScanProfileName = model.ScanProfiles.First().Name;
              failureResult.Repair($"Current Scan Profile has been set to '{model.CurrentScanProfileName}'");
            }
          }

          // Yielded even when repair succeeded, so the caller still sees the problem.
          yield return failureResult;
        }
        // If set, checked that it is in the list
        else if (!model.ScanProfiles.Any(sp => string.Equals(sp.Name, model.CurrentScanProfileName, System.StringComparison.CurrentCultureIgnoreCase)))
        {
          // Reached when a name is set but matches no profile. A current name of 'colour' does
          // match a profile named 'Colour', because the comparison ignores case.
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.CurrentScanProfileName), $"Current Scan Profile '{model.CurrentScanProfileName}' does not exist on Job '{model.Name}'");
          if (_attemptRepair)
          {
            if (!string.IsNullOrEmpty(model.ScanProfiles.FirstOrDefault()?.Name))
            {
              // Uses the same fallback as the unset case: the first profile's name.
              model.CurrentScanProfileName = model.ScanProfiles.First().Name;
              failureResult.Repair($"Current Scan Profile has been set to '{model.CurrentScanProfileName}'");
            }
          }

          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the ImportFileEnhancementProfile exists, or optionally repair by setting it to None
    /// </summary>
    public sealed class ImportFileEnhancementProfileExists : IValidationRule<JobConfiguration>
    {
      private readonly bool _attemptRepair;

      public ImportFileEnhancementProfileExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// '(none)' is a sentinel accepted without lookup. An empty value is reset to it, and any
      /// other value must match an EnhancementProfiles name ignoring case or it is also reset to
      /// '(none)'.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(JobConfiguration model)
      {
        if (string.IsNullOrEmpty(model.ImportFileEnhancementProfile))
        {
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.ImportFileEnhancementProfile), $"Import File Enhancement Profile is not set on Job '{model.Name}'");
          if (_attemptRepair)
          {
            // Setting the sentinel rather than a real profile name means the next check skips the
            // EnhancementProfiles lookup entirely.
            model.ImportFileEnhancementProfile = "(none)";
            failureResult.Repair($"Import File Enhancement Profile has been set to '{model.ImportFileEnhancementProfile}'");
          }

          yield return failureResult;
        }
        else if (model.ImportFileEnhancementProfile != "(none)" && !model.EnhancementProfiles.Any(ep => string.Equals(ep.Name, model.ImportFileEnhancementProfile, System.StringComparison.CurrentCultureIgnoreCase)))
        {
          // The '(none)' test uses ==, which is ordinal and case-sensitive, so '(None)' is looked
          // up in EnhancementProfiles like any other name and, if absent, reset to '(none)'.
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.ImportFileEnhancementProfile), $"Import File Enhancement Profile '{model.ImportFileEnhancementProfile}' does not exist on Job '{model.Name}'");
          if (_attemptRepair)
          {
            model.ImportFileEnhancementProfile = "(none)";
            failureResult.Repair($"Import File Enhancement Profile has been set to '{model.ImportFileEnhancementProfile}'");
          }

          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the ImportFolderEnhancementProfile exists, or optionally repair by setting it to None
    /// </summary>
    public sealed class ImportFolderEnhancementProfileExists : IValidationRule<JobConfiguration>
    {
      private readonly bool _attemptRepair;

      public ImportFolderEnhancementProfileExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Follows the same pattern as ImportFileEnhancementProfileExists, applied to
      /// ImportFolderEnhancementProfile.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(JobConfiguration model)
      {
        if (string.IsNullOrEmpty(model.ImportFolderEnhancementProfile))
        {
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.ImportFolderEnhancementProfile), $"Import Folder Enhancement Profile is not set on Job '{model.Name}'");
          if (_attemptRepair)
          {
            model.ImportFolderEnhancementProfile = "(none)";
            failureResult.Repair($"Import Folder Enhancement Profile has been set to '{model.ImportFolderEnhancementProfile}'");
          }

          // With repair on, empty and unknown values both end as '(none)'.
          yield return failureResult;
        }
        else if (model.ImportFolderEnhancementProfile != "(none)" && !model.EnhancementProfiles.Any(ep => string.Equals(ep.Name, model.ImportFolderEnhancementProfile, System.StringComparison.CurrentCultureIgnoreCase)))
        {
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.ImportFolderEnhancementProfile), $"Import Folder Enhancement Profile '{model.ImportFolderEnhancementProfile}' does not exist on Job '{model.Name}'");
          if (_attemptRepair)
          {
            model.ImportFolderEnhancementProfile = "(none)";
            failureResult.Repair($"Import Folder Enhancement Profile has been set to '{model.ImportFolderEnhancementProfile}'");
          }

          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the ViewerEnhancementProfile exists, or optionally repair by setting it to None
    /// </summary>
    public sealed class ViewerEnhancementProfileExists : IValidationRule<JobConfiguration>
    {
      private readonly bool _attemptRepair;

      public ViewerEnhancementProfileExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Follows the same pattern as ImportFileEnhancementProfileExists, applied to
      /// ViewerEnhancementProfile.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(JobConfiguration model)
      {
        if (string.IsNullOrEmpty(model.ViewerEnhancementProfile))
        {
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.ViewerEnhancementProfile), $"Import Folder Enhancement Profile is not set on Job '{model.Name}'");
          if (_attemptRepair)
          {
            model.ViewerEnhancementProfile = "(none)";
            failureResult.Repair($"Import Folder Enhancement Profile has been set to '{model.ViewerEnhancementProfile}'");
          }

          yield return failureResult;
        }
        else if (model.ViewerEnhancementProfile != "(none)" && !model.EnhancementProfiles.Any(ep => string.Equals(ep.Name, model.ViewerEnhancementProfile, System.StringComparison.CurrentCultureIgnoreCase)))
        {
          var failureResult = new ValidationFailureResult(model, nameof(JobConfiguration.ViewerEnhancementProfile), $"Import Folder Enhancement Profile '{model.ViewerEnhancementProfile}' does not exist on Job '{model.Name}'");
          if (_attemptRepair)
          {
            model.ViewerEnhancementProfile = "(none)";
            failureResult.Repair($"Import Folder Enhancement Profile has been set to '{model.ViewerEnhancementProfile}'");
          }

          yield return failureResult;
        }
      }
    }
    
    /// <summary>
    /// Validate the UseEnhancementProfile of every Scan Profile exists, or optionally repair by setting it to None
    /// </summary>
    public sealed class AllScanningProfilesEnhancementProfileExists : IValidationRule<JobConfiguration>
    {
      private readonly bool _attemptRepair;

      public AllScanningProfilesEnhancementProfileExists(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      /// <summary>
      /// Checks every scan profile and yields one failure for each one that fails, so a job with
      /// three bad profiles produces three failures and a passing profile produces none.
      /// </summary>
      public IEnumerable<ValidationFailureResult> Execute(JobConfiguration model)
      {
        // Repairs happen as enumeration reaches each profile, so a caller that stops early leaves
        // the later profiles unchanged.
        foreach (var scanning_profile in model.ScanProfiles)
        {
          if (string.IsNullOrEmpty(scanning_profile.UseEnhancementProfile))
          {
            // Failures are attributed to the scan profile object rather than the job, while the
            // message names both.
            var failureResult = new ValidationFailureResult(scanning_profile, nameof(ScanProfileConfiguration.UseEnhancementProfile), $"Enhancement Profile is not set on Scanning Profile '{scanning_profile.Name}' on Job '{model.Name}'");
            if (_attemptRepair)
            {
              scanning_profile.UseEnhancementProfile = "(none)";
              failureResult.Repair($"Enhancement Profile has been set to '{scanning_profile.UseEnhancementProfile}'");
            }

            yield return failureResult;
          }
          else if (scanning_profile.UseEnhancementProfile != "(none)" && !model.EnhancementProfiles.Any(ep => string.Equals(ep.Name, scanning_profile.UseEnhancementProfile, System.StringComparison.CurrentCultureIgnoreCase)))
          {
            // A name not found in the job's EnhancementProfiles, ignoring case, is reset to
            // '(none)' when repair is on.
            var failureResult = new ValidationFailureResult(scanning_profile, nameof(ScanProfileConfiguration.UseEnhancementProfile), $"Import File Enhancement Profile '{scanning_profile.UseEnhancementProfile}' does not exist on Job '{model.Name}'");
            if (_attemptRepair)
            {
              scanning_profile.UseEnhancementProfile = "(none)";
              failureResult.Repair($"Enhancement Profile has been set to '{scanning_profile.UseEnhancementProfile}'");
            }

            // Yielded after any repair, in the same order as the profiles in ScanProfiles.
            yield return failureResult;
          }
        }
      }
    }
  }
}
