namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// A configuration for a field level action.
    /// </summary>
    /// <remarks>
    /// The field UID is split out from the configuration to provide the ability
    /// to split configurations between files.
    /// </remarks>
    public class FieldProcessActionConfiguration
    {
        /// <summary>
        /// A shallow copy is enough here because every member is an enum, an int or an immutable
        /// string.
        /// </summary>
        public FieldProcessActionConfiguration DeepClone()
        {
            return (FieldProcessActionConfiguration)MemberwiseClone();
        }

        /// <summary>
        /// The type of action to perform on the workflow field/values.
        /// </summary>
        public FieldActionTypes ActionType { get; set; }

        /// <summary>
        /// -1 is the default, meaning no field is referenced; LeftStaticValue holds the fixed value
        /// for this side.
        /// </summary>
        public int LeftSourceIndex { get; set; } = -1;

        public string LeftStaticValue { get; set; } = string.Empty;

        /// <summary>
        /// The type of comparison to actions to perform.
        /// </summary>
        public ProcessActionComparisons ComparisonType { get; set; }

        /// <summary>
        /// The type of logical operator that is applied if there is a second comparison.
        /// </summary>

        public ProcessActionLogicalOperators LogicalOperator { get; set; }

        /// <summary>
        /// -1 is the default, meaning no field is referenced, as with LeftSourceIndex.
        /// </summary>
        public int RightSourceIndex { get; set; } = -1;

        public string RightStaticValue { get; set; } = string.Empty;
    }
}
