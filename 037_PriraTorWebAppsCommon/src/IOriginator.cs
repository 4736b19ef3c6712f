/*
 * The memento contract: CreateMomento captures state and SetMomento restores it, and process
 * managers implement it.
 */
namespace PriraTor.WebApps.Common;

public interface IOriginator<TMomento>
{
    TMomento CreateMomento();
    void SetMomento(TMomento momento);
}
