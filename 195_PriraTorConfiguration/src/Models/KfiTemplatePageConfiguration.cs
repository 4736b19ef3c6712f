/*
 * Holds one template page: resolutions, point minimums, alignment type, and the lists of
 * registration points and omit zones.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class KfiTemplatePageConfiguration
    {
        public KfiTemplatePageConfiguration DeepClone()
        {
            // Each point and omit zone is cloned one by one, so the copy shares no list or element
            // with the source; both lists must be non-null.
            var result = ( KfiTemplatePageConfiguration ) MemberwiseClone();

            result.RegistrationPoints = RegistrationPoints
                .Select( p => p.DeepClone() )
                .ToList();

            result.OmitZones = OmitZones
                .Select( oz => oz.DeepClone() )
                .ToList();

            return result;
        }

        public int HorizontalResolution { get; set; }
        public int MinimumFormRecognitionPoints { get; set; }
        public int MinimumPoints { get; set; } = 1;
        public int VerticalResolution { get; set; }
        public List<OmitZoneConfiguration> OmitZones { get; set; } = new List<OmitZoneConfiguration>();
        public List<KfiPointConfiguration> RegistrationPoints { get; set; } = new List<KfiPointConfiguration>();
        public TemplateAlignmentTypes TemplateAlignmentType { get; set; }
    }
}
