/*
 * Builds a printable sheet for one person from the record, the immediate family and the lookup
 * helper. A hidden person gets a document holding only a title with the name. Otherwise a title
 * block comes first. Sections for names, events, parents, partners and children, and notes follow,
 * each added only when it has content. One SheetNotes instance is passed into every section and
 * the Event helper, and its collected texts go into the document.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Printing;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// <summary>
///     Assembles a person's genealogical record into a <see cref="PrintDocument" />.
/// </summary>
public static class PersonSheet
{
    public static PrintDocument Build(
        PersonRecord record,
        ImmediateFamily family,
        SheetPeople people,
        DateFormatter dates,
        PrintPicture? picture,
        string? footer)
    {
        // A hidden person always gets the lookup's name, even when the record has a preferred
        // name; otherwise the preferred name's parts are used, falling back to the lookup name.
        string name = people.IsHidden(record.Id)
            ? people.Name(record.Id)
            : record.PreferredName is { } preferred ? PersonText.Name(preferred.Parts) : people.Name(record.Id);

        // Returns before any notes are gathered, so a hidden person's sheet carries only the name
        // and the footer.
        if (people.IsHidden(record.Id))
        {
            return new PrintDocument(
                name,
                new PrintBlock[] { new PrintTitle(name, Array.Empty<string>(), null, null) },
                Array.Empty<string>(),
                footer);
        }

        SheetNotes notes = new(dates);

        var body = new List<PrintBlock>();

        // A person with one name still gets a Names section when any source supports a person_name
        // fact, so that name's citation has a row to attach to.
        bool extraNames = record.Names.Count > 1 || record.Sources.Any(s => s.Supports.Any(f => f.Kind == "person_name"));

        // Citations on the person as a whole are attached to the title block.
        IReadOnlyList<int> named = notes.For(record, f => f.Kind == "person");

        // Sex codes other than M, F and X map to null.
        var facts = PersonFacts.Join(
            record.Sex switch
            {
                "M" => Texts.Common.Male,
                "F" => Texts.Common.Female,
                "X" => Texts.Common.OtherSex,
                _ => null
            },
            people.Life(record.Id),
            PersonFacts.LifeAge(record, people.Today));

        // When facts is null the title gets no fact lines rather than an empty one.
        body.Add(new PrintTitle(name, facts is null ? Array.Empty<string>() : new[] { facts }, picture, named));

        if (extraNames)
        {
            body.Add(new PrintHeading(Texts.Printing.Names));
            // Rows follow SortOrder, and each row gets only the citations whose Id matches that
            // name.
            body.Add(new PrintFacts(record.Names.OrderBy(n => n.SortOrder).Select(n => new PrintFact(
                PersonText.NameKind(n.Type, n.TypePhrase), PersonFacts.DateOrWords(dates, n.DateValue, n.DatePhrase),
                PersonText.Name(n.Parts), null,
                notes.For(record, f => f.Kind == "person_name" && f.Id == n.Id))).ToList()));
        }

        // Only events flagged for sheets are kept; the list is materialised so the count check and
        // the projection use the same set.
        var events = PersonEventRecord.InLifeOrder(record.Events.Where(e => e.VisibleInSheets))
            .ToList();

        if (events.Count > 0)
        {
            body.Add(new PrintHeading(Texts.Printing.Events));
            body.Add(new PrintFacts(events.Select(e => Event(record, e, people, dates, notes)).ToList()));
        }

        // A hidden parent is still listed, but without the kind of link.
        var parents = family.Parents.Select(p => new PrintFact(
            people.ParentLabel(p.PersonId), null, people.NameWithLife(p.PersonId),
            people.IsHidden(p.PersonId) ? null : PersonFacts.LinkKind(p.Pedigree, p.Status, true),
            notes.For(record, f => f.Kind == "parent_child" && f.Relative == p.PersonId),
            Wide: true)).ToList();

        if (parents.Count > 0)
        {
            body.Add(new PrintHeading(Texts.Printing.Parents));
            body.Add(new PrintFacts(parents));
        }

        if (family.Unions.Count > 0)
        {
            body.Add(new PrintHeading(Texts.Printing.PartnersAndChildren));
            foreach (FamilyUnion union in family.Unions)
            {
                // Each union becomes its own fact block under the single shared heading.
                body.Add(new PrintFacts(Union(record, union, people, notes)));
            }
        }

        if (record.Notes.Count > 0)
        {
            body.Add(new PrintHeading(Texts.Printing.Notes));
            // General notes print without a type label; other types are labelled by their name.
            body.AddRange(record.Notes.Select(n => new PrintParagraph(
                n.Text, n.Type == "general" ? null : NoteTypes.Name(n.Type))));
        }

        return new PrintDocument(name, body, notes.Texts, footer);
    }

    // The whole event, as the printout and the screen both word it.
    internal static PrintFact Event(PersonRecord record, PersonEventRecord e, SheetPeople people, DateFormatter dates, SheetNotes notes)
    {
        string? partner = e.Partner is { } p ? PersonFacts.WithPartner(e.Type, people.Name(p.Id)) : null;
        // The recorded place text is used only when no place is set, and an event that did not
        // occur says so among the details.
        return new PrintFact(
            PersonFacts.EventTitle(e), PersonFacts.DateOrWords(dates, e.DateValue, e.DatePhrase),
            Comma(e.Value, e.Place ?? e.PlaceRecorded),
            PersonFacts.Join(partner, e.Description, e.Cause, PersonFacts.EventAge(record, e),
                e.Occurred ? null : Texts.Person.DidNotHappen),
            notes.For(record, f => f.Kind == "event" && f.Id == e.Id));
    }

    /// <summary>A partner (if any) and the couple's children.</summary>
    private static List<PrintFact> Union(PersonRecord record, FamilyUnion union, SheetPeople people, SheetNotes notes)
    {
        var facts = new List<PrintFact>();

        // Without a couple the row is labelled as a parent, not a partner.
        string label = union.CoupleId is { } couple
            ? people.PartnerLabel(couple, union.PartnerId, record.Id)
            : Texts.Printing.Parent;

        if (union.PartnerId is { } partner)
        {
            // A known partner with no couple is marked as not recorded as a couple; a hidden
            // partner's couple note is withheld.
            facts.Add(new PrintFact(label, null,
                people.NameWithLife(partner),
                union.CoupleId is { } c
                    ? people.IsHidden(partner) ? null : people.CoupleNote(c, record.Id)
                    : Texts.Person.NotRecordedAsCouple,
                union.CoupleId is { } cited
                    ? notes.For(record, f => f.Kind == "couple" && f.Id == cited)
                    : null,
                Wide: true));
        }
        else
        {
            // The wording distinguishes a couple with an unknown partner from a child whose other
            // parent is not recorded.
            facts.Add(new PrintFact(label, null, Texts.Printing.Unknown,
                union.CoupleId is null ? Texts.Person.OtherParentNotRecorded : Texts.Person.PartnerUnknown,
                null, Wide: true));
        }

        for (int i = 0; i < union.Children.Count; i++)
        {
            FamilyChild child = union.Children[i];
            // Only the first child row carries the Children label, so three children print as
            // labels "Children", "", "".
            facts.Add(new PrintFact(
                i == 0 ? Texts.Printing.Children : "", null,
                people.NameWithLife(child.PersonId),
                people.IsHidden(child.PersonId) ? null : PersonFacts.LinkKind(child.Pedigree, child.Status, false),
                null, Wide: true));
        }

        return facts;
    }

    /// <summary>
    /// Drops null and blank parts before joining: ("Farmer", " ", "Leeds") gives "Farmer, Leeds",
    /// and all blank gives null.
    /// </summary>
    internal static string? Comma(params string?[] parts) =>
        parts.Where(p => !string.IsNullOrWhiteSpace(p)).ToList() is { Count: > 0 } all
            ? string.Join(", ", all)
            : null;
}
