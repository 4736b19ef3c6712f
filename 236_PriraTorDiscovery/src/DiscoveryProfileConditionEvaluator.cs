/*
 * Evaluates one configured discovery condition by comparing a left string against one or more
 * right strings with the chosen comparison kind. The constructor turns null operands into empty
 * values, so the private helpers never receive null operands from it. IsTrue sends each comparison
 * kind to a unary, binary or list helper, and every text comparison ignores case using the current
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Discovery
{
    public class DiscoveryProfileConditionEvaluator
    {
        private readonly string _leftOperand;
        private readonly DiscoveryComparisonsTypes _comparisonsType;
        private readonly IReadOnlyList<string> _rightOperand;

        public DiscoveryProfileConditionEvaluator(
            string left_operand,
            DiscoveryComparisonsTypes comparisons_type,
            IReadOnlyList<string> right_operand)
        {
            // Null becomes empty, so the IsNull check below holds for both a null and an empty
            // left operand.
            _leftOperand = left_operand ?? string.Empty;
            _comparisonsType = comparisons_type;
            // A null list becomes empty. ContainsAny and EqualsAny then return false, and the
            // binary comparisons get an empty right operand.
            _rightOperand = right_operand ?? Array.Empty<string>();
        }

        public bool IsTrue()
        {
            switch (_comparisonsType)
            {
                case DiscoveryComparisonsTypes.IsNull:
                case DiscoveryComparisonsTypes.IsNotNull:
                    return IsUnaryConditionTrue(_leftOperand, _comparisonsType);

                case DiscoveryComparisonsTypes.IsEqual:
                case DiscoveryComparisonsTypes.IsNotEqual:
                case DiscoveryComparisonsTypes.BeginsWith:
                case DiscoveryComparisonsTypes.EndsWith:
                case DiscoveryComparisonsTypes.Contains:
                case DiscoveryComparisonsTypes.REGEX:
                    // Only the first right operand is used and any further entries are ignored. An
                    // empty list yields an empty string here.
                    return IsBinaryConditionTrue(_leftOperand, _comparisonsType, _rightOperand.FirstOrDefault() ?? string.Empty);

                case DiscoveryComparisonsTypes.ContainsAny:
                case DiscoveryComparisonsTypes.EqualsAny:
                    return IsArrayConditionTrue(_leftOperand, _comparisonsType, _rightOperand);

                // Enum values not listed above throw here instead of returning false.
                default:
                    throw new Exception($"Unknown comparison type: {_comparisonsType}");
            }
        }

        private static bool IsUnaryConditionTrue(
            string operand,
            DiscoveryComparisonsTypes comparison_type)
        {
            switch (comparison_type)
            {
                case DiscoveryComparisonsTypes.IsNull:
                    return string.IsNullOrEmpty(operand);
                case DiscoveryComparisonsTypes.IsNotNull:
                    return !string.IsNullOrEmpty(operand);
                default:
                    throw new ArgumentOutOfRangeException(nameof(comparison_type));
            }
        }

        private static bool IsBinaryConditionTrue(
            string left_operand,
            DiscoveryComparisonsTypes comparison_type,
            string right_operand)
        {
            switch (comparison_type)
            {
                case DiscoveryComparisonsTypes.Contains:
                    // An empty right operand yields false here. StartsWith and EndsWith below
                    // return true for an empty right operand, so BeginsWith "" against "abc" is
                    // true.
                    return !string.IsNullOrEmpty(right_operand) && left_operand.Contains(right_operand, StringComparison.CurrentCultureIgnoreCase);
                case DiscoveryComparisonsTypes.REGEX:
                    // The right operand is a regex pattern. An invalid pattern throws out of
                    // IsTrue, because nothing here catches it.
                    return !string.IsNullOrEmpty(right_operand) && Regex.IsMatch(left_operand, right_operand, RegexOptions.IgnoreCase);
                case DiscoveryComparisonsTypes.IsEqual:
                    // With an empty right operand, this is true only when the left operand is also
                    // empty.
                    return left_operand.Equals(right_operand, StringComparison.CurrentCultureIgnoreCase);
                case DiscoveryComparisonsTypes.IsNotEqual:
                    return !left_operand.Equals(right_operand, StringComparison.CurrentCultureIgnoreCase);
                case DiscoveryComparisonsTypes.BeginsWith:
                    return left_operand.StartsWith(right_operand, StringComparison.CurrentCultureIgnoreCase);
                case DiscoveryComparisonsTypes.EndsWith:
                    return left_operand.EndsWith(right_operand, StringComparison.CurrentCultureIgnoreCase);
                default:
                    throw new ArgumentOutOfRangeException(nameof(comparison_type));
            }
        }

        private static bool IsArrayConditionTrue(
            string left_operand,
            DiscoveryComparisonsTypes comparison_type,
            IReadOnlyList<string> right_operand)
        {
            switch (comparison_type)
            {
                case DiscoveryComparisonsTypes.ContainsAny:
                    // An empty list gives false. An empty string element gives true, because every
                    // string contains the empty string.
                    return right_operand.Any(v => left_operand.Contains(v, StringComparison.CurrentCultureIgnoreCase));
                case DiscoveryComparisonsTypes.EqualsAny:
                    // Whole-string, case-insensitive match against any entry, so "ACME" matches
                    // ["x", "acme"].
                    return right_operand.Any(v => v.Equals(left_operand, StringComparison.CurrentCultureIgnoreCase));
                default:
                    throw new ArgumentOutOfRangeException(nameof(comparison_type));
            }
        }
    }
}
