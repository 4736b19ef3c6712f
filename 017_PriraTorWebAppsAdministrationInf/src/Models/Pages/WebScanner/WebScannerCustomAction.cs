/*
 * Models a web scanner page and its scanner instances. Each instance has identity, connection
 * fields and key-value settings. WSAPage holds one instance and an array of instances, a target
 * page id, a temp path string and an open-target flag.
 */
using System.IO;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.WebScanner
{
    public class InstanceSetting
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class ScannerInstance
    {
        public string Id { get; set; }

        public string TypeId { get; set; }

        public string Address { get; set; }

        public string Username { get; set; }

        public InstanceSetting[] Settings { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// XmlIgnore leaves this out of serialized XML, so after deserialization it stays null
        /// until code sets it.
        /// </summary>
        [XmlIgnore]
        public DirectoryInfo TempPath { get; set; }
    }

    public class WSAPage : AppPage
    {

        public WSAPage()
        {
            // Set in the constructor so a new instance reports the WSA page type without the
            // caller setting it.
            PageType = PageType.WSA;
        }

        public string TempPath { get; set; }

        public string TargetPageId { get; set; }

        public ScannerInstance Instance { get; set; }

        public ScannerInstance[] Instances { get; set; }

        public bool OpenTarget { get; set; }
    }
}
