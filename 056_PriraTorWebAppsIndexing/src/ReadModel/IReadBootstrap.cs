/*
 * A parameterless asynchronous Bootstrap step for the read model.
 */
namespace PriraTor.WebApps.Indexing.ReadModel
{
    public interface IReadBootstrap
    {
        Task Bootstrap();
    }
}
