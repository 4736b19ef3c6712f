/*
 * Returns an output page count through one parameterless query.
 */
namespace PriraTor.Kfis
{
    public interface IOutputPageCountQuery
    {
        int  Query();
    }
}
