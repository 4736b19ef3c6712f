/*
 * Attribute carrying an id, a label and a description, each of which can be changed after
 * construction.
 */
using System;

namespace ValsaRo.Library.Enums
{
    public class FieldLabelAttribute : Attribute
    {
        private string _id;
        private string _label;
        private string _description;

        /// <summary>
        /// Every argument is optional and defaults to an empty string, so an omitted value reads
        /// back as empty, not null.
        /// </summary>
        public FieldLabelAttribute(string id="", string label="", string description="")
        {
            _id = id;
            _label = label;
            _description = description;
        }

        public virtual string Id { get => _id; set => _id = value; }
        public virtual string Label { get => _label; set => _label = value; }
        public virtual string Description { get => _description; set => _description = value; }
    }
}
