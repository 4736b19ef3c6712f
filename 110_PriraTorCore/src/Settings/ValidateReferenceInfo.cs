using PriraTor.Core.Common;
using PriraTor.Core.Common.Interfaces;

namespace PriraTor.Core.Settings
{
    public class ValidateReferenceInfo : ISuccessResultInfo
    {
        public int FixedCount { get; set; }

        /// <summary>
        /// The other info must be a ValidateReferenceInfo; any other type makes the cast null and
        /// the addition throws.
        /// </summary>
        public void CombineInfos(ISuccessResultInfo result_info)
        {
            var other_info = result_info as ValidateReferenceInfo;
            
            FixedCount += other_info.FixedCount;
        }
    }
}
