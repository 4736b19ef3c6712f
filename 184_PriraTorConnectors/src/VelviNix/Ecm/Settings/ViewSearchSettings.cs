/*
 * Search form settings for one view: its field list plus flags for result expansion, adding index
 * data and editing index data. Clone returns an independent copy that deep-clones the field list.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    [Serializable]
    public class ViewSearchSettings
    {
        /// <summary>
        /// Sets the add-index flag to true to match its DefaultValue, so a deserialized instance
        /// without that element keeps true.
        /// </summary>
        public ViewSearchSettings()
        {
            EnableAddIndexButton = true;
        }
        internal ViewSearchSettings(string view_name, bool auto_expand_results, bool enable_add_index_button)
        {
            Name = view_name;
            AutoExpandResults = auto_expand_results;
            EnableAddIndexButton = enable_add_index_button;
        }
        public string Name { get; set; }

        // All search fields
        private FieldSearchSettingsList _fields;
        public FieldSearchSettingsList Fields { get { return _fields;  } set { _fields = value; } }


        /// <summary>
        /// Follows the XmlSerializer Specified convention: when Fields is null or empty this
        /// returns false and the Fields element is not written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool FieldsSpecified 
        {
            get
            {
                return _fields?.Any() ?? false;
            }
        }

        public FieldSearchSettings FindFieldByNameAndLevel(string field_name, int view_level)
        {
            return _fields?.FindByNameAndLevel(field_name, view_level);
        }

        [DefaultValue(false)]
        public bool AutoExpandResults { get; set; }

        [DefaultValue(true)]
        public bool EnableAddIndexButton { get; set; }

        [DefaultValue(false)]
        public bool AllowEditIndex { get; set; }

        internal ViewSearchSettings Clone()
        {
            // The initializer overwrites the two false arguments, because it copies all three
            // flags from this instance.
            return new ViewSearchSettings(Name, false, false)
            {
                AutoExpandResults = this.AutoExpandResults,
                EnableAddIndexButton = this.EnableAddIndexButton,
                AllowEditIndex = this.AllowEditIndex,
                Fields = this.Fields?.DeepClone()
                
            };
        }
    }
}
