// Written for the build (not shipped): an operator action handed to a job's profile step (the desktop's
// KFI profile actions implement it; Core's output managers pass it on).
namespace PriraTor.Kfis.Managers
{
    public interface IProfileUserAction
    {
    }
}
