/*
 * Validation rules for KFI configurations, each returning its failures as a lazy sequence.
 * ValidateKfiOmrGroups runs one validator over the whole OMR group list and another over each
 * group, joining their failures. AllOmrGroupsHaveMembers reports groups with no members and, when
 * built with repair enabled, removes them from the list it is given.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Configuration.Validation
{
    public static class KfiRules
    {
        public sealed class ValidateKfiOmrGroups : IValidationRule<KfiConfiguration>
        {
            public ModelValidator<List<KfiOmrGroupConfiguration>> CollectionValidator { get; } = new ModelValidator<List<KfiOmrGroupConfiguration>>();

            public ModelValidator<KfiOmrGroupConfiguration> ItemValidator { get; } = new ModelValidator<KfiOmrGroupConfiguration>();

            public IEnumerable<ValidationFailureResult> Execute(KfiConfiguration model)
            {
                // Concat drains the collection failures before SelectMany starts on the list, so a
                // collection rule that removes groups finishes before any item is validated; a
                // null OmrGroups makes SelectMany throw.
                return CollectionValidator.GetFailures(model.OmrGroups)
                    .Concat(model.OmrGroups.SelectMany(item => ItemValidator.GetFailures(item)));
            }
        }

        public sealed class AllOmrGroupsHaveMembers : IValidationRule<List<KfiOmrGroupConfiguration>>
        {
            private readonly bool _attemptRepair;

            public AllOmrGroupsHaveMembers(bool attempt_repair)
            {
                _attemptRepair = attempt_repair;
            }

            /// <summary>
            /// An iterator: nothing is checked or removed until the result is enumerated, and an
            /// empty list yields nothing.
            /// </summary>
            public IEnumerable<ValidationFailureResult> Execute(List<KfiOmrGroupConfiguration> model)
            {
                if (model.Any())
                {
                    // Walks backwards so RemoveAt shifts only groups already checked; with empty
                    // groups at 1 and 3 of four, removing 3 first leaves index 1 on the same
                    // group, so reported indexes match the original positions.
                    for (int group_index = model.Count - 1; group_index > -1; group_index--)
                    {
                        if (!model[group_index].Members.Any())
                        {
                            var failure_result
                                = new ValidationFailureResult(
                                    model,
                                    nameof(KfiOmrGroupConfiguration.Members),
                                    $"OMR Group '{model[group_index].Name}' (index {group_index}) has no members");

                            if (_attemptRepair)
                            {
                                // Copied before RemoveAt so the repair message can still name the
                                // removed group.
                                string group_name = model[group_index].Name;
                                model.RemoveAt(group_index);
                                failure_result.Repair($"Empty OMR Group '{group_name}' (index {group_index}) has been removed");
                            }

                            // Yielded after Repair has been called, so the caller receives the
                            // failure already marked as repaired.
                            yield return failure_result;
                        }
                    }
                }
            }
        }
    }
}
