namespace Localization
{
    /// <summary>
    /// The component's message table. Its texts are kept out of the source in the shipped
    /// component and are not reproduced here: each entry answers with its own key, so a message
    /// names which entry it is.
    /// </summary>
    internal static class StringTable
    {
        internal static string Text10() => nameof(Text10);
        internal static string Text72() => nameof(Text72);
        internal static string Text73() => nameof(Text73);
        internal static string Text74() => nameof(Text74);
        internal static string Text75() => nameof(Text75);
        internal static string Text76() => nameof(Text76);
        internal static string Text77() => nameof(Text77);
        internal static string Text78() => nameof(Text78);
        internal static string Text79() => nameof(Text79);
        internal static string Text80() => nameof(Text80);
        internal static string Text81() => nameof(Text81);
        internal static string Text82() => nameof(Text82);
        internal static string Text83() => nameof(Text83);
        internal static string Text84() => nameof(Text84);
        internal static string Text85() => nameof(Text85);
        internal static string Text86() => nameof(Text86);
        internal static string Text87() => nameof(Text87);
        internal static string Text88() => nameof(Text88);
        internal static string Text89() => nameof(Text89);
        internal static string Text90() => nameof(Text90);
        internal static string Text91() => nameof(Text91);
    }
}
