/*
 * Contract for types that can export their state to a momento object and restore it from one.
 */
namespace PriraTor.WebApps.Indexing.Throughput
{
	public interface IOriginator<TMomento>
	{
		TMomento CreateMomento();

		void SetMomento(TMomento momento);
	}
}
