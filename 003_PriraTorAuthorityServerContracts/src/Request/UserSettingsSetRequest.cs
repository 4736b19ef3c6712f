/*
 * UserSettingBase supplies Value and Username. UserSettingSetRequest targets one setting by Name,
 * and UserSettingsSetRequest targets several settings by Names, all with the same single value.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Request
{
    public class UserSettingSetRequest : UserSettingBase
    {
        public string Name { get; set; }
    }

    public class UserSettingBase
    {
        public string Value { set; get; }
        public string Username { set; get; }
    }

    public class UserSettingsSetRequest : UserSettingBase
    {
        public List<string> Names { get; set; }
    }
}
