/*
 * Supplies three shared texts for tools that work from a chosen person: a label above that person
 * and two choices for picking someone else.
 */
#nullable enable

#pragma warning disable 1591


namespace Solnolio.Core.Localization.Texts;

/// <summary>The words the app shows.</summary>
public static class Tools
{
    public static string AncestorsOf => _area.Text(0);
    public static string ChooseAnotherPerson => _area.Text(1);
    public static string FindPerson => _area.Text(2);

    /// <summary>
    /// Each of the three entries sits at the same position as its key and its accessor, 0 to 2.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("Tools", new string[]
    {
        "AncestorsOf", "ChooseAnotherPerson", "FindPerson",
    }, new TextEntry[]
    {
        new("Ancestors of") { Note = "A label above the person whose ancestors a tool looks at." }, new("Choose another person"), new("Find a person") });
}
