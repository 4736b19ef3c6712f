/*
 * Three kinds of matter search, each with a fixed numeric value.
 */
namespace PriraTor.Connectors.iManageWork.Actions;

public enum SearchMattersType
{
    MyMatters = 0,
    RecentMatters = 1,
    AllMatters = 2
}
