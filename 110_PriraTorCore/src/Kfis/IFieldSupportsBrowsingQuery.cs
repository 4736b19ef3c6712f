// Written for the build (not shipped): whether a field offers a browse action (FieldSupportsBrowsingQuery).
namespace PriraTor.Core.Kfis;

public interface IFieldSupportsBrowsingQuery
{
    bool Execute();
}
