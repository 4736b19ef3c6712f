/*
 * Property bag with no logic, reporting success, an error message and a read-only list of per-page
 * brand annotation results.
 */
using System.Collections.Generic;
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class BrandAnnotationsResult
    {
        public bool Succeeded { get; set; }
        public string ErrorMessage { get; set; }
        public IReadOnlyList<BrandAnnotationsPageResult> Pages { get; set; }
    }
}
