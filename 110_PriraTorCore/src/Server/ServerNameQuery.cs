/*
 * Returns the application name for instance number 1 or below, else the name plus a space and the
 * number, e.g. instance 3 gives "Name 3".
 */
using PriraTor.Core.Common;

namespace PriraTor.Core.Server
{
    internal class ServerNameQuery
    {
        public string Execute()
        {
            if (ApplicationInstance.ApplicationInfo.InstanceNumber <= 1)
                return ApplicationInstance.ApplicationInfo.ApplicationName;

            return $"{ApplicationInstance.ApplicationInfo.ApplicationName} {ApplicationInstance.ApplicationInfo.InstanceNumber}";
        }
    }
}
