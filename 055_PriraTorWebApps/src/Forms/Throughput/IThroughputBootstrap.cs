/*
 * Contract for an async storage setup step; the SQLite version applies schema migrations.
 */
namespace PriraTor.WebApps.Forms.Throughput;

public interface IThroughputBootstrap
{
    Task Bootstrap();
}
