/*
 * Assembles a printable sheet for one couple. It holds a title, a heading and fact list for each
 * partner slot, the couple's events, a numbered list of children and the couple's notes. One
 * SheetNotes instance is passed through every helper, and its collected texts go into the
 * PrintDocument at the end. Hidden people appear by name only. The couple's events and notes are
 * left out whenever either partner is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Printing;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Services;

/// Builds the print-only sheet for a couple's right panel.
public static class FamilySheet
{
    public static PrintDocument Build(FamilyUnit family, FamilyRecord? record, string title, string? detail,
                                      IReadOnlyDictionary<Guid, IReadOnlyList<FamilyParent>> parentsOf,
                                      IReadOnlyList<FamilySheetChild> children, SheetPeople people,
                                      DateFormatter dates, string footer)
    {
        // Shared by every helper below; its Texts are read only at the end, after all For calls
        // have run.
        SheetNotes notes = new(dates);
        List<PrintBlock> blocks = [new PrintTitle(title, detail is null ? [] : [detail])];

        // Visits Partner1 then Partner2, each paired with the other. Both slots therefore always
        // produce a heading and a facts block, even when an id is null.
        foreach (var (mine, other) in new[] { (family.Partner1Id, family.Partner2Id),
                                              (family.Partner2Id, family.Partner1Id) })
        {
            // With a couple id the label is relative to the other partner. Without one, a known id
            // gets a parent label, and a missing id gets the generic Parent text.
            string heading = family.CoupleId is { } couple ? people.PartnerLabel(couple, mine, other)
                                                          : mine is { } parent ? people.ParentLabel(parent)
                                                                               : Texts.Printing.Parent;
            // Heading notes are attached only for a visible partner whose record exists, and only
            // notes filed under the person itself.
            blocks.Add(new PrintHeading(heading, false, null, null,
                                        mine is { } id && !people.IsHidden(id)
                                           && people.Record(id) is { } pr ? notes.For(pr, f => f.Kind is "person")
                                                                          : null));
            // A missing partner gives a single Unknown name fact. A partner with no parentsOf
            // entry gets an empty parent list.
            blocks.Add(new PrintFacts(mine is { } part ? Partner(part, parentsOf.GetValueOrDefault(part) ?? [],
                                                                 people, dates, notes)
                                                       : [new PrintFact(Texts.Printing.Name, null,
                                                                        Texts.Printing.Unknown, null, null, true)]));
        }

        IReadOnlyList<CoupleEventRecord> events = record?.Events ?? [];
        if (events.Count > 0 && !family.Partners.Any(people.IsHidden))
        {
            // Partners without a record are dropped by OfType, so note lookups use only the
            // records that exist.
            List<PersonRecord> partners = family.Partners.Select(people.Record).OfType<PersonRecord>().ToList();
            // record is non-null here, because events is empty whenever record is null.
            blocks.Add(new PrintHeading(record!.IsMarried ? Texts.Printing.Marriage : Texts.Printing.Partnership));
            // Each event's note references are gathered from both partners, deduplicated and
            // sorted. For example, {3, 1} from one partner and {3} from the other give [1, 3].
            blocks.Add(new PrintFacts(events.Select(e => new PrintFact(e.TypeName,
                PersonFacts.DateOrWords(dates, e.DateValue, e.DatePhrase), e.Place ?? e.PlaceRecorded,
                e.Occurred ? null : Texts.Family.DidNotHappen,
                [.. partners.SelectMany(p => notes.For(p, f => f.Kind == "event" && f.Id == e.EventId)).Distinct().Order()])).ToList()));
        }

        if (children.Count > 0)
        {
            blocks.Add(new PrintHeading(Texts.Printing.Children));
            for (int i = 0; i < children.Count; i++)
            {
                FamilySheetChild c = children[i];
                // A hidden child gets a null person, so it has no heading notes, no kin label and
                // no facts.
                PersonRecord? person = people.IsHidden(c.Child.PersonId) ? null : people.Record(c.Child.PersonId);
                // Children are numbered from 1 in the current culture's format.
                blocks.Add(new PrintHeading(people.NameWithLife(c.Child.PersonId), true,
                                           (i + 1).ToString(System.Globalization.CultureInfo.CurrentCulture),
                                           people.IsHidden(c.Child.PersonId) ? null : c.Kin,
                                           person is null ? null : notes.For(person, f => f.Kind is "person")));
                if (person is not null)
                {
                    List<PrintFact> facts = Vitals(person, people, dates, notes);
                    facts.AddRange(Spouses(person, c.Families, people, dates, notes));
                    // A child with no vitals and no partnerships adds no empty facts block.
                    if (facts.Count > 0) blocks.Add(new PrintFacts(facts));
                }
            }
        }

        // With a null record the lifted comparison null > 0 is false, so the section is skipped.
        if (record?.Notes.Count > 0 && !family.Partners.Any(people.IsHidden))
        {
            blocks.Add(new PrintHeading(Texts.Printing.Notes));
            blocks.AddRange(record.Notes.Select(n => new PrintParagraph(n.Text,
                                                n.Type == "general" ? null : NoteTypes.Name(n.Type))));
        }

        return new PrintDocument(title, blocks, notes.Texts, footer);
    }

    /// One parent’s point of view: their name (with what the record files
    /// under it), their life, and their own parents.
    static List<PrintFact> Partner(Guid id, IReadOnlyList<FamilyParent> parents, SheetPeople people,
                                   DateFormatter dates, SheetNotes notes)
    {
        // A hidden or record-less partner shows only the name, with no life or parent facts.
        if (people.IsHidden(id) || people.Record(id) is not { } record)
            return [new PrintFact(Texts.Printing.Name, null, people.Name(id), null, null, true)];
        var facts = new List<PrintFact> { new(Texts.Printing.Name, null, people.Name(id), null,
                                              notes.For(record, f => f.Kind is "person_name"), true) };
        facts.AddRange(Vitals(record, people, dates, notes));
        // Disproven parent links are left out. Hidden parents are still listed by name, but
        // without a link kind.
        facts.AddRange(parents.Where(p => p.Status != LinkStatus.Disproven)
                              .Select(p => new PrintFact(people.ParentLabel(p.PersonId), null,
                                  people.NameWithLife(p.PersonId),
                                  people.IsHidden(p.PersonId) ? null : PersonFacts.LinkKind(p.Pedigree, p.Status, true),
                                  notes.For(record, f => f.Kind is "parent_child" && f.Relative == p.PersonId), true)));
        return facts;
    }

    static List<PrintFact> Vitals(PersonRecord record, SheetPeople people, DateFormatter dates, SheetNotes notes)
    {
        // Events are put in life order first. The descending sort on IsPreferred is stable, so
        // among equally preferred events the earliest in life wins.
        IReadOnlyList<PersonEventRecord> own = PersonEventRecord.InLifeOrder(record.OwnEvents);
        // Yields at most four facts, one per group in the order birth, birth substitutes, death,
        // death substitutes. Groups with no matching event are skipped.
        return new[] { VitalEvents.Birth, VitalEvents.BirthSubstitutes, VitalEvents.Death, VitalEvents.DeathSubstitutes }
            .Select(types => own.Where(e => types.Contains(e.Type)).OrderByDescending(e => e.IsPreferred).FirstOrDefault())
            .OfType<PersonEventRecord>()
            .Select(e => PersonSheet.Event(record, e, people, dates, notes))
            .ToList();
    }

    /// The partnerships this person entered: each partner, and the wedding
    /// events of that couple unless the partner is hidden.
    static IEnumerable<PrintFact> Spouses(PersonRecord child, IReadOnlyList<FamilyUnit> families,
                                          SheetPeople people, DateFormatter dates, SheetNotes notes)
    {
        // Only families with a couple id count as partnerships here.
        foreach (FamilyUnit unit in families.Where(f => f.CoupleId is not null))
        {
            Guid couple = unit.CoupleId!.Value;
            // A null spouse is printed as Unknown but still gets its label and couple notes.
            Guid? spouse = unit.OtherPartner(child.Id);
            yield return new PrintFact(people.PartnerLabel(couple, spouse, child.Id),
                                       null,
                                       spouse is null ? Texts.Printing.Unknown : people.NameWithLife(spouse.Value),
                                       null,
                                       notes.For(child, f => f.Kind is "couple" && f.Id == couple), true);
            // For a hidden spouse the label line stays, but the wedding events are skipped.
            if (spouse is { } partner && people.IsHidden(partner)) continue;
            // Weddings come from the child's own events tagged with this couple, listed in life
            // order.
            foreach (PersonEventRecord marriage in PersonEventRecord.InLifeOrder(child.Events.Where(
                e => e.CoupleId == couple && CoupleRoles.IsWedding(e.Type))))
                yield return new PrintFact(PersonFacts.EventTitle(marriage),
                    PersonFacts.DateOrWords(dates, marriage.DateValue, marriage.DatePhrase),
                    marriage.Place ?? marriage.PlaceRecorded,
                    marriage.Occurred ? null : Texts.Person.DidNotHappen,
                    notes.For(child, f => f.Kind == "event" && f.Id == marriage.Id));
        }
    }
}
