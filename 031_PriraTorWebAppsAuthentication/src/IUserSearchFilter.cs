/*
 * Describes a user search: a free term, optional role, id, email and name criteria, and a result
 * limit, which a service's GetUsers reads to narrow the users it returns.
 */
namespace PriraTor.WebApps.Authentication
{
    public interface IUserSearchFilter
    {
        /// <summary>
        /// Gets the query term
        /// </summary>
        string Term { get; }

        /// <summary>
        /// Gets the search query for role
        /// </summary>
        string Role { get; }

        /// <summary>
        /// Gets the query term for username
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the query term for email
        /// </summary>
        string Email { get; }

        /// <summary>
        /// Gets the query term for real name
        /// </summary>
        string Name { get; }

        int Limit { get; }
    }
}
