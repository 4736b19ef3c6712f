/*
 * Pairs a member with role names and splits a name like corp\ann into GroupName corp and UserName
 * ann. With no backslash, GroupName is the whole name and UserName is empty.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.SharePointOnline.Client;

public class DocumentPermission(string member_name, string[] role_names)
{
    public string MemberName { get; set; } = member_name;

    public string[] RoleNames { get; set; } = role_names;

    public string GroupName
    {
        get { return Regex.Match(MemberName, @"^[^\\]+").Value; }
    }

    public string UserName
    {
        get { return Regex.Replace(MemberName, @"^[^\\]+\\?", ""); }
    }
}
