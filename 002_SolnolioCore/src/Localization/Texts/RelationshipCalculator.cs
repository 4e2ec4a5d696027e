/*
 * Supplies the display strings for a relationship calculator screen as static members that each
 * read one entry of a single TextArea by position. Every property calls Text with a fixed index.
 * Every method calls Format with its index and its arguments, in the same order as the entry's
 * placeholder names. The TextArea is built from a name list and an entry list whose positions line
 * up, so index 0 means "Heading" and "Relationship calculator". Adding, removing or reordering an
 * entry means keeping both lists in step and renumbering every accessor after it.
 */
namespace Solnolio.Core.Localization.Texts;

public static class RelationshipCalculator
{
    public static string Heading => _area.Text(0);
    public static string Help => _area.Text(1);
    public static string WorkingItOut => _area.Text(2);

    /// <summary>
    /// From and To label the two persons compared, and the Choose, Find and Swap texts after them
    /// refer to those persons as first and second in the same order.
    /// </summary>
    public static string From => _area.Text(3);
    public static string To => _area.Text(4);
    public static string ChooseFirst => _area.Text(5);
    public static string ChooseSecond => _area.Text(6);
    public static string FindFirst => _area.Text(7);
    public static string FindSecond => _area.Text(8);
    public static string SwapTip => _area.Text(9);
    public static string SwapName => _area.Text(10);
    public static string FollowAdoptionName => _area.Text(11);
    public static string FollowAdoption => _area.Text(12);
    public static string ListName => _area.Text(13);
    public static string ChallengedTip => _area.Text(14);
    public static string Challenged => _area.Text(15);
    public static string AdoptiveTip => _area.Text(16);
    public static string Adoptive => _area.Text(17);
    public static string ParentsNotRecorded => _area.Text(18);

    /// <summary>
    /// Entries 19 and 20 are plural entries whose singular and plural forms both carry the count
    /// placeholder. For example, Generations(2) passes 2 to Format with index 20, and that value
    /// fills count in the "{count} generations" form.
    /// </summary>
    public static string GenerationsApart(long count) => _area.Format(19, count);
    public static string Generations(long count) => _area.Format(20, count);
    /// <summary>
    /// The note on entry 21 expects each argument to be a generation phrase such as "2
    /// generations", which is the shape Generations produces, rather than a bare number.
    /// </summary>
    public static string UpAndDown(object fromFirst, object fromSecond) => _area.Format(21, fromFirst, fromSecond);

    public static string FullLine => _area.Text(22);
    public static string HalfLine => _area.Text(23);
    public static string SiblingsUnknown => _area.Text(24);
    public static string DirectLine => _area.Text(25);
    public static string ThroughAdoption => _area.Text(26);
    public static string ThroughChallenged => _area.Text(27);

    public static string SamePerson => _area.Text(28);
    /// <summary>
    /// Both methods take the second person's name as other and the first person's as person, as the
    /// entries' notes state. They pass them in that order, so swapping the arguments would reverse
    /// who is named as whose partner.
    /// </summary>
    public static string PartnersNotRelated(object other, object person) => _area.Format(29, other, person);
    public static string NotRelated(object other, object person) => _area.Format(30, other, person);
    /// <summary>
    /// Headline and HeadlineChallenged take the same three arguments, and the notes expect
    /// relationship in lower case. The challenged variant only adds a trailing remark about the
    /// challenged link.
    /// </summary>
    public static string Headline(object other, object person, object relationship) => _area.Format(31, other, person, relationship);
    public static string HeadlineChallenged(object other, object person, object relationship) => _area.Format(32, other, person, relationship);
    public static string AlsoPartners => _area.Text(33);

    /// <summary>
    /// Entries 34 to 37 are plural entries driven by count. The Distinct variants add a second
    /// value, distinct, and the Partners variants end with "and partners". The placeholders in
    /// these texts carry an N0 format specifier.
    /// </summary>
    public static string RelatedIn(long count) => _area.Format(34, count);
    public static string RelatedInPartners(long count) => _area.Format(35, count);
    public static string RelatedInDistinct(long count, object distinct) => _area.Format(36, count, distinct);
    public static string RelatedInDistinctPartners(long count, object distinct) => _area.Format(37, count, distinct);
    /// <summary>
    /// MoreLines has the last index, 38, so an entry appended after it would take index 39 in both
    /// lists.
    /// </summary>
    public static string MoreLines => _area.Text(38);

