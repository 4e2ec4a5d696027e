/*
 * Supplies the texts of the surname variants tool, which lists surnames spelled more than one way.
 * Each accessor passes its key's position (0 to 4) to the shared TextArea, through Text or Format.
 */
#nullable enable

#pragma warning disable 1591


namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class Surnames
{
    public static string Heading => _area.Text(0);
    public static string Help => _area.Text(1);
    public static string Empty => _area.Text(2);
    /// <summary>
    /// Both plural forms read the same in English; the entry's note says count is the number of
    /// persons using a spelling who are not listed.
    /// </summary>
    public static string More(long count) => _area.Format(3, count);
    /// <summary>
    /// Summary passes count and spellings in that order. The plural pair turns on count, and
    /// spellings is typed object but uses the N0 format in both forms, so it is expected to be a
    /// number.
    /// </summary>
    public static string Summary(long count, object spellings) => _area.Format(4, count, spellings);

    internal static readonly TextArea _area = new TextArea("Surnames", new string[]
    {
        "Heading", "Help", "Empty", "More", "Summary",
    }, new TextEntry[]
    {
        new("Surname variants") { Note = "The tool listing surnames spelled more than one way. Its heading, and the name of its list for screen readers." }, new("Surnames spelled more than one way in the tree that old records spell alike (aa and å, ch and k, -sen and -son …), most used first. A rare spelling may be how the record wrote it, or a typing error: the persons using it are listed to check. Names are not changed here."), new("Every surname is spelled one way only."), TextEntry.Plural("and {count:N0} more", "and {count:N0} more", new []{"count"}, "Persons using a spelling who are not listed."), TextEntry.Plural("{count:N0} surname spelled more than one way, {spellings:N0} spellings in all", "{count:N0} surnames spelled more than one way, {spellings:N0} spellings in all", new []{"count", "spellings"}) });
}
