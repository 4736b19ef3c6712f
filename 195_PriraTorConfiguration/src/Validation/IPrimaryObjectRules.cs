/*
 * Generic rules for any IPrimaryConfigurationObject check for a non-blank Name, a present Meta and
 * a non-blank Uid inside Meta. HasUid, when built with repair enabled, can fill in a missing Uid
 * or a missing Meta. Each rule is an iterator that yields at most one failure.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;

namespace PriraTor.Configuration.Validation
{
  public static class IPrimaryObjectRules
  {
    public class HasName<T> : IValidationRule<T> where T : IPrimaryConfigurationObject
    {
      public IEnumerable<ValidationFailureResult> Execute(T model)
      {
        // IsNullOrWhiteSpace means a name made only of spaces fails as well.
        if (string.IsNullOrWhiteSpace(model.Name))
          yield return new ValidationFailureResult(model, nameof(model.Name), $"{model.GetType().Name} Name is missing");
      }
    }
    
    public class HasMeta<T> : IValidationRule<T> where T : IPrimaryConfigurationObject
    {
      public IEnumerable<ValidationFailureResult> Execute(T model)
      {
        if (model.Meta == null)
          yield return new ValidationFailureResult(model, nameof(model.Meta), $"{model.GetType().Name} Meta is missing");
      }
    }

    public sealed class HasUid<T> : IValidationRule<T> where T : IPrimaryConfigurationObject
    {
      private readonly bool _attemptRepair;

      public HasUid(bool attempt_repair)
      {
        _attemptRepair = attempt_repair;
      }

      public IEnumerable<ValidationFailureResult> Execute(T model)
      {
        // The null-conditional covers both a missing Meta and a blank Uid with one test.
        if (string.IsNullOrWhiteSpace(model.Meta?.Uid))
        {
          var failureResult = new ValidationFailureResult(model, "Meta", $"{model.GetType().Name} Meta is missing");

          if (_attemptRepair)
          {
            // A missing Meta is replaced whole by PrimaryMetaSettings.Now(). An existing Meta only
            // gets a new GUID in 'D' form (36 characters with hyphens), and its other settings
            // stay as they were.
            if (model.Meta == null)
              model.Meta = PrimaryMetaSettings.Now();
            else
              model.Meta.Uid = Guid.NewGuid().ToString("D");
            // Reads Uid after the assignment so the message reports the new value.
            failureResult.Repair($"{model.GetType().Name} Uid has been set from empty to '{model.Meta.Uid}'");
          }
          
          yield return failureResult;
        }
      }
    }
  }
}
