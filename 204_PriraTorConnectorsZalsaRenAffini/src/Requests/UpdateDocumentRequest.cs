/*
 * Turns a document update into string key/value pairs, adding an entry only for each field that
 * has been set. Integer and date fields count as set when they hold a value. String fields count
 * as set when they are neither null nor empty, so no entry here ever has an empty value. Entries
 * are written straight into the dictionary the caller passes in.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public class UpdateDocumentRequest : BaseRequest
{
    public int? Docid { get; set; }

    public int? Nprofile { get; set; }

    public string Path { get; set; }

    public string Dmfilenameinfo { get; set; }

    public string Fileid { get; set; }

    public string Search { get; set; }

    public string Description { get; set; }

    public string Emaildescr { get; set; }

    public DateTime? DCreate { get; set; }

    public DateTime? DMailed { get; set; }

    public string Auth { get; set; }

    public string Operator { get; set; }

    public string Clinet { get; set; }

    public string Sender { get; set; }

    public string Npreccategory { get; set; }

    public string Dept { get; set; }

    public string Branch { get; set; }

    public string Dmfolder { get; set; }
    
    /// <summary>
    /// Uses Dictionary.Add, so a key already in the passed dictionary makes the call throw
    /// ArgumentException partway, leaving earlier entries added.
    /// </summary>
    public override void AppendTo(Dictionary<string, string> dictionary)
    {
        // A nullable id is sent when it has a value, so 0 is sent as "0" while null leaves DOCID
        // out; e.g. Docid 42 gives "42".
        if (Docid.HasValue)
        {
            dictionary.Add("DOCID", $"{Docid}");
        }
        if (Nprofile.HasValue)
        {
            dictionary.Add("NPROFILE", $"{Nprofile}");
        }
        if (!string.IsNullOrEmpty(Path))
        {
            dictionary.Add("PATH", Path);
        }
        if (!string.IsNullOrEmpty(Dmfilenameinfo))
        {
            dictionary.Add("DMFILENAMEINFO", Dmfilenameinfo);
        }
        if (!string.IsNullOrEmpty(Fileid))
        {
            dictionary.Add("FILEID", Fileid);
        }
        if (!string.IsNullOrEmpty(Search))
        {
            dictionary.Add("SEARCH", Search);
        }
        if (!string.IsNullOrEmpty(Description))
        {
            dictionary.Add("DESCRIPTION", Description);
        }
        if (!string.IsNullOrEmpty(Emaildescr))
        {
            dictionary.Add("EMAILDESCR", Emaildescr);
        }
        // Dates use the invariant culture's general format, which gives a date plus a long time
        // and no zone. The text sent therefore does not change with the thread culture.
        if (DCreate.HasValue)
        {
            // No time zone conversion is applied, so a UTC and a local value with the same clock
            // time produce the same text.
            dictionary.Add("D_CREATE", FormattableString.Invariant($"{DCreate}"));
        }
        if (DMailed.HasValue)
        {
            dictionary.Add("D_MAILED", FormattableString.Invariant($"{DMailed}"));
        }
        // String fields are copied unchanged; a whitespace-only value is sent, while an empty one
        // is skipped the same as null.
        if (!string.IsNullOrEmpty(Auth))
        {
            dictionary.Add("AUTH", Auth);
        }
        if (!string.IsNullOrEmpty(Operator))
        {
            dictionary.Add("OPERATOR", Operator);
        }
        if (!string.IsNullOrEmpty(Clinet))
        {
            dictionary.Add("CLINET", Clinet);
        }
        if (!string.IsNullOrEmpty(Sender))
        {
            dictionary.Add("SENDER", Sender);
        }
        if (!string.IsNullOrEmpty(Npreccategory))
        {
            dictionary.Add("NPRECCATEGORY", Npreccategory);
        }
        if (!string.IsNullOrEmpty(Dept))
        {
            dictionary.Add("DEPT", Dept);
        }
        if (!string.IsNullOrEmpty(Branch))
        {
            dictionary.Add("BRANCH", Branch);
        }
        if (!string.IsNullOrEmpty(Dmfolder))
        {
            dictionary.Add("DMFOLDER", Dmfolder);
        }
    }
}
