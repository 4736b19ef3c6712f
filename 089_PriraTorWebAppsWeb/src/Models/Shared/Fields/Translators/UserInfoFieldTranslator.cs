/*
 * Copies a user info field's single posted value into its result.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Serilog;
using System.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    internal class UserInfoFieldTranslator : MvcFieldValueTranslator<UserInfoField>
    {
        private readonly ILogger _logger;

        public UserInfoFieldTranslator(ILogger logger)
        {
            _logger = logger;
        }

        protected override IFieldResult<UserInfoField> Translate(string[] values, UserInfoField field)
        {
            _logger.Verbose("Getting first value");

            // Single throws when values is empty or has more than one entry.
            var value = values.Single();

            // Null becomes an empty string, so the result's Value is never null.
            var resolvedValue = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                resolvedValue = value;
            }

            return new UserInfoFieldResult(field) { Value = resolvedValue };
        }
    }
}
