/*
 * Visibility rule of type "comparison" that holds a list of comparison checks; the list is null
 * until assigned.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Visibility.Fields
{
    public class ComparisonFieldVisibility : FieldVisibility
    {
        public override string TypeId
        {
            get { return "comparison"; }
        }

        public List<ComparisonVisibility> ComparisonChecks { get; set; }

    }
}
