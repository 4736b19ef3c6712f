/*
 * User info field result holding a single string value.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results
{
    public sealed class UserInfoFieldResult : BaseFieldResult<UserInfoField>
    {
        public UserInfoFieldResult(UserInfoField field)
            : base(field)
        { }

        public string Value { get; internal set; }
    }
}
