/*
 * Holds one OMR group: its zone on a page, validation settings, the integer members it groups and
 * the process actions run on it. DeepClone copies the member list and clones each process action,
 * so the copy shares neither with the source.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class KfiOmrGroupConfiguration
    {
        private static readonly string NAME_DEFAULT = string.Empty;

        public static string ValidHitsDefault => "-";

        public KfiOmrGroupConfiguration DeepClone()
        {
            var result = ( KfiOmrGroupConfiguration ) MemberwiseClone();
            // Members may be null and then stays null in the copy, but ProcessActions must be
            // non-null.
            result.Members = Members?.ToList();

            result.ProcessActions = ProcessActions
                .Select( pa => pa.DeepClone() )
                .ToList();

            return result;
        }

        public Rectangle Rectangle { get; set; }
        /// <summary>
        /// Zone edges come from Rectangle: for Rectangle(10, 20, 30, 40), GroupZoneRight is 40 and
        /// GroupZoneBottom is 60.
        /// </summary>
        public int GroupZoneBottom => Rectangle.Bottom;
        public int GroupZoneLeft => Rectangle.Left;
        public int GroupZonePageNumber { get; set; }
        public int GroupZoneRight => Rectangle.Right;
        public int GroupZoneTop => Rectangle.Top;
        public bool ReplaceGroupOutputWithNAValues { get; set; }
        public GroupValueValidations ValueValidation { get; set; }
        public string ConfirmHits { get; set; } = string.Empty;
        /// <summary>
        /// KfiFieldReferencesVisitor rewrites these values and removes any that end at zero or
        /// below.
        /// </summary>
        public List<int> Members { get; set; } = new List<int>();
        public string Name { get; set; } = NAME_DEFAULT;
        public string ExpectedGroupAnswer { get; set; } = string.Empty;
        public List<FieldProcessActionConfiguration> ProcessActions { get; set; } = new List<FieldProcessActionConfiguration>();
        public string ValidHits { get; set; } = ValidHitsDefault;
        public void ResetGroupNameToDefault() { Name = NAME_DEFAULT; }
    }
}
