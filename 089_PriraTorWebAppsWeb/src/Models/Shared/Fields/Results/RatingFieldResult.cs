/*
 * Rating field result whose value is a string.
 */
using System;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public class RatingFieldResult : BaseFieldResult<RatingField>
    {
        /// <summary>
        /// Type is copied from the field when the object is created, so a later change to
        /// field.FieldType is not reflected here.
        /// </summary>
        public RatingFieldResult(RatingField field) : base(field)
        {
            Type = field.FieldType;
        }

        public FieldTypes Type { get; }

        public string Value { get; internal set; }
    }
}
