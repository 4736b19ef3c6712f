/*
 * A list of field search settings that can find an entry by field name and view level and can
 * produce a copy in which every entry is cloned too.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.VelviNix.Ecm.Settings
{
    [System.Serializable]
    public class FieldSearchSettingsList : List<FieldSearchSettings>
    {
        public FieldSearchSettingsList() : base() { }
        public FieldSearchSettingsList(IEnumerable<FieldSearchSettings> items) : base(items) { }

        /// <summary>
        /// Returns the first entry whose name matches, ignoring case, and whose level is equal, or
        /// null if there is none. Every entry's FieldName must be non-null.
        /// </summary>
        public FieldSearchSettings FindByNameAndLevel(string field_name, int view_level)
        {
            foreach (FieldSearchSettings field in this)
            {
                if (field.FieldName.Equals(field_name, StringComparison.CurrentCultureIgnoreCase) &&
                    field.ViewLevel == view_level)
                {
                    return field;
                }
            }
            return null;
        }

        public FieldSearchSettingsList DeepClone() => new FieldSearchSettingsList(this.Select(field => field.Clone()));

    }
}
