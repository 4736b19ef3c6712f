/*
 * Wraps a field process action configuration with its position and exposes its comparison values
 * through IFieldCondition.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Kfis
{
    public class FieldProcessActionWithIndex : FieldProcessActionConfiguration, IFieldCondition
    {
        public int Index { get; }

        /// <summary>
        /// Copies the action type, logical operator and both sides of the comparison from source.
        /// </summary>
        public FieldProcessActionWithIndex(int index, FieldProcessActionConfiguration source)
        {
            Index = index;

            ActionType = source.ActionType;
            LogicalOperator = source.LogicalOperator;
            LeftSourceIndex = source.LeftSourceIndex;
            LeftStaticValue = source.LeftStaticValue;
            ComparisonType = source.ComparisonType;
            RightSourceIndex = source.RightSourceIndex;
            RightStaticValue = source.RightStaticValue;
        }

        /// <summary>
        /// These explicit interface members forward to the copied base properties, so
        /// IFieldCondition callers read the same values.
        /// </summary>
        ProcessActionComparisons IFieldCondition.ComparisonType => ComparisonType;
        int IFieldCondition.LeftSourceIndex => LeftSourceIndex;
        string IFieldCondition.LeftStaticValue => LeftStaticValue;
        int IFieldCondition.RightSourceIndex => RightSourceIndex;
        string IFieldCondition.RightStaticValue => RightStaticValue;
    }
}
