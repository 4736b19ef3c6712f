/*
 * Exception raised when a posted value cannot be turned into a field result; it carries the field
 * and the raw value that failed. All four constructors chain into the first, and the two that take
 * no message use InternalMessage.
 */
using System;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class MvcFieldTranslationException : Exception
    {
        private const string InternalMessage = "Failed to convert field.";

        public Field Field { get; }
        public string Value { get; }

        public MvcFieldTranslationException(string message, Exception innerException, Field field, string value)
            : base(message, innerException)
        {
            Field = field;
            Value = value;
        }

        /// <summary>
        /// The inner exception is left null.
        /// </summary>
        public MvcFieldTranslationException(string message, Field field, string value)
            : this(message, null, field, value)
        {
        }

        public MvcFieldTranslationException(Field field, Exception innerException, string value)
            : this(InternalMessage, innerException, field, value)
        {
        }

        public MvcFieldTranslationException(Field field, string value)
            : this(InternalMessage, field, value)
        {
        }
    }
}
