using PriraTor.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// An output grid configuration.
    /// </summary>
    public sealed class GridOutputDocumentConfiguration
    {
        /// <summary>
        /// The Uid is a GUID in "D" format, matching the input grid's form.
        /// </summary>
        public static GridOutputDocumentConfiguration CreateNew()
        {
            return new GridOutputDocumentConfiguration()
            {
                Uid = System.Guid.NewGuid().ToString("D"),
            };
        }

        /// <summary>
        /// Returns a copy of the current object, with a deep copy of nested
        /// objects 
        /// </summary>
        /// <returns></returns>
        public GridOutputDocumentConfiguration DeepClone()
        {
            var clone = (GridOutputDocumentConfiguration)MemberwiseClone();
            clone.Columns = Columns.Select(column => column.DeepClone()).ToList();
            clone.XmlOutputFormat = XmlOutputFormat.ToList();

            return clone;
        }

        /// <summary>
        /// Assigns this classes' properties to another instance of this class - with the distinction in this class of making a copy
        /// of this class's reference type properties/properties of reference types - to the target;s properties.
        /// <remarks>For use with the EAB Export</remarks>
        /// </summary>
        /// <param name="target"></param>

        public void CopyPropertiesTo(GridOutputDocumentConfiguration target)
        {
            // The target gets its own column and format lists, so later edits on either side stay
            // separate.
            target.Description        = Description;
            target.Uid                = Uid;
            target.Name               = Name;
            target.AggregateRows      = AggregateRows;
            target.Columns            = Columns.Select(column => column.DeepClone()).ToList();
            target.XmlOutputFormat    = XmlOutputFormat.ToList();
        }

        public bool AggregateRows { get; set; }

        public string Description { get; set; } = string.Empty;

        public string Uid { get; set; } = string.Empty;

        /// <summary>
        /// Returns this instance as a reference.
        /// </summary>
        /// <returns></returns>
        public NamedObjectReference<GridOutputDocumentConfiguration> ToNamedReference()
        {
            // The reference holds only the name and Uid as they are right now; it does not follow
            // later renames.
            return new NamedObjectReference<GridOutputDocumentConfiguration>()
            {
                Name = Name,
                Uid = Uid,
            };
        }

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Nested column configurations.
        /// </summary>
        public List<GridOutputColumnConfiguration> Columns { get; set; }
            = new List<GridOutputColumnConfiguration>();

        /// <summary>
        /// The list is copied with ToList in both DeepClone and CopyPropertiesTo.
        /// </summary>
        public List<string> XmlOutputFormat { get; set; }
            = new List<string>();
    }
}
