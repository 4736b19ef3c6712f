/*
 * Models a managed form: its ids, page and user details, status, optional rejection and contact
 * parts, a list of output runs, and creation and modification times. The contact email is checked
 * by two mechanisms, a DataAnnotations attribute on the property and a FluentValidation validator
 * class, and each takes effect only where its own framework runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Models.Management.Forms
{
    public class ManagementForm
    {
        public Guid Id { get; set; }
        public Guid? CampaignId { get; set; }
        public Guid? SubmissionId { get; set; }
        public string? PageId { get; set; }
        public string? PageName { get; set; }
        public string? User { get; set; }
        public string? Token { get; set; }
        public ManagementFormStatus Status { get; set; }

        public ManagementFormRejection? Rejection { get; set; }

        public ManagementFormContact? Contact { get; set; }
        
        public List<ManagementFormOutput>? Outputs { get; set; }

        /// <summary>
        /// Both timestamps are taken when the object is constructed, so each new instance gets its
        /// own current UTC time unless overwritten.
        /// </summary>
        public DateTimeOffset Created { get; set; } = DateTimeOffset.UtcNow;
        public DateTimeOffset Modified { get; set; } = DateTimeOffset.UtcNow;
    }

    public class ManagementFormContact
    {
        public string? UserId { get; set; }
        [EmailAddress]
        public string? Email { get; set; }
    }
    
    public class ContactValidator : AbstractValidator<ManagementFormContact>
    {
        public ContactValidator()
        {
            // FluentValidation's email rule passes a null value, so a missing Email is accepted
            // and only a present malformed one fails with this message.
            RuleFor(contact => contact.Email).EmailAddress().WithMessage("Email address is not valid");
        }
    }

    public class ManagementFormOutput
    {
        public Guid Id { get; set; }
        public Guid OutputId { get; set; }
        public ManagementFormOutputStatus Status { get; set; }
        public string? Name { get; set; }
        public DateTimeOffset? Started { get; set; }
        public DateTimeOffset? Finished { get; set; }
        /// <summary>
        /// Completed is a separate flag and is not derived from Finished.
        /// </summary>
        public bool Completed { get; set; }
    }

    public class ManagementFormRejection
    {
        public string? Comment { get; set; }
        public string? UserId { get; set; }
    }
}
