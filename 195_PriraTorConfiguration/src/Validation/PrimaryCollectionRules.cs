/*
 * Holds a rule requiring a primary configuration collection to contain an item named '_Default'.
 * When that item is missing, the rule reports one failure. If it was given a repair action, it
 * runs it and marks the failure repaired, or records the exception message as a failed repair.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;

namespace PriraTor.Configuration.Validation
{
    public static class PrimaryCollectionRules
    {
        public class HasDefault<T> : IValidationRule<PrimaryConfigurationCollection<T>>
            where T : class, IPrimaryConfigurationObject<T>
        {
            private Action<PrimaryConfigurationCollection<T>> _repairAction;

            /// <summary>
            /// A null action makes the rule report the failure without trying a repair.
            /// </summary>
            public HasDefault(Action<PrimaryConfigurationCollection<T>> repair_action)
            {
                _repairAction = repair_action;
            }

            /// <summary>
            /// An iterator, so the check and any repair run only when the result is enumerated; a
            /// collection that has '_Default' yields nothing.
            /// </summary>
            public IEnumerable<ValidationFailureResult> Execute(PrimaryConfigurationCollection<T> model)
            {
                if (!model.ContainsName("_Default"))
                {
                    ValidationFailureResult failed
                        = new ValidationFailureResult(model, nameof(model), $"{model.GetType().Name} is missing an item named '_Default'");

                    if (_repairAction != null)
                    {
                        try
                        {
                            _repairAction(model);
                            // Success is recorded once the action returns, without checking the
                            // collection again.
                            failed.Repair($"{model.GetType().Name} an item named '_Default' has been added");
                        }
                        catch (Exception exc)
                        {
                            // Every exception is caught here, so a failing repair still yields the
                            // failure instead of ending the enumeration.
                            failed.FailRepair($"{model.GetType().Name} failed to add an item named '_Default' - Exception is '{exc.Message}'");
                        }
                    }

                    yield return failed;
                }
            }
        }
    }
}
