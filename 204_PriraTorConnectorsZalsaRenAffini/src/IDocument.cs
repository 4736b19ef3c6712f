/*
 * Declares the string fields of a document record; its created, deleted and mailed dates are plain
 * strings, so implementers choose their own text format.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public interface IDocument
{
    string Author { get; set; }

    string Branch { get; set; }

    string Dept { get; set; }

    string Description { get; set; }

    string CreatedDate { get; set; }

    string DeletedDate { get; set; }

    string DeletedBy { get; set; }

    string MailedDate { get; set; }

    string Category { get; set; }

    string Operator { get; set; }

    string Path { get; set; }

    string Phonebook { get; set; }

    string Precedent { get; set; }

    string Sender { get; set; }
}
