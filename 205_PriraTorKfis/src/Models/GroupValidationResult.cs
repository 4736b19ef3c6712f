/*
 * Holds a group's error list and its Ignored and NotApplicable flags, and derives validity from
 * the errors alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Container for the group-level validation result of a single group.
    /// </summary>
    public class GroupValidationResult
    {
        public bool Ignored { get; set; }

        public bool NotApplicable { get; set; }

        public List<GroupError> Errors { get; set; }

        /// <summary>
        /// Ignored and NotApplicable play no part here; only a null or empty Errors list counts as
        /// valid.
        /// </summary>
        public bool IsValid
        {
            get { return (Errors == null) || (Errors.Count == 0); }
        }

        public bool HasErrors
        {
            get { return Errors?.Any(error => error.Level is ErrorLevels.Error) == true; }
        }

        public bool HasWarnings
        {
            get { return Errors?.Any(error => error.Level is ErrorLevels.Warning) == true; }
        }

        /// <summary>
        /// Both flags stay false, and Errors holds a one-item list with the given error.
        /// </summary>
        public static GroupValidationResult FromError(GroupError error)
        {
            return new GroupValidationResult()
            {
                Errors = [error]
            };
        }

    }
}
