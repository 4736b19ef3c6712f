/*
 * Validates OMR groups for a KFI context by counting how many of each group's member fields are
 * hit, marked not applicable or, optionally, numbered, and stores the outcome on the group's
 * state. GroupsAreValid checks every group, while CheckValidHitsForGroups checks only the groups
 * whose last member is a given field. Both go through GroupIsValid, which runs ValidateGroup, can
 * move errors into the group's Exceptions, and removes warnings that IgnoreWarnings recorded
 * earlier. A group can be skipped entirely when CanIgnoreGroup finds that its IgnoreGroup process
 * action applies.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Kfis;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Kfis.Managers
{
    internal static class GroupManager
    {
        public static bool GroupsAreValid(
            KfiContext kfi_context,
            PlaceholderReplacer placeholder_replacer,
            PriraTor.Kfis.Managers.ValidationErrorActions validation_error_handling,
            out List<GroupState> groups_with_error,
            ILogger logger)
        {
            // ToList forces GroupIsValid to run on every group, with no early exit, so each
            // group's ValidationResult and Exceptions are refreshed as a side effect even after
            // the first failure.
            groups_with_error = kfi_context.Groups
                .Where((GroupState group) => !GroupIsValid(group, kfi_context, placeholder_replacer, validation_error_handling, logger))
                .ToList();

            return !groups_with_error.Any();
        }

        public static bool GroupIsValid(
            GroupState group,
            KfiContext kfi_context,
            PlaceholderReplacer placeholder_replacer,
            PriraTor.Kfis.Managers.ValidationErrorActions validation_error_handling,
            ILogger logger)
        {
            // The group state is matched to its configuration through group.Index, not through its
            // position in kfi_context.Groups.
            var validation_result = ValidateGroup(kfi_context.KfiConfiguration.OmrGroups[group.Index], group.Name, kfi_context, placeholder_replacer, logger);

            if( validation_error_handling == PriraTor.Kfis.Managers.ValidationErrorActions.AssignToExceptionField && validation_result.HasErrors )
            {
                group.Exceptions = validation_result.Errors;
                validation_result.Errors = null; // do not show the errors in the UI cause they will be in the exception field in the output
            }

            if(validation_result.HasWarnings)
            {
                // Warnings are copied into their own list first, so removing them from Errors does
                // not change the sequence being enumerated.
                var warnings = validation_result.Errors
                    .Where(error => error.Level == ErrorLevels.Warning)
                    .ToList();

                // Only warnings that match an entry stored by IgnoreWarnings (via IsEqualTo) are
                // removed, and errors are never filtered here, so confirming a group once keeps
                // the same warning from coming back on revalidation.
                if(group.IgnoredWarnings != null)
                {
                    foreach(var warning in warnings)
                        if (group.IgnoredWarnings.Any(w => w.IsEqualTo(warning)))
                            validation_result.Errors.Remove(warning);

                }
            }

            // The result is stored even when it is invalid, because IgnoreWarnings reads its
            // remaining warnings from the group later.
            group.ValidationResult = validation_result;

            return validation_result.IsValid;
        }

        private static GroupValidationResult ValidateGroup(
            KfiOmrGroupConfiguration group,
            string group_name,
            KfiContext kfi_context,
            PlaceholderReplacer placeholder_replacer,
            ILogger logger)
        {
            var kfi = kfi_context.KfiConfiguration;
            // A group with a null or empty member list skips all checks and falls through to an
            // empty result at the end.
            if(group.Members?.Any() == true)
            {
                var field_value_provider = new FieldValueProxy(kfi_context);

                // should this group be ignored completely
                if (CanIgnoreGroup(kfi, group, field_value_provider, placeholder_replacer, logger))
                    return new GroupValidationResult{Ignored=true};

                // Members are 1-based field numbers, so members [3,4,5] address
                // kfi_context.Fields[2], [3] and [4].
                var member_field_indexes = group.Members?.Select(m => m - 1 ).ToList() ?? new List<int>();

                // hit_count counts members holding a value, na_count counts OMR members marked not
                // applicable, and value_count[v-1] counts hit members whose value is the number v.
                var hit_count = 0;
                var na_count = 0;
                var value_count = new List<int>();
                foreach( var field_index in member_field_indexes)
                {
                    var contains_value = false;
                    var field_context = kfi_context.Fields[field_index];
                    var field = field_context.FieldConfiguration;

                    if( field.RecognitionType == RecognitionTypes.OMR )
                    {
                        // Null is treated as empty on both sides, so an empty field counts as a
                        // hit when no HitValue is configured.
                        if( (field_context.State.FieldValue ?? "") == (field.HitValue ?? "") )
                        {
                            contains_value = true;
                            hit_count ++;
                        }
                        // An empty NAValue never matches, so a field without a configured NA value
                        // cannot count as not applicable.
                        if( (field_context.State.FieldValue ?? "") == (field.NAValue ?? "") && !string.IsNullOrEmpty(field.NAValue))
                        {
                            na_count ++;
                        }
                    }
                    else if( !string.IsNullOrEmpty(field_context.State.FieldValue ?? "") )
                    {
                        contains_value = true;
                        hit_count ++;
                    }

                    // Numeric values are tallied only for HitFieldAValue groups, and only when the
                    // hit value parses as a positive integer.
                    if (contains_value && group.ValueValidation == GroupValueValidations.HitFieldAValue
                        && int.TryParse(field_context.State.FieldValue, out var value) && value > 0 )
                    {
                        if( value > value_count.Count )
                        {
                            // The list is padded with zeros up to the value. For example, values 3
                            // then 1 give [0,0,1] and then [1,0,1].
                            value_count.AddRange( Enumerable.Repeat(0, value - value_count.Count) );
                        }
                        value_count[value-1] = value_count[value-1]+1;
                    }
                }

                // A group is not applicable only when every one of its members is marked NA.
                if (na_count == group.Members.Count)
                {
                    logger.LogInformation("Not Applicable has been detected for this group " + group_name);

                    return new GroupValidationResult{NotApplicable=true};
                }

                // If some but not all members are marked NA, the group fails with an error.
                if(na_count > 0)
                {
                    return GroupValidationResult.FromError(new GroupError {
                        Level = ErrorLevels.Error,
                        Code = GroupErrorCodes.OnlyOneNotApplicableIsAllowed,
                        Message = $"Only one of the group members has been marked as not applicable in this group {group_name}"
                    });
                }

                var invalidValueValidationCount = false;

                var valid_omr_count = new ValidOmrHits(kfi_context.KfiConfiguration, group, logger);
                // Numbering is checked only when the hit count is already allowed. It passes only
                // if the hits carry exactly the values 1..hit_count, once each. For example,
                // values 1,2,3 give [1,1,1] and pass. Values 1,1,3 give [2,0,1] and fail because
                // of the zero. Values 1,2,2 give [1,2], whose length 2 is not 3, so they fail.
                if (valid_omr_count.Query().Contains(hit_count) && group.ValueValidation != GroupValueValidations.None) 
                {
                    if( hit_count == value_count.Count )
                        invalidValueValidationCount = value_count.Contains(0);
                    else
                        invalidValueValidationCount = true;
                }

                // Before reporting a failure, the code checks whether the members are being
                // skipped by automation.
                if( !valid_omr_count.Query().Contains(hit_count) || invalidValueValidationCount )
                {
                    // Test for MissValues and ignored fields
                    var ignored_count = 0;
                    foreach (var field_index in member_field_indexes)
                    {
                        var field_context = kfi_context.Fields[field_index];
                        var field = field_context.FieldConfiguration;
                        
                        // A member counts as ignored only if it supports miss values, has an
                        // ignore action, and that action currently evaluates to ignore.
                        if( field.SupportsMissValue && 
                            FieldAutomation.FieldHasIgnoreAction(kfi_context.KfiConfiguration, field, logger) && 
                            FieldAutomation.IgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.Recognition, logger))
                            ignored_count ++;
                    }

                    // When every member is ignored, no error is reported and the group falls
                    // through to an empty result.
                    if( ignored_count < member_field_indexes.Count ) 
                    {
                        // A numbering error is reported ahead of a hit-count error.
                        if (invalidValueValidationCount) 
                        {
                            if( group.ValueValidation == GroupValueValidations.HitFieldAValue )
                            {
                                return GroupValidationResult.FromError(new GroupError {
                                    Level = ErrorLevels.Error,
                                    Code = GroupErrorCodes.OnlySequentialNumericValues,
                                    Message = $"A valid numeric range starting at 1 is required for group {group_name}"
                                });
                            }
                            else
                            {
                                // invalidValueValidationCount is set only when ValueValidation is
                                // not None, so any mode other than HitFieldAValue ends up here.
                                throw new Exception($"Unexpected {nameof(GroupValueValidations)} of '{group.ValueValidation}'");
                            }
                        }
                        if( !valid_omr_count.Query().Contains(hit_count) )
                        {
                            return InvalidHitCountResult(group_name, hit_count, group.ConfirmHits, valid_omr_count, logger);
                        }
                    }
                }
            }

            // This point is reached when the group has no members, all counts are acceptable, or
            // all members were ignored.
            return new GroupValidationResult();
        }
        
        /// <summary>
        /// A hit count that lies inside the ConfirmHits range yields a warning, which
        /// IgnoreWarnings can later clear. Any other count yields an error that lists the valid
        /// counts.
        /// </summary>
        private static GroupValidationResult InvalidHitCountResult(string group_name, int hit_count, string confirm_hits, ValidOmrHits valid_hits, ILogger logger)
        {
            try
            {
                var confirm = Int32Range.Parse(confirm_hits);
                if( confirm.Contains(hit_count) )
                {
                    return GroupValidationResult.FromError(new GroupError {
                        Level = ErrorLevels.Warning,
                        Code = GroupErrorCodes.HitCountRequiresConfirmation,
                        Message = $"A hit count of {hit_count} must be confirmed for this group {group_name}"
                    });
                } 
                else 
                {
                    return GroupValidationResult.FromError(new GroupError {
                        Level = ErrorLevels.Error,
                        Code =  GroupErrorCodes.InvalidHitCount,
                        Message = $"A hit count of {hit_count} is invalid for group {group_name} - valid hit counts are {valid_hits.ValueOrDefault()}"
                    });
                }
            } 
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                return GroupValidationResult.FromError(new GroupError {
                    Level = ErrorLevels.Error,
                    Code =  GroupErrorCodes.InvalidHitCount,
                    Message = $"Unable to determine if a hit count of {hit_count} is valid for group {group_name} - due to an invalid confirm hits range of '{confirm_hits}' (error: {ex.Message})"
                });
            }
        }

        /// <summary>
        /// The last member's 1-based number is compared with field_index + 1, and a group with no
        /// members yields -1 and never matches. Groups are matched to OmrGroups by their position
        /// in kfi_context.Groups, so the two lists must be in the same order.
        /// </summary>
        public static IEnumerable<GroupState> GroupsWhereFieldIsTheLastMember(KfiContext kfi_context,int field_index)
            => kfi_context.Groups
                .Where((group, index) 
                    => (kfi_context.KfiConfiguration.OmrGroups[index].Members?.LastOrDefault() ?? -1) == field_index + 1)
                .ToList();

        public static bool CheckValidHitsForGroups(
            KfiContext kfi_context,
            int field_index,
            PlaceholderReplacer placeholder_replacer,
            PriraTor.Kfis.Managers.ValidationErrorActions validation_error_handling,
            ILogger logger)
        {
            // All stops at the first invalid group, so any matching groups after it are not
            // revalidated and keep their earlier ValidationResult.
            return GroupsWhereFieldIsTheLastMember(kfi_context, field_index).All(group_context => 
                {
                    return GroupIsValid(group_context, kfi_context, placeholder_replacer, validation_error_handling, logger);
                });
        }

        /// <summary>
        /// Moves the group's current warnings into IgnoredWarnings, so that later GroupIsValid runs
        /// drop matching warnings and the group can become valid.
        /// </summary>
        public static void IgnoreWarnings(GroupState group, ILogger logger)
        {
            if( group.IgnoredWarnings == null )
                group.IgnoredWarnings = new List<GroupError>();

            if( group.ValidationResult?.HasWarnings == true )
            {
                // The warnings are copied first because the loop removes them from the Errors
                // collection being read.
                var warnings = group.ValidationResult.Errors
                    .Where(error => error.Level == ErrorLevels.Warning)
                    .ToList();
                logger.LogInformation($"Ignoring {warnings.Count} warnings on group '{group.Name}'");
                foreach(var warning in warnings)
                {
                    group.ValidationResult.Errors.Remove(warning);
                    group.IgnoredWarnings.Add(warning);
                }
            }
        }

        /// <summary>
        /// Evaluates the group's IgnoreGroup process action. Any exception is logged and treated as
        /// false, so the group is then validated normally.
        /// </summary>
        public static bool CanIgnoreGroup(KfiConfiguration kfi, 
            KfiOmrGroupConfiguration group, 
            IFieldValueProxy field_value_provider, 
            PlaceholderReplacer placeholder_replacer,
            ILogger logger)
        {
            try
            {
                var actions = new ProcessActionEvaluator(kfi, group, logger);

                return actions.TryEvaluate(FieldProcessActionTypes.IgnoreGroup,
                    field_value_provider,
                    placeholder_replacer,
                    FieldProcessAs.Recognition).ActionResult;
            }
            catch(Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return false;
        }

    }
}
