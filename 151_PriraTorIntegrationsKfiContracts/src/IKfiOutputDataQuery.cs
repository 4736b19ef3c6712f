/*
 * Contract for fetching one complete set of group and field output.
 */
namespace PriraTor.Integrations.Kfi.Contracts;

public interface IKfiOutputDataQuery
{
    KfiOutputData Query();
}
