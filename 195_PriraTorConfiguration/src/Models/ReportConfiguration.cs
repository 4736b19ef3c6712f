/*
 * Describes a saved report definition tied to a job or route, with its format, detail columns and
 * output target, plus PrimaryMetaSettings for identity. DeepClone copies the fields memberwise and
 * then clones Meta, so the copy's Uid and timestamps can change independently. CloneAsNew builds
 * on that to produce a renamed report with fresh metadata. ToNamedReference pairs Name with
 * Meta.Uid.
 */
namespace PriraTor.Configuration.Models
{
    public sealed class ReportConfiguration : IPrimaryConfigurationObject<ReportConfiguration>
    {
        public ReportFileFormats FileFormat { get; set; }
        public string DetailColumns { get; set; } = string.Empty;
        public string DocumentName { get; set; } = string.Empty;
        public bool IncludeDetails { get; set; } = true;
        public bool isForJob { get; set; } = true;
        public string JobOrRouteName { get; set; } = string.Empty;
        public string JobOrRouteUid { get; set; } = string.Empty;
        public PrimaryMetaSettings Meta { get; set; } = new PrimaryMetaSettings();
        public string Name { get; set; } = string.Empty;
        public string OperatorName { get; set; } = string.Empty;
        public PathSetting OutputFolder { get; set; } = PathSetting.Empty;
        public ReportOutputTargets OutputTarget { get; set; } = ReportOutputTargets.File;
        public ReportTypes ReportType { get; set; }
        public string WorkstationName { get; set; } = string.Empty;

        public ReportConfiguration DeepClone()
        {
            var clone = (ReportConfiguration)MemberwiseClone();
            // Only Meta is recloned. OutputFolder and the other properties keep whatever the
            // memberwise copy gave them.
            clone.Meta = Meta.DeepClone();
            return clone;
        }

        public ReportConfiguration CloneAsNew(string new_name)
        {
            ReportConfiguration clone = DeepClone();
            clone.Name = new_name;
            // The Meta cloned a line earlier is thrown away here. It is replaced by a new GUID,
            // the current instant for both timestamps, and CurrentBuildVersion, so the report
            // counts as a separate object.
            clone.Meta = PrimaryMetaSettings.Now();
            return clone;
        }

        public NamedObjectReference<ReportConfiguration> ToNamedReference()
        {
            return new NamedObjectReference<ReportConfiguration>()
            {
                Name = Name,
                Uid = Meta.Uid
            };
        }
    }
}
