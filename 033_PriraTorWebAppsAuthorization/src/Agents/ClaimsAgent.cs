/*
 * Agent for principals that hold a given claim; PermissionTester compares Type and Value by exact
 * ordinal equality, and the user filters never admit a user through it.
 */
namespace PriraTor.WebApps.Authorization.Agents
{
    public class ClaimsAgent : IAgent
    {
        public ClaimsAgent(string type, string value, bool matchRegex = false)
        {
            Type = type;
            Value = value;
            MatchRegex = matchRegex;
        }


        public string Type { get; set; }
        public string Value { get; set; }
        public bool MatchRegex { get; set; }
    }
}
