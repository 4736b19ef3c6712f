using AlraVia.ContentServer.Rest.Api.Models.Ecm;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes a security level
    /// </summary>
    public class SecurityLevelInfo
    {
        /// <summary>
        ///     Gets or sets the security level.
        /// </summary>
        public ClearanceLevel DataModel { get; set; }

        /// <summary>
        ///     Returns a printable form of <see cref="DataModel"/>.
        /// </summary>
        /// <returns>
        ///     A printable copy of the <see cref="DataModel"/>.
        /// </returns>
        public override string ToString()
        {
            // Level zero prints the name alone; any other level is prefixed, e.g. level 3 named
            // "Secret" prints "3 ... Secret". DataModel must be set before calling.
            if (DataModel.SecurityLevel == 0)
            {
                return DataModel.Name;
            }

            return $"{DataModel.SecurityLevel} ... {DataModel.Name}";
        }
    }
}
