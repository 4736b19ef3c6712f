/*
 * Holds a contact's email and user id. The email is checked both by a DataAnnotations attribute on
 * the property and by the FluentValidation rule in ContactValidator.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;

namespace PriraTor.WebApps.App.Forms.API.Management.Models;

public class Contact
{
    [EmailAddress]
    public string Email { get; set; }

    public string UserId { get; set; }
}

public class ContactValidator : AbstractValidator<Contact>
{
    public ContactValidator()
    {
        // A null Email passes this rule; only a malformed address triggers the message.
        RuleFor(contact => contact.Email).EmailAddress().WithMessage("Email address is not valid");
    }
}
