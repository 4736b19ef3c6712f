/*
 * Plain data holder for a form's id, a token string and its submission time with offset.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class FormModel
    {
        public Guid Id { get; set; }

        public string Token { get; set; }

        public DateTimeOffset SubmissionTimestamp { get; set; }
    }
}
