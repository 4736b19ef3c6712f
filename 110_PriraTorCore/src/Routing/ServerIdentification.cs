/*
 * Builds server identities that pair a server's configured name and description with this
 * process's instance number. ServerIdentificationFromSettings stores the instance number when it
 * is constructed, and Create combines it with each ServerSettings passed in. Instance lazily
 * builds one shared factory from ApplicationInstance info the first time it is read.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;

namespace PriraTor.Core.Routing
{
    /// <summary>
    /// An immutable value holder; every property is set only by the constructor.
    /// </summary>
    class ServerIdentification : PriraTor.Server.IServerIdentification
    {
        public ServerIdentification(string name, string description, int instance_number)
        {
            Name = name;
            Description = description;
            InstanceNumber = instance_number;
        }

        public string Name { get; }
        public string Description { get; }
        public int InstanceNumber { get; }
    }

    public class ServerIdentificationFromSettings
    {
        static ServerIdentificationFromSettings _instance;

        readonly int _instanceNumber;

        public static ServerIdentificationFromSettings Instance
        {
            get
            {
                // The application info is read only on first access; later reads return the cached
                // factory.
                return _instance ?? (_instance = new ServerIdentificationFromSettings(ApplicationInstance.ApplicationInfo.InstanceNumber));
            }
        }

        public ServerIdentificationFromSettings(int instance_number)
        {
            _instanceNumber = instance_number;
        }

        public PriraTor.Server.IServerIdentification Create(ServerSettings settings)
        {
            // Name and description come from the settings, while the instance number comes from
            // this factory.
            return new ServerIdentification(settings.Name, settings.Description, _instanceNumber);
        }
    }
}
