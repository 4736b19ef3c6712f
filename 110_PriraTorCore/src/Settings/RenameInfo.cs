/*
 * Counts renamed items and lets the results of several operations be summed.
 */
using PriraTor.Core.Common;

namespace PriraTor.Core.Settings
{
    public class RenameInfo : ISuccessResultInfo
    {
        public int RenamedCount { get; set; }


        public void CombineInfos(ISuccessResultInfo result_info)
        {
            // Expects another RenameInfo; the as cast gives null for any other type.
            RenameInfo rename_info = result_info as RenameInfo;
            RenamedCount += rename_info.RenamedCount;
        }
    }
}
