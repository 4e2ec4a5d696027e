namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the pedigree collapse tool: reports of the related couples and people met
/// more than once among the ancestors, and the labels that name their lines.
/// </summary>
public static class PedigreeCollapse
{
    /// <summary>The tool's heading and its help text.</summary>
    public static string Heading => _area.Text(0);

    /// <summary>
    /// The help text shown under Heading.
    /// </summary>
    public static string Help => _area.Text(1);

    /// <summary>While the ancestors are counted.</summary>
    public static string Counting => _area.Text(2);

    /// <summary>GENERATIONS, ANCESTORS ON SEVERAL LINES, RELATED COUPLES AMONG THE ANCESTORS — the reports' headings.</summary>
    public static string GenerationsHeading => _area.Text(3);

    /// <summary>
    /// Heading of the list of ancestors met on more than one line.
    /// </summary>
    public static string RepeatedHeading => _area.Text(4);

    /// <summary>
    /// Heading of the list of related couples among the ancestors.
    /// </summary>
    public static string RelatedHeading => _area.Text(5);

    /// <summary>Between the names of a couple: Ole Hansen and Kari Olsdatter.</summary>
    public static string And => _area.Text(6);

    /// <summary>
    /// Generation is the number of a generation.
    /// </summary>
    public static string Generation(object generation) => _area.Format(7, generation);

    /// <summary>How many of a generation's places in a full pedigree are filled.</summary>
    public static string Places(object filled, long count) => _area.Format(8, filled, count);

    /// <summary>How many different persons fill a generation.</summary>
    public static string Persons(long count) => _area.Format(9, count);

    /// <summary><paramref name="share"/> is a percentage: how many of the generation's places are filled by someone met before.</summary>
    public static string Collapse(object share) => _area.Format(10, share);

    /// <summary>
    /// Count decides between the singular and plural forms and is shown with N0 grouping.
    /// Generation is the nearest generation where the person is met.
    /// </summary>
    public static string OnLines(long count, object generation) => _area.Format(11, count, generation);

    /// <summary>A relationship through a challenged link; <paramref name="relationship"/> is a relationship word (First cousin).</summary>
    public static string ThroughChallenged(object relationship) => _area.Format(12, relationship);

    /// <summary>
    /// Shown instead of the reports when the person has no ancestors.
    /// </summary>
    public static string NoAncestors => _area.Text(13);

    /// <summary>How many generations, how many ancestors met on more than one line, how many couples related.</summary>
    public static string Summary(long count, object repeated, object couples) => _area.Format(14, count, repeated, couples);

    /// <summary>
    /// The plural entries name their count argument "count" or "filled", and the formats (N0, P0)
    /// come from .NET's standard format strings. Share must be a fraction: 0.25 shows as 25%. A
    /// count of 1234 shows as 1,234 in English.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "PedigreeCollapse",
        new string[] { "Heading", "Help", "Counting", "GenerationsHeading", "RepeatedHeading", "RelatedHeading", "And", "Generation", "Places", "Persons", "Collapse", "OnLines", "ThroughChallenged", "NoAncestors", "Summary" },
        new TextEntry[]
        {
            new TextEntry("Pedigree collapse"),
            new TextEntry("Ancestors met on more than one line, and related couples among the ancestors."),
            new TextEntry("Counting…") { Note = "While the ancestors are counted." },
            new TextEntry("GENERATIONS"),
            new TextEntry("ANCESTORS ON SEVERAL LINES"),
            new TextEntry("RELATED COUPLES AMONG THE ANCESTORS"),
            new TextEntry("and") { Note = "Between the names of a couple: Ole Hansen and Kari Olsdatter." },
            new TextEntry("Generation {generation}", new string[] { "generation" }),
            TextEntry.Plural("{filled:N0} of {count:N0} place", "{filled:N0} of {count:N0} places", new string[] { "filled", "count" }, "How many of a generation's places in a full pedigree are filled."),
            TextEntry.Plural("{count:N0} person", "{count:N0} persons", new string[] { "count" }, "How many different persons fill a generation."),
            new TextEntry("{share:P0} collapse", new string[] { "share" }) { Note = "share is a percentage: how many of the generation's places are filled by someone met before." },
            TextEntry.Plural("On {count:N0} line, nearest in generation {generation}", "On {count:N0} lines, nearest in generation {generation}", new string[] { "count", "generation" }, null),
            new TextEntry("{relationship} (through a challenged link)", new string[] { "relationship" }) { Note = "relationship is a relationship word (First cousin)." },
            new TextEntry("No ancestors recorded."),
            TextEntry.Plural("{count} generation of ancestors; {repeated:N0} met on more than one line, {couples:N0} related couples.", "{count} generations of ancestors; {repeated:N0} met on more than one line, {couples:N0} related couples.", new string[] { "count", "repeated", "couples" }, null),
        });
}
