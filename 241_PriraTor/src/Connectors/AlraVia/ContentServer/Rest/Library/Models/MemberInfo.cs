namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes a user or group from Content Server.
    /// </summary>
    public class MemberInfo
    {
        /// <summary>
        ///     Gets or sets the first name of the member.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        ///     Gets or sets the ID of the member.
        /// </summary>
        public long GroupID { get; set; }

        /// <summary>
        ///     Gets or sets the last name of the member.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        ///     Gets or sets the user name of the member.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        ///     Gets or sets the department of the member.
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        ///     Gets or sets whether the member is a group.
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        ///     Gets or sets the email address of the member.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        ///     Gets or sets the ID of the member.
        /// </summary>
        public long ID { get; set; }
    }
}
