/*
 * Wraps a Record and fills in its security profile by name. Caveats and the security level are set
 * as references that carry a name to look up rather than a Uri.
 */
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    internal sealed class RecordBuilder
    {
        private readonly Record _record;
        private readonly TrimClient _client;
        private readonly ILogger _logger;

        public RecordBuilder(Record record, TrimClient client, ILogger logger)
        {
            _record = record;
            _client = client;
            _logger = logger;

            _record.Properties ??= [];
        }

        public void SetSecurityCaveatsByName(IEnumerable<string> names)
        {
            // Both setters create the profile only when it is absent, so calling both in either
            // order keeps what the other set.
            _record.SecurityProfile ??= new TrimSecurityProfile();

            // Replaces any caveats already on the profile; an empty names sequence leaves an empty
            // list.
            _record.SecurityProfile.Caveats = names
                .Select(name => new SecurityCaveatRef() { FindBy = name })
                .ToList();
        }

        public void SetSecurityLevelByName(string name)
        {
            _record.SecurityProfile ??= new TrimSecurityProfile();

            _record.SecurityProfile.SecurityLevel = new SecurityLevelRef() { FindBy = name };
        }
	}
}
