namespace PriraTor.WebApps.Authorization.Agents
{
    /// <summary>
    /// Who a permission applies to: a user, a role, a group, a claim, any signed-in user or everyone.
    /// </summary>
    public interface IAgent
    {
    }
}
