/*
 * MediatR request with no response asking for a token email. It holds a form id, an access URL and
 * a recipient address, each marked Required for data-annotation validation.
 */
using MediatR;
using System;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  public class SendTokenEmailRequest : IRequest
  {
    [Required]
    public Guid FormId { get; set; }

    [Required]
    public string FormAccessUrl { get; set; }

    [Required]
    public string EmailAddress { get; set; }

    public SendTokenEmailRequest(Guid formId, string formAccessUrl, string emailAddress)
    {
      FormId = formId;
      FormAccessUrl = formAccessUrl;
      EmailAddress = emailAddress;
    }
  }
}
