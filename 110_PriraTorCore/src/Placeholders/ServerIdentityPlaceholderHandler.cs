/*
 * Answers SERVERIDENTITYNAME and SERVERIDENTITYDESCRIPTION from the server identification passed
 * in, returns null for any other name, and publishes both names as definitions.
 */
using PriraTor.Placeholders;
using PriraTor.Server;
using System.Collections.Generic;

namespace PriraTor.Core.Placeholders
{
    public class ServerIdentityPlaceholderHandler : IPlaceholderHandler
    {
        /// <summary>
        /// Read on each call, so a later change to the name or description shows in later
        /// replacements.
        /// </summary>
        private readonly IServerIdentification _serverIdentification;

        public ServerIdentityPlaceholderHandler(IServerIdentification server_identification)
        {
            // Not null-checked; a null value throws only when one of the two names is requested.
            _serverIdentification = server_identification;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                case "SERVERIDENTITYNAME":
                    return new ReplaceResult() { Value = _serverIdentification.Name };

                case "SERVERIDENTITYDESCRIPTION":
                    return new ReplaceResult() { Value = _serverIdentification.Description };
            }

            return null;
        }

        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // The ids equal the case labels and use the All scope, so PlaceholderDefinitions finds
            // them by id or by these descriptions.
            return new[]
            {
                new PlaceholderDefinition("SERVERIDENTITYNAME", "Server Identity Name", scopes: PlaceholderScopes.All),
                new PlaceholderDefinition("SERVERIDENTITYDESCRIPTION", "Server Identity Description", scopes: PlaceholderScopes.All),
            };
        }
    }
}
