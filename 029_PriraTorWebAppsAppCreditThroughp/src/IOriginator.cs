/*
 * Contract for types that copy their state into a snapshot object and restore it from one.
 */
namespace PriraTor.WebApps.AppCredit.Throughput;

public interface IOriginator<TMomento>
{
    TMomento? CreateMomento();
    void SetMomento(TMomento momento);
}
