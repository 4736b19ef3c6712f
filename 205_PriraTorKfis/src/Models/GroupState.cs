using System.Collections.Generic;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Per-group runtime state holding validation and error tracking for a single
    /// group.
    /// </summary>
    public class GroupState
    {
        /// <summary>
        /// Zero-based group index.
        /// </summary>
        public required int Index { get; init; }

        /// <summary>
        /// Index and Name are fixed when the state is created.
        /// </summary>
        public required string Name { get; init; }

        public GroupValidationResult ValidationResult { get; set; }

        public List<GroupError> IgnoredWarnings { get; set; }

        public List<GroupError> Exceptions { get; set; }

        /// <summary>
        /// True when a validation result is present and is not valid.
        /// </summary>
        public bool HasValidationError => ValidationResult != null && !ValidationResult.IsValid;
    }
}
