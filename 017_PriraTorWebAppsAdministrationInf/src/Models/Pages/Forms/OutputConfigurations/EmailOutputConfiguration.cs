/*
 * Email output settings: recipient, subject, sender address and name, two body sources in
 * HtmlContent and an optional template Guid, a BodyType value and the items to include.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Shared;
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class EmailOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.Email";

        public override string TypeId => EmailOutputConfiguration.Name;

        public string ToAddress { get; set; }

        public string Subject { get; set; }

        public string FromAddress { get; set; }

        public string FromName { get; set; }

        public string HtmlContent { get; set; }
        /// <summary>
        /// Nullable, so a configuration can exist with no template chosen.
        /// </summary>
        public Guid? EmailTemplateId { get; set; }

        public EmailBodyType BodyType { get; set; }

        /// <summary>
        /// Starts as an empty array, so it is non-null on a new instance.
        /// </summary>
        public OutputItem[] Items { get; set; } = new OutputItem[] { };
    }
}
