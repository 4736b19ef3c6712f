/*
 * Decides whether a numbered KFI index file should be written by evaluating one configured
 * condition. Query resolves placeholders in the condition's input value and comparison value
 * through the shared PlaceholderReplacer. It compares the two results case-insensitively under the
 * current culture, using the configured comparison type. The action type then decides the outcome:
 * OutputWhen keeps the file only when the comparison holds, and SkipWhen drops it when the
 * comparison holds.
 */
using System;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Kfis.Output
{
    class CanOutputIndexFileQuery
    {
        private readonly ILogger _logger;
        private readonly KfiIndexFileConditionConfiguration _outputCondition;
        private readonly int _indexFileNumber;
        private readonly PlaceholderReplacer _placeholderReplacer;

        /// <summary>
        /// The index file number is used only in log messages; the condition and the replacer
        /// decide the result.
        /// </summary>
        public CanOutputIndexFileQuery(ILogger logger, KfiIndexFileConditionConfiguration output_condition, int index_file_number,
            PlaceholderReplacer placeholder_replacer)
        {
            _logger = logger;
            _indexFileNumber = index_file_number;
            _outputCondition = output_condition;
            _placeholderReplacer = placeholder_replacer;
        }

        public bool Query()
        {
            // Returns before any placeholder is replaced or logged, so an Always condition never
            // evaluates its operands.
            if (_outputCondition.ActionType == KfiIndexFileConditionActionTypes.Always) return true;

            _logger.LogInformation("Checking if KFI index file #{IndexFileNumber} should be output", _indexFileNumber);
            // A null replacement becomes an empty string so the string methods below always have
            // an instance. An empty right operand makes Contains, StartsWith and EndsWith true for
            // any left operand.
            var leftOperand = _placeholderReplacer.Replace(_outputCondition.InputValue) ?? string.Empty;
            var rightOperand = _placeholderReplacer.Replace(_outputCondition.ComparisonValue) ?? string.Empty;
            _logger.LogInformation("Evaluating condition: LeftValue='{LeftOperand}' Comparison='{Comparison}' RightValue='{RightOperand}'",
                leftOperand, _outputCondition.ComparisonType, rightOperand);
            
            bool comparisonResult;
            // The comparison runs before the action is checked, so an unsupported comparison type
            // throws even when the action type is valid.
            switch (_outputCondition.ComparisonType)
            {
                case KfiIndexFileConditionComparisonTypes.Contains:
                    comparisonResult = leftOperand.Contains(rightOperand, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case KfiIndexFileConditionComparisonTypes.EndsWith:
                    comparisonResult = leftOperand.EndsWith(rightOperand, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case KfiIndexFileConditionComparisonTypes.Equals:
                    comparisonResult = leftOperand.Equals(rightOperand, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case KfiIndexFileConditionComparisonTypes.EqualsNot:
                    // EqualsNot is the negation of the same culture-aware, case-insensitive
                    // Equals, so 'abc' against 'ABC' gives false.
                    comparisonResult = !(leftOperand.Equals(rightOperand, StringComparison.CurrentCultureIgnoreCase));
                    break;
                case KfiIndexFileConditionComparisonTypes.StartsWith:
                    comparisonResult = leftOperand.StartsWith(rightOperand, StringComparison.CurrentCultureIgnoreCase);
                    break;
                default:
                    throw new Exception($"KFI index file condition comparison type {_outputCondition.ComparisonType} is not supported");
            }

            // Worked example: with Equals, 'Yes' against 'yes' gives true. OutputWhen then outputs
            // the file and SkipWhen skips it; with 'Yes' against 'No', the reverse happens.
            switch (_outputCondition.ActionType)
            {
                case KfiIndexFileConditionActionTypes.OutputWhen:
                    if (!comparisonResult)
                    {
                        _logger.LogInformation("Skipping output of KFI index file #{IndexFileNumber}, Output When condition returned False", _indexFileNumber);
                        return false;
                    }

                    break;
                case KfiIndexFileConditionActionTypes.SkipWhen:
                    if (comparisonResult)
                    {
                        _logger.LogInformation("Skipping output of KFI index file #{IndexFileNumber}, Skip When condition returned True", _indexFileNumber);
                        return false;
                    }

                    break;
                default:
                    // Always returned at the top, so only action types other than the three
                    // handled ones reach this throw.
                    throw new Exception($"Upload condition action type {_outputCondition.ActionType} is not supported");
            }

            _logger.LogDebug("KFI index file #{IndexFileNumber} should be output. ActionType={ActionType} EvaluationResult={EvaluationResult}", _indexFileNumber, _outputCondition.ActionType,
                comparisonResult);

            return true;
        }
    }
}
