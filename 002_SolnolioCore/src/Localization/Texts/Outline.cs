namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the Outline view: the ancestors, then the siblings; each shown with the
/// names of the partner, the sibling or the half sibling through their parent, a
/// challenged link marked as such, and a person shown again referred to by their number.
/// </summary>
public static class Outline
{
    /// <summary>The Outline view's two headings, in capitals.</summary>
    public static string HeadingAncestors => _area.Text(0);

    /// <summary>
    /// The second heading, over the siblings that follow the ancestors.
    /// </summary>
    public static string HeadingSiblings => _area.Text(1);

    /// <summary>A partner in the Outline view; <paramref name="name"/> is a person's name.</summary>
    public static string PartnerOf(object name) => _area.Format(2, name);

    /// <summary>
    /// A sibling in the Outline view; name is a person's name.
    /// </summary>
    public static string SiblingOf(object name) => _area.Format(3, name);

    /// <summary>A half sibling; <paramref name="name"/> is the shared parent's name.</summary>
    public static string HalfSiblingThrough(object name) => _area.Format(4, name);

    /// <summary>Where the other parent is known too; <paramref name="name"/> is the shared parent's name and <paramref name="other"/> the other parent's.</summary>
    public static string HalfSiblingThroughOther(object name, object other) => _area.Format(5, name, other);

    /// <summary>The word for a challenged link, in lowercase.</summary>
    public static string ChallengedLink => _area.Text(6);

    /// <summary><paramref name="number"/> is where the person is shown in full (Ahnentafel or d'Aboville number).</summary>
    public static string See(object number) => _area.Format(7, number);

    /// <summary>Beside a person shown again in the outline.</summary>
    public static string ShownAbove => _area.Text(8);

    /// <summary>
    /// Indexes 0 to 8 must stay in step with these two arrays.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Outline",
        new string[] { "HeadingAncestors", "HeadingSiblings", "PartnerOf", "SiblingOf", "HalfSiblingThrough", "HalfSiblingThroughOther", "ChallengedLink", "See", "ShownAbove" },
        new TextEntry[]
        {
            new TextEntry("ANCESTORS") { Note = "Heading in capitals in the tree's outline view." },
            new TextEntry("SIBLINGS") { Note = "Heading in capitals in the tree's outline view." },
            new TextEntry("{name}'s partner", new string[] { "name" }) { Note = "Beside a person in the outline; name is a person's name." },
            new TextEntry("{name}'s sibling", new string[] { "name" }) { Note = "Beside a person in the outline; name is a person's name." },
            new TextEntry("half sibling through {name}", new string[] { "name" }) { Note = "Beside a person in the outline; name is the shared parent's name." },
            new TextEntry("half sibling through {name}, other parent {other}", new string[] { "name", "other" }) { Note = "Beside a person in the outline; name is the shared parent's name, other the other parent's." },
            new TextEntry("challenged link") { Note = "Beside a person in the outline, in lowercase." },
            new TextEntry("see {number}", new string[] { "number" }) { Note = "Beside a person shown again in the outline; number is where they are shown in full (Ahnentafel or d'Aboville number)." },
            new TextEntry("shown above") { Note = "Beside a person shown again in the outline." },
        });
}
