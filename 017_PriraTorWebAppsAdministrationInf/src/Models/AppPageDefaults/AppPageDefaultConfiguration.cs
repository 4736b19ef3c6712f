/*
 * Data-contract model for default app-page settings; it holds the form defaults, serialized under
 * the name "FormsAppPageDefaultSettings".
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults
{
    [DataContract]
    public class AppPageDefaultConfiguration
    {
        [DataMember(Name = "FormsAppPageDefaultSettings")]
        public FormsAppPageDefault FormsAppPageDefault { get; set; }

        private static AppPageDefaultConfiguration _defaultConfiguration;

        /// <summary>
        /// Built on first read and cached in _defaultConfiguration, so every later read returns the
        /// same object, and any change made to it is seen by all callers.
        /// </summary>
        public static AppPageDefaultConfiguration Default
        {
            get
            {
                if (_defaultConfiguration == null)
                {
                    _defaultConfiguration = CreateDefault();
                }
                return _defaultConfiguration;
            }
        }

        private static AppPageDefaultConfiguration CreateDefault()
        {
            // Default values: saving and token persistence off, both retention values 0, the
            // invalid-fields modal shown, the start-over button hidden and the page not hidden
            // from home.
            return new AppPageDefaultConfiguration()
            {
                FormsAppPageDefault = new FormsAppPageDefault()
                {
                    EnableSaving = false,
                    PersistToken = false,
                    ApprovedFormDataRetention = 0,
                    SavedFormDataRetention = 0,
                    ShowInvalidFieldsModal = true,
                    ShowStartOverButton = false,
                    HideFromHomePage = false
                }
            };
        }
    }
    
    public class FormsAppPageDefault
    {
        public bool ShowStartOverButton { get; set; }
        public bool ShowInvalidFieldsModal { get; set; }
        public bool HideFromHomePage { get; set; }
        public bool EnableSaving { get; set; }
        public bool PersistToken { get; set; }
        public int SavedFormDataRetention { get; set; }
        public int ApprovedFormDataRetention { get; set; }
    }
}
