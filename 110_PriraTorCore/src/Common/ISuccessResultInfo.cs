/*
 * Merges another success-info object through CombineInfos, which returns nothing.
 */
namespace PriraTor.Core.Common;

public interface ISuccessResultInfo
{
    void CombineInfos(ISuccessResultInfo other_info);
}
