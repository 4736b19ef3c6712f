/*
 * Holds the path to where two compared values differ; "@" stands for the compared value itself.
 */
namespace PriraTor.Core.Settings;

public class ModifiedMemberPath
{
    public string Value { get; set; }

    public ModifiedMemberPath()
    {
        Value = string.Empty;
    }

    public ModifiedMemberPath(string value)
    {
        this.Value = value;
    }

    public static ModifiedMemberPath Self()
    {
        return new ModifiedMemberPath("@");
    }

    /// <summary>
    /// Paths grow outward, so "@" prefixed with "Name." gives "Name.@".
    /// </summary>
    public ModifiedMemberPath PrefixWith(string path)
    {
        return new ModifiedMemberPath(path + this.Value);
    }
}
