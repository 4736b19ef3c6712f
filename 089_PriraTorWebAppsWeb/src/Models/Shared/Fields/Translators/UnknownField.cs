/*
 * Field built from a bare id that serves as both its FieldName and DisplayName. FieldName cannot
 * be set afterwards, and setting it throws NotSupportedException.
 */
using PriraTor.WebApps.Administration.Fields;
using System;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    class UnknownField : Field
    {
        private readonly string _id;

        public UnknownField(string id)
        {
            _id = id;
            DisplayName = id;
        }

        public override string FieldName
        {
            get => _id;
            set => throw new NotSupportedException();
        }
    }
}
