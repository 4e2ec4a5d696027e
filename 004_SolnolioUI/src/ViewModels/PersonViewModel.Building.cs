/*
 * Turns a loaded person record, with its immediate family, tree details, vital events, source
 * coverage, event images and own historical events, into one Page value. Clear does the opposite
 * and resets every page property and backing list when there is no record. Build derives the
 * research facts once and reuses them for the gaps, the historical events, task resolution and the
 * score. The smaller helpers then shape names, events, citations, unions, relatives and avatars
 * into rows. Sex is read from the database graph, and Unknown is used when the graph is absent.
 */
using Solnolio.UI.Services;
using System.ComponentModel;
using Solnolio.Core.History;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Places;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
    /// <summary>
    /// Empties every displayed property and backing list and sets Notice to the optional message.
    /// It also cancels any relation load still running, so a stale result cannot be written onto
    /// the emptied page.
    /// </summary>
    private void Clear(string? notice = null)
    {
        HasRecord = false;
        PersonId = null;
        _record = null;
        _onlineSearch?.Clear();
        _partners = [];
        CanEdit = false;
        CanProtect = IsPrivate = IsLocked = false;
        Name = "";
        Initials = "";
        Avatar = null;
        BirthText = BirthPlace = DeathText = DeathPlace = LifeAgeText = SexText = null;
        Badges = [];
        Tags = [];
        Names = [];
        _ownEvents = [];
        // The four history lists are set in one chained assignment to the same empty collection
        // expression.
        _familyEvents = _nationalEvents = _globalEvents = _ownHistory = [];
        FamilyEventCount = NationalEventCount = GlobalEventCount = 0;
        // Runs only after the event lists and their counts are emptied, so the event view is
        // rebuilt from nothing.
        RefreshEvents();
        Sources = [];
        Notes = [];
        Tasks = [];
        // Both the backing suggestion list and the bound Suggestions property are emptied.
        _suggestions = [];
        Suggestions = [];
        Parents = [];
        Siblings = [];
        Unions = [];
        LifeTimeline = [];
        QuickActions = [];
        _scoreOf = null;
        Score = null;
        Counts = PersonCounts.None;
        Notice = notice;
        Media.Clear();
        People.SetCurrent(null);
        IsPinned = false;
        IsMe = false;
        IsHome = false;
        // The field is passed by reference so the cancelled load can also be cleared from it.
        Cancel(ref _relationLoad);
        HomeRelationText = null;
    }

    /// <summary>Lay the record out. Everything on the page — the
    /// events people appear in, their relatives, the historical events
    /// they lived through, the open research — comes out of the record,
    /// the tree and the events together.</summary>
    private Page Build(Solnolio.Core.Records.PersonRecord record,
        ImmediateFamily family, TreeDetails details,
        IReadOnlyList<Solnolio.Core.Records.VitalEventRecord> vitals,
        IReadOnlyList<Solnolio.Core.Records.SourceCoverageEntry> coverage,
        IReadOnlyList<Solnolio.Core.Records.EventImage> images,
        IReadOnlyList<HistoricalEvent> own)
    {
        // Builds a lookup from event id to images. Both the person's own rows and the family rows
        // take their images from it, and an event with no entry gets null images.
        var imagesOf = EventImages.ByEvent(
            images, _thumbnails, _onUiThread, _eventImages,
            _datePreferences.Formatter);
        // The facts are derived once and feed the gaps, the historical events and the deferred
        // score.
        var facts = ResearchSuggestions.FactsOf(record, _database.Graph);
        var today = ResearchSuggestions.Today(_today());
        var gaps = Solnolio.Core.Records.ResearchGaps.Find(facts, today, coverage);
        // Joins the date and coverage gaps with the field gaps. This combined list is used only to
        // judge whether a task looks resolved.
        IReadOnlyList<Solnolio.Core.Records.ResearchGap> unresolved =
            [.. gaps, .. Solnolio.Core.Records.ResearchGaps.Fields(facts)];

        // The person's own events are built as editable rows in record order.
        var ownRows = record.Events
            .Select(e => EventRow(record, e, true) with { Images = imagesOf.GetValueOrDefault(e.Id) }).ToList();

        // The historical events are found once and then split into the national, global and own
        // lists of the page; each keeps its start for the merge into the person's events.
        var lives = HistoricalEvents.During(facts, today, true, true, own);
        // A local filter over the single historical search. Each row is paired with its event's
        // Sort value for the later merge.
        List<(PersonEventRow, int)> History(Func<HistoricalEvent, bool> belongs) =>
            [.. lives.Where(h => belongs(h.Event)).Select(h => (HistoricalRow(h), h.Event.Sort))];
        // Each family row takes its images from the same lookup as the person's own rows, and it
        // keeps the sort key that came with it.
        var familyRows = FamilyEventRows(record, family, details, vitals)
            .Select(r => (r.Row with { Images = imagesOf.GetValueOrDefault(r.Row.Id) }, r.Sort)).ToList();

        // When there is no preferred name, an all-null NameParts still gives Name and Initials
        // something to format.
        var name = record.PreferredName?.Parts ?? new NameParts(null, null, null, null, null, null);
        // Birth and death use the same helper, each with its own main types and three wordings:
        // plain, dated and substitute.
        var (vital, vitalPlace) = Vital(record, record.Birth, Solnolio.Core.Records.VitalEvents.Birth,
            Texts.Person.Born, Texts.Person.BornOn, Texts.Person.BaptizedOn);
        var (death, deathPlace) = Vital(record, record.Death, Solnolio.Core.Records.VitalEvents.Death,
            Texts.Person.Died, Texts.Person.DiedOn, Texts.Person.BuriedOn);
        // Editing needs a dialog service and an unlocked record. The same flag governs the notes
        // and the source rows.
        var editable = _showDialog is not null && !record.Locked;
        // Unions without a partner id are dropped by OfType, and a partner who shares several
        // unions appears once.
        var partners = family.Unions.Select(u => u.PartnerId).OfType<Guid>().Distinct().ToList();
        // The score is wrapped in a delegate. It is computed now only when research scoring is on,
        // and otherwise handed to the page to run later.
        Func<ResearchScoreSummary?> scoreOf = () =>
            new ResearchScoreSummary(PersonText.Name(name), Solnolio.Core.Records.ResearchScore.Of(facts, name, today));

        // The Page is built positionally. Partner choices need both a couple id and a partner id.
        // The sex letters M, F and X map to labels and anything else to null. Parents and children
        // whose link is Challenged or Disproven are flagged. Only birth parents that are not
        // Disproven contribute sex codes. Suggestions come from the gaps together with the tasks'
        // goal keys.
        return new Page(record,
            [.. family.Unions.Where(u => u.CoupleId is not null && u.PartnerId is not null)
                .Select(u => new PartnerChoice(u.CoupleId!.Value,
                    PersonText.Name(details.Person(u.PartnerId!.Value).Name), Participant(details, u.PartnerId.Value)))],
            PersonText.Name(name),
            PersonText.Initials(name),
            vital, vitalPlace, death, deathPlace,
            record.Sex switch { "M" => Texts.Common.Male, "F" => Texts.Common.Female, "X" => Texts.Common.OtherSex, _ => null },
            BadgesFor(record),
            [.. record.Tags.Select(TagChip.From)],
            [.. record.Names.Select(n => NameRow(record, n))],
            ownRows, familyRows,
            History(e => e.OwnId is null && e.Scope == HistoricalScope.National),
            History(e => e.OwnId is null && e.Scope != HistoricalScope.National),
            History(e => e.OwnId is not null),
            SourceGroups(record, editable),
            [.. record.Notes.Select(n => new PersonNoteRow(n.Id, n.Text,
                n.Type == "general" ? null : NoteTypes.Name(n.Type),
                n.SharedWith == 0 ? null : Texts.Person.SharedWithRecords(n.SharedWith),
                editable, NoteTasks(record, n)))],
            [.. record.Tasks.Select(t => new PersonTaskRow(t.Id, t.Title,
                ResearchTaskStatuses.Name(t.Status) ?? t.Status, !ResearchTaskStatuses.IsOpen(t.Status),
                ResearchTaskStatuses.IsOpen(t.Status) && t.Priority == "high",
                ResearchSuggestions.LooksResolved(t.GoalKey, ResearchTaskStatuses.IsOpen(t.Status), unresolved)))],
            [.. family.Parents.Select(p => Relative(details, p.PersonId,
                    LinkLabel(p.Pedigree, p.Status, ParentLinkCitations(record, p.PersonId), true)!,
                    p.Status is LinkStatus.Challenged or LinkStatus.Disproven)
                with { Link = new ParentLinkKey(p.PersonId, record.Id) })],
            [.. family.Siblings.Select(s => Relative(details, s.PersonId, SiblingLabel(s)!, s.IsUncertain))],
            [.. family.Unions.Select(u => Union(record, u, details))],
            LifeTimelineOf(record, ownRows),
            [.. family.Parents.Where(p => p.Pedigree == Pedigree.Birth && p.Status != LinkStatus.Disproven)
                .Select(p => PersonText.SexCode(SexOf(p.PersonId)) ?? "")],
            [.. partners.Select(id => new PersonOption(id, PersonText.Name(details.Person(id).Name),
                _text.Life(details.Person(id)) ?? "", PersonText.SexCode(SexOf(id)), details.Person(id).Name))],
            new PersonAvatar(PersonText.Initials(name),
                details.Picture(record.Id), _thumbnails, _onUiThread, 400, SexOf(record.Id)),
            [.. ResearchSuggestions.Open(gaps, record.Tasks.Select(t => t.GoalKey).OfType<string>())
                .Select(gap => SuggestionRow(record, gap, name))],
            _research.Score ? scoreOf() : null,
            scoreOf,
            SearchPersonOf(record, family, details));
    }

    /// <summary>One partnership: the partner, the couple's date and state, and the children,
    /// in the order the couple has them.</summary>
    private UnionRow Union(Solnolio.Core.Records.PersonRecord record, FamilyUnion union, TreeDetails details)
    {
        // A couple id missing from the details gives a null couple. The note is still worded from
        // the couple state.
        var couple = union.CoupleId is { } id ? details.Couples.GetValueOrDefault(id) : null;
        var note = union.CoupleId is { } coupleId
            ? _text.CoupleNote(couple, details.CoupleState(coupleId), record.Id, SexOf(record.Id)) : null;
        // The partner label depends on both partners' sexes and on whether the couple is married.
        var partner = union.PartnerId is { } partnerId
            ? Relative(details, partnerId,
                PersonText.PartnerLabel(SexOf(partnerId), SexOf(record.Id), couple?.Kind == CoupleKind.Married), false)
            : null;
        var name = PersonText.Name(details.Person(record.Id).Name);
        // Children can be put in order only where a dialog can report a failure.
        var order = _showDialog is not null && union.Children.Count > 0
            ? new ChildOrderList(union.ParentsWith(record.Id), [.. union.Children.Select(c => c.PersonId)], details,
                partner is null ? name : Texts.FamilyHistory.TwoPartners(name, partner.Name), _database, ShowErrorAsync)
            : null;
        // Every child row shares the same order object. Each child link is keyed from this person
        // as parent to the child.
        var children = union.Children.Select(c => Relative(details, c.PersonId,
                LinkLabel(c.Pedigree, c.Status, record.ChildLinkCitations.GetValueOrDefault(c.PersonId), false)!,
                c.Status is LinkStatus.Challenged or LinkStatus.Disproven)
            with { Link = new ParentLinkKey(record.Id, c.PersonId), Order = order }).ToList();
        // Another parent can be linked only when the union has no partner, has at least one child
        // and the record is unlocked.
        return new UnionRow(partner, note, children, order)
        {
            CoupleId = union.CoupleId,
            CanLinkOtherParent = union.PartnerId is null && children.Count > 0 && !record.Locked,
            CanEditCouple = union.CoupleId is not null,
        };
    }

    /// <summary>A relative as an event's participant.</summary>
    private ParticipantPerson Participant(TreeDetails details, Guid personId) =>
        new(personId, PersonText.Name(details.Person(personId).Name), _text.Life(details.Person(personId)),
            PersonText.SexCode(SexOf(personId)), details.Person(personId).Name);

    /// <summary>The record as the person search sees it, with the
    /// immediate family in role order.</summary>
    private OnlineSearchPerson SearchPersonOf(Solnolio.Core.Records.PersonRecord record,
        ImmediateFamily family, TreeDetails details)
    {
        // One block of parents only, and that the birth one; a parent
        // whose link is disputed is left out.
        var birthParents = family.Parents
            .Where(p => p.Pedigree == Pedigree.Birth && p.Status is not (LinkStatus.Challenged or LinkStatus.Disproven))
            .Select(p => p.PersonId).Distinct().ToList();

        // Splits the undisputed birth parents by their graph sex. A parent whose sex is Unknown
        // falls into neither list.
        List<Solnolio.Core.Records.RecordPerson> RolePeople(Sex sex) => [.. birthParents
            .Where(id => SexOf(id) == sex)
            .Select(id => new Solnolio.Core.Records.RecordPerson(id, details.Person(id).Name))];

        // The third list holds the unions' distinct partner ids, each with its tree name.
        var children = family.Unions.Select(u => u.PartnerId).OfType<Guid>().Distinct()
            .Select(id => new Solnolio.Core.Records.RecordPerson(id, details.Person(id).Name)).ToList();

        return OnlineSearchPerson.From(record,
            RolePeople(Sex.Male), RolePeople(Sex.Female), children);
    }

    /// <summary>
    /// Citations are grouped by source, and each group is titled from its first citation.
    /// </summary>
    private List<PersonSourceGroup> SourceGroups(Solnolio.Core.Records.PersonRecord record, bool editable) =>
    [.. record.Sources.GroupBy(c => c.SourceId).Select(group =>
        new PersonSourceGroup(group.Key, group.First().Title, [.. group.Select(c =>
            new PersonSourceRow(c.SourceId, c.Title,
                Join(c.Page, DateOrWords(c.DateValue, c.DatePhrase)),
                Texts.Person.FactCount(c.Facts), c.CitationId, editable,
                SupportsText(record, c.Supports))
            {
                // A fact cited more than once by the same citation is keyed once. A link with a
                // blank label shows its URL instead.
                FactKeys = [.. c.Supports.Select(f => f.Id).Distinct()],
                Links = [.. c.Links.Select(l => new DetailLink(l.Url,
                    string.IsNullOrWhiteSpace(l.Label) ? l.Url : l.Label, WebLinkTypes.Name(l.Type)))],
            })]))];

    /// <summary>
    /// Hands the wording of the supported facts to PersonFacts.
    /// </summary>
    private static string SupportsText(Solnolio.Core.Records.PersonRecord record,
        IReadOnlyList<Solnolio.Core.Records.CitedPersonFact> facts)
        => PersonFacts.SupportsText(record, facts);

    /// <summary>
    /// Builds an avatar of the requested pixel size from the person's initials, tree picture and
    /// sex.
    /// </summary>
    private PersonAvatar AvatarOf(TreeDetails details, Guid personId, int pixels) =>
        new(PersonText.Initials(details.Person(personId).Name),
            details.Picture(personId), _thumbnails, _onUiThread, pixels, SexOf(personId));

    /// <summary>
    /// Returns Unknown both when the graph is null and when it gives no sex.
    /// </summary>
    private Sex SexOf(Guid personId) =>
        _database.Graph?.SexOf(personId) ?? Sex.Unknown;

    /// <summary>The picked event's date, worded as a substitute where it
    /// stands in for the fact, and its place; failing that, the undated
    /// wording beside the place of the first main event that names one;
    /// null where neither.</summary>
    private (string? Text, string? Place) Vital(
        Solnolio.Core.Records.PersonRecord record,
        (Solnolio.Core.Records.PersonEventRecord Event, bool Substituted)? picked,
        IReadOnlySet<string> mainTypes, string undated,
        Func<object?, string> dated, Func<object?, string> substitute)
    {
        // A picked event wins. Its place falls back from the resolved place to the place as
        // recorded.
        if (picked is { } p)
        {
            // Gives a single short date, or the date phrase, for the sentence.
            var when = DateOrWords(p.Event.DateValue, p.Event.DatePhrase);
            return (p.Substituted ? substitute(when) : dated(when),
                p.Event.Place ?? p.Event.PlaceRecorded);
        }

        // With no picked event, the first own event of a main type that has any place supplies the
        // place, beside the undated wording. If no such event exists, both parts are null.
        var main = record.OwnEvents.FirstOrDefault(e =>
            mainTypes.Contains(e.Type) && (e.Place ?? e.PlaceRecorded) is not null);
        return main is null
            ? ((string?)null, (string?)null)
            : (undated, main.Place ?? main.PlaceRecorded);
    }

    /// <summary>
    /// The badges depend on the current date from _today, so they can change without the record
    /// changing.
    /// </summary>
    private List<PersonBadge> BadgesFor(Solnolio.Core.Records.PersonRecord record) =>
        [.. PersonFacts.Badges(record, _today())];

    private PersonNameRow NameRow(Solnolio.Core.Records.PersonRecord record,
        Solnolio.Core.Records.PersonNameRecord name)
    {
        var title = PersonText.NameKind(name.Type, name.TypePhrase);
        // Only the recorded and variant forms get a qualifier word.
        var form = name.Form switch
        {
            "recorded" => Texts.Person.AsRecorded,
            "variant" => Texts.Person.Variant,
            _ => null,
        };
        // A recorded name shows its own text with every slash removed, so "John /Smith/" becomes
        // "John Smith". Other forms, or a recorded name without text, are formatted from their
        // parts.
        var nameText = (name.Form == "recorded"
                ? name.Text : null)?.Replace("/", "", StringComparison.Ordinal)
            ?? PersonText.Name(name.Parts);
        // A name is marked preferred by equality with the record's preferred name. Names are
        // editable whenever the record is unlocked.
        return new PersonNameRow(name.Id, nameText, title,
            Join(form, DateOrWords(name.DateValue, name.DatePhrase), name.Language),
            name == record.PreferredName,
            Cited(name.Citations, false),
            !record.Locked);
    }

    private PersonEventRow EventRow(Solnolio.Core.Records.PersonRecord record,
        Solnolio.Core.Records.PersonEventRecord e, bool editable)
    {
        var kind = PersonFacts.EventTitle(e);
        // A free-text role phrase takes precedence over the role name.
        var role = e.RolePhrase ?? e.RoleName;
        var own = e.IsPrincipal;
        // The role is shown only when the person is not the principal and the event is not a
        // couple event.
        var who = Join(e.Value,
            own || e.CoupleId is not null ? null : role,
            e.Position, e.Age is not null ? Texts.Person.RecordedAge(e.Age) : null,
            e.Cause, e.PlaceDetail);
        var place = e.Place ?? e.PlaceRecorded;
        // There are three cases. A couple event leads with the couple word and the partner, if
        // any. The person's own event has no lead. Otherwise the row reads as the lead of the
        // principals.
        var (lead, others) = e.CoupleId is not null
            ? (CoupleWord(e.Type),
               e.Partner is { } p ? Links([p]) : (IReadOnlyList<EventPersonLink>)[])
        : own
        ? ("", (IReadOnlyList<EventPersonLink>)[])
        : (Texts.Person.LeadOf, Links(e.Principals));
        // Other participants are listed only on the person's own events.
        var participants = own ? e.OtherParticipants : [];
        var (full, words) = DateParts(e.DateValue, e.DatePhrase);
        // An own event with zero citations is flagged. Not-occurred events are marked, and editing
        // needs both ownership and the editable flag. Up to two participants show as links. Three
        // or more show only as a count, so three participants give WithOthers(3) and no links. The
        // lead prefix is blanked when there are no lead links.
        return new(e.Id, kind, who, full, place, Cited(e.Citations, own),
            own && e.Citations is 0,
            !e.Occurred, own, own && editable, false, null)
        {
            Type = e.Type,
            TypeName = e.TypeName,
            LeadPrefix = others.Count > 0 ? lead : "",
            Lead = others,
            Others = participants.Count is > 0 and <= 2
                ? Links(participants) : [],
            OthersText = participants.Count > 2
                ? Texts.Person.WithOthers(participants.Count) : null,
            DateWords = words,
            PlaceSecond = e.PlaceSecond,
            PlaceSecondLabel = SecondPlaceLabel,
            PlaceNote = e.PlaceNote,
            PlaceUnion = e.PlaceUnion,
            AgeText = PersonFacts.EventAge(record, e),
            Description = EventDescription.Of(e.Description)
        };
    }

    /// <summary>
    /// Splits a date into its full form and its words for event rows, which show both.
    /// </summary>
    private (string? Full, string? Words) DateParts(string? value, string? phrase) =>
        PersonFacts.DateParts(_dates, value, phrase);

    /// <summary>One sentence's worth of a date, for where the date and
    /// its words would crowd one another; an event shows both in
    /// full.</summary>
    private string? DateOrWords(string? value, string? phrase) =>
        PersonFacts.DateOrWords(_dates, value, phrase);

    /// <summary>
    /// When no place preferences are loaded, a default PlaceStyle supplies the second-place label.
    /// </summary>
    private string SecondPlaceLabel =>
        PlacePreferences.SecondLabel((_places?.Style ?? new PlaceStyle()).Second);
}
