/*
 * Holds a member name with its role names and splits that name at its first backslash.
 */
using System;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.SharePoint2016.Library
{
	public class DocumentPermission
	{
		public DocumentPermission(string member_name, string[] role_names)
		{
			MemberName = member_name;
			RoleNames = role_names;
		}

		public string MemberName
		{
			get;
			set;
		}

		public string[] RoleNames
		{
			get;
			set;
		}

		public string GroupName
		{
			get {
				var pattern = @"^[^\\]+";
				return Regex.Match(MemberName, pattern).Value;
			}
		}

		public string UserName
		{
			get {
				// For "abc\xyz" GroupName is "abc" and this is "xyz"; with no backslash, this is
				// empty.
				var pattern = @"^[^\\]+\\?";
				return Regex.Replace(MemberName, pattern, "");
			}
		}
	}
}
