/*
 * Reports an invalid license and receives the license object it concerns.
 */
namespace PriraTor.Core.StartupAndExit;

using Common;

public interface INotifyInvalidLicense
{
    void Notify(ApplicationLicense license);
}
