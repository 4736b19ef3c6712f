/*
 * Decides whether a discovery profile should run, based on the profile's action type. For the
 * conditional types, it builds a comparison from a left operand supplied by a delegate, together
 * with the profile's comparison type and right operand. The delegate is called only when a
 * comparison is actually needed. A false outcome is logged with the profile name.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Discovery
{
    public class DiscoveryProfileCondition
    {
        readonly DiscoveryProfileConfiguration _profile;
        readonly Func<string> _leftOperandQuery;
        readonly ILogger _logger;

        public DiscoveryProfileCondition(DiscoveryProfileConfiguration profile, Func<string> left_operand_query, ILogger logger)
        {
            _profile = profile;
            _leftOperandQuery = left_operand_query;
            _logger = logger;
        }

        public bool Evaluate()
        {
            switch (_profile.ActionType)
            {
                // With no action type, the profile always runs and the delegate is never called.
                case DiscoveryActionTypes.None:
                    return true;

                // The profile runs only when the comparison holds.
                case DiscoveryActionTypes.ProcessIfDocumentNotDiscovered:

                    if (IsConditionTrue())
                    {
                        return true;
                    }
                    _logger.LogInformation("Not processing profile '{ProfileName:l}' due to conditional evaluation", _profile.Name);
                    return false;

                // This is the inverse of the case above: the profile runs only when the comparison
                // does not hold.
                case DiscoveryActionTypes.SkipIfDocumentNotDiscovered:

                    if (!IsConditionTrue())
                    {
                        return true;
                    }
                    _logger.LogInformation("Skipping profile '{ProfileName:l}' due to conditional evaluation rules", _profile.Name);
                    return false;

                // Any unlisted action type throws instead of choosing a default, so a new enum
                // value needs its own case.
                default:
                    throw new Exception($"Action type '{_profile.ActionType}' on profile '{_profile.Name}' is not supported");
            }
        }

        /// <summary>
        /// Each call invokes the delegate again, so the left operand reflects the current state at
        /// evaluation time.
        /// </summary>
        bool IsConditionTrue()
        {
            return new DiscoveryProfileConditionEvaluator(_leftOperandQuery(), _profile.ComparisonType, _profile.RightOperand).IsTrue();
        }
    }
}