    /// <summary>
    /// Both arrays hold 39 items, indices 0 to 38, and each position must agree with the other
    /// array and with the accessor that uses it. Plain entries are a single string, and some carry
    /// a Note describing where or how the text is used. Plural entries give singular and plural
    /// forms, then the placeholder names. As a static readonly initializer, this field is assigned
    /// during type initialization, before any accessor above can read it.
    /// </summary>
    internal static readonly TextArea _area = new("RelationshipCalculator", new[] {
        "Heading", "Help", "WorkingItOut",
        "From", "To", "ChooseFirst", "ChooseSecond", "FindFirst", "FindSecond", "SwapTip", "SwapName",
        "FollowAdoptionName", "FollowAdoption", "ListName", "ChallengedTip", "Challenged", "AdoptiveTip", "Adoptive", "ParentsNotRecorded",
        "GenerationsApart", "Generations", "UpAndDown",
        "FullLine", "HalfLine", "SiblingsUnknown", "DirectLine", "ThroughAdoption", "ThroughChallenged",
        "SamePerson", "PartnersNotRelated", "NotRelated", "Headline", "HeadlineChallenged", "AlsoPartners",
        "RelatedIn", "RelatedInPartners", "RelatedInDistinct", "RelatedInDistinctPartners", "MoreLines",
    }, new[] {
        new TextEntry("Relationship calculator"),
        new TextEntry("Every way two persons are related by blood, closest first."),
        new TextEntry("Working it out…") { Note = "While the relationships are worked out." },

        new TextEntry("From") { Note = "Label above the first of the two persons compared." },
        new TextEntry("To") { Note = "Label above the second of the two persons compared." },
        new TextEntry("Choose another first person"),
        new TextEntry("Choose another second person"),
        new TextEntry("Find the first person"),
        new TextEntry("Find the second person"),
        new TextEntry("See it from the other side"),
        new TextEntry("Swap the two persons"),
        new TextEntry("Follow adoptive lines"),
        new TextEntry("Follow adoptive lines too"),
        new TextEntry("Relationships"),
        new TextEntry("A link on this line is challenged"),
        new TextEntry("Challenged link"),
        new TextEntry("This line goes through an adoption"),
        new TextEntry("Adoptive") { Note = "A mark on a relationship whose line goes through an adoption." },
        new TextEntry("Parents not recorded (siblings)"),

        TextEntry.Plural("{count} generation apart", "{count} generations apart", new[] { "count" }, null),
        TextEntry.Plural("{count} generation", "{count} generations", new[] { "count" }, null),
        new TextEntry("{fromFirst} up from the first, {fromSecond} from the second", new[] { "fromFirst", "fromSecond" }) { Note = "fromFirst and fromSecond are numbers of generations (\"2 generations\")." },

        new TextEntry("full line"),
        new TextEntry("half line"),
        new TextEntry("siblings, full or half not known"),
        new TextEntry("direct line"),
        new TextEntry("through an adoption"),
        new TextEntry("through a challenged link"),

        new TextEntry("Both are the same person."),
        new TextEntry("{other} is {person}'s partner, and they are not related by blood or adoption.", new[] { "other", "person" }) { Note = "person is the first person's name, other the second's." },
        new TextEntry("{other} and {person} are not related by blood or adoption, as far as the tree shows.", new[] { "other", "person" }) { Note = "person is the first person's name, other the second's." },
        new TextEntry("{other} is {person}'s {relationship}.", new[] { "other", "person", "relationship" }) { Note = "person is the first person's name, other the second's; relationship is a relationship word in lower case (first cousin)." },
        new TextEntry("{other} is {person}'s {relationship} (through a challenged link).", new[] { "other", "person", "relationship" }) { Note = "person is the first person's name, other the second's; relationship is a relationship word in lower case (first cousin)." },
        new TextEntry("They are also partners."),

        TextEntry.Plural("Related in {count:N0} way.", "Related in {count:N0} ways.", new[] { "count" }, null),
        TextEntry.Plural("Related in {count:N0} way, and partners.", "Related in {count:N0} ways, and partners.", new[] { "count" }, null),
        TextEntry.Plural("Related in {count:N0} way ({distinct:N0} different relationships).", "Related in {count:N0} ways ({distinct:N0} different relationships).", new[] { "count", "distinct" }, null),
        TextEntry.Plural("Related in {count:N0} way ({distinct:N0} different relationships), and partners.", "Related in {count:N0} ways ({distinct:N0} different relationships), and partners.", new[] { "count", "distinct" }, null),
        new TextEntry("There may be more lines than are shown."),
    });
}
