/*
 * One monitored folder, with a name, display name, location and display order, plus a copy method.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring
{
    public class MonitorFolder
    {
        public string FolderName { get; set; }
        public string DisplayName { get; set; }
        public string FolderLocation { get; set; }

        public int DisplayOrder { get; set; }

        public MonitorFolder()
        {
            // A new object's DisplayOrder is 0 at this point, so every instance starts at
            // int.MaxValue. A stored order set afterwards, for example by XmlSerializer, replaces
            // it.
            if (DisplayOrder == 0)
                DisplayOrder = int.MaxValue;
        }

        /// <summary>
        /// Copies all four fields from the given folder onto this one and returns this, so calls
        /// can be chained. A null argument throws NullReferenceException.
        /// </summary>
        public MonitorFolder Update(MonitorFolder existingMonitorFolder)
        {
            this.FolderName = existingMonitorFolder.FolderName;
            this.DisplayName = existingMonitorFolder.DisplayName;
            this.FolderLocation = existingMonitorFolder.FolderLocation;
            this.DisplayOrder = existingMonitorFolder.DisplayOrder;
            return this;

        }
    }
}
