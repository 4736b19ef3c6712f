using AlraVia.ContentServer.Rest.Api.Models.Ecm;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes a supplemental marking
    /// </summary>
    public class SuppMarkingInfo
    {
        /// <summary>
        ///     Gets or sets the supplemental marking.
        /// </summary>
        public SupplementalMarking DataModel { get; set; }

        /// <summary>
        ///     Returns a printable form of <see cref="DataModel"/>.
        /// </summary>
        /// <returns>
        ///     A printable copy of the <see cref="DataModel"/>.
        /// </returns>
        public override string ToString()
        {
            // Always prints both parts, e.g. "ABC ... Description"; a null DataModel makes this
            // throw.
            return $"{DataModel.SupplementalMarking1} ... {DataModel.Desc}";
        }
    }
}
