using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.History;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Graph.Naming;
using Solnolio.Core.Places;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The family page: a couple or a parentage line, with its partners, related families, events,
/// historical events, notes, children and linked media.
/// </summary>
public sealed partial class FamilyViewModel : ViewModelBase, IDisposable, IPagePanels
{
    private Page Build(FamilyGraph graph, FamilyUnit family, FamilyRecord? record, TreeDetails details,
        IReadOnlyList<VitalEventRecord> vitals, Dictionary<Guid, List<FamilyUnit>> related,
        Dictionary<Guid, IReadOnlyList<FamilyUnit>> childFamilies,
        IReadOnlyList<CoupleEventRecord> childEvents, IReadOnlyList<ResearchFacts> partnerFacts,
        IReadOnlyList<HistoricalEvent> own)
    {
        var title = FamilyText.Title(Parts(details, family.Partner1Id), Parts(details, family.Partner2Id));
        var state = family.CoupleId is { } c ? details.CoupleState(c) : CoupleState.Ongoing;
        var couple = family.CoupleId is { } id ? _text.CoupleNote(details.Couples.GetValueOrDefault(id), state) : null;
        var detail = string.Join(" · ", new[] { couple, FamilyText.Children(family.Children.Count) }.OfType<string>());
        var married = record?.IsMarried ?? false;

        var partners = family.Partners.ToArray();
        var childOrder = Solnolio.Graph.ChildOrdering.Sort(family.Children, c => c.PersonId, partners, details);
        ChildOrderList? order = null;
        // Child reordering is offered only when a dialog can be shown and there is at least one
        // child.
        if (_showDialog is { } && childOrder.Count > 0)
        {
            var ids = partners;
            order = new ChildOrderList(ids, [.. childOrder.Select(c => c.PersonId)], details,
                ids.Length == 2
                    ? Texts.FamilyHistory.TwoPartners(PersonName(details, ids[0]), PersonName(details, ids[1]))
                    : string.Join(", ", ids.Select(id => PersonName(details, id))),
                _database, ShowErrorAsync);
        }

        var children = childOrder.Select(c => ChildRow(details, family, childFamilies, order, c)).ToList();
        var notes = record?.Notes.Select(n => NoteRow(record, n)).ToList() ?? [];

        // The page detail is null rather than empty when there is neither a couple note nor a
        // child count.
        return new Page(family, record, title, detail.Length > 0 ? detail : null,
            PartnerCard(graph, details, family, married, state, family.Partner1Id, family.Partner2Id),
            PartnerCard(graph, details, family, married, state, family.Partner2Id, family.Partner1Id),
            family.Partners.SelectMany(p => PartnerLinks(details, family, related, p)).ToList(),
            EventRows(graph, family, record, details, vitals, childFamilies, childEvents),
            HistoricalRows(partnerFacts, HistoricalScope.National, []),
            HistoricalRows(partnerFacts, HistoricalScope.Global, []),
            HistoricalRows(partnerFacts, null, own),
            notes, children, order);
    }

    /// <summary>
    /// The historical events of either partner's timeline, each once, in order: those of the given
    /// scope, or the own entries when no scope is given.
    /// </summary>
    private List<(FamilyEventRow Row, int Sort, int Group)> HistoricalRows(IReadOnlyList<ResearchFacts> partners,
        HistoricalScope? scope, IReadOnlyList<HistoricalEvent> own)
    {
        var today = ResearchSuggestions.Today(_today());
        var language = _places?.Style.Language ?? PlaceLanguage.English;
        // Each event is listed once even when both partners lived it, with every scope it was
        // lived in; the own entries are kept apart from the built-in ones.
        return partners.SelectMany(p => HistoricalEvents.During(p, today,
                    scope != HistoricalScope.Global, scope != HistoricalScope.National, scope is null ? own : null))
                .Where(l => (l.Event.OwnId is not null) == (scope is null))
                .GroupBy(l => l.Event.Id, StringComparer.Ordinal)
                .Select(g => HistoryRow(g, language))
                .OrderBy(r => r.Sort).ToList();
    }

    /// <summary>
    /// The couple's rows: the couple's own events, every partner's personal events, and the
    /// children's events together with those of their own families, ordered by side and then order.
    /// </summary>
    private List<(FamilyEventRow, int, int)> EventRows(FamilyGraph graph, FamilyUnit family, FamilyRecord? record,
        TreeDetails details, IReadOnlyList<VitalEventRecord> vitals,
        Dictionary<Guid, IReadOnlyList<FamilyUnit>> childFamilies, IReadOnlyList<CoupleEventRecord> childEvents)
    {
        var byPerson = vitals.ToLookup(v => v.PersonId);
        var lives = family.Partners.Select(p => Lifespan(byPerson, p)).ToList();
        var rows = new List<(FamilyEventRow, int, int)>();
        var secondLabel = PlacePreferences.SecondLabel((_places?.Style ?? new PlaceStyle()).Second);
        foreach (var e in record?.Events ?? (IReadOnlyList<CoupleEventRecord>)[])
            AddEventRow(rows, secondLabel, e.EventId, e.TypeName, [], e.DateValue, e.DatePhrase, e.DateSort,
                e.Place, e.PlaceRecorded, true, !e.Occurred, 0,
                (e.PlaceSecond, e.PlaceNote, e.PlaceUnion), e.Description);
        foreach (var p in family.Partners)
            foreach (var v in byPerson[p]) AddEventRow(rows, secondLabel, v.EventId, Texts.Family.EventOfPartner(v.TypeName),
                [ PersonLink(details, p) ], v.DateValue, v.DatePhrase, v.DateSort,
                v.Place, v.PlaceRecorded, false, false, 1,
                (v.PlaceSecond, v.PlaceNote, v.PlaceUnion), v.Description);
        foreach (var child in family.Children)
        {
            var kin = Kin(graph, family, child);
            // Only child events that KeptVital passes against the partners' lives are shown.
            foreach (var v in byPerson[child.PersonId].Where(v => KeptVital(v, lives)))
                AddEventRow(rows, secondLabel, v.EventId, Texts.Family.EventOfChild(v.TypeName, kin),
                    [ PersonLink(details, child.PersonId) ], v.DateValue, v.DatePhrase, v.DateSort,
                    v.Place, v.PlaceRecorded, false, false, 2,
                    (v.PlaceSecond, v.PlaceNote, v.PlaceUnion), v.Description);
            // The child's other families are listed here; this family is skipped so its events are
            // not repeated as the child's own.
            foreach (var own in childFamilies[child.PersonId].Where(f => f != family))
            {
                var spouse = own.OtherPartner(child.PersonId);
                // Only that family's marriage, while a partner of this one lived, is added, named
                // with this child's kinship wording.
                foreach (var e in childEvents.Where(e => IsMarriage(e, own, lives)))
                    AddEventRow(rows, secondLabel, e.EventId, Texts.Family.EventOfChild(e.TypeName, kin),
                        spouse is { } s
                            ? [ PersonLink(details, child.PersonId), PersonLink(details, s, Texts.Family.And) ]
                            : [ PersonLink(details, child.PersonId) ],
                        e.DateValue, e.DatePhrase, e.DateSort, e.Place, e.PlaceRecorded,
                        false, false, 2,
                        (e.PlaceSecond, e.PlaceNote, e.PlaceUnion), e.Description);
            }
        }
        // Rows go by date, then by group: 0 the couple's own events, 1 the partners' events, 2 the
        // children's; OrderBy and ThenBy are stable, so equal rows keep the order they were added in.
        return rows.OrderBy(r => r.Item2).ThenBy(r => r.Item3).ToList();
    }

    /// <summary>
    /// The child's kinship wording for this family: an adoptive or foster link is named by its kind,
    /// otherwise the relationship from the first known parent to the child is named.
    /// </summary>
    private static string Kin(FamilyGraph graph, FamilyUnit family, FamilyUnitChild child)
    {
        // Adoptive, foster and other non-birth links are named by their kind; only birth links, or
        // none recorded, fall through to a relationship name.
        if (child.Closest is not Pedigree.Birth)
            return PersonText.LinkLabel(child.Closest, false);
        // Partner 1 is preferred as the parent; with no partner at all an empty id is used.
        var parent = family.Partner1Id ?? family.Partner2Id ?? Guid.Empty;
        var relationship = new Relationship(parent, child.PersonId, 0, 1, LineKind.Direct,
                [], null, [], [], child.Closest == Pedigree.Birth, child.IsUncertain);
        return RelationshipNamers.Current.Name(relationship, graph.SexOf);
    }

    /// <summary>
    /// The child's link label and its uncertain flag: one label when both partners share the same
    /// link, otherwise one per partner naming that partner; a birth link carries no label.
    /// </summary>
    internal static (string? Link, bool Uncertain) ChildLabel(FamilyUnit family, FamilyUnitChild child, Solnolio.Graph.Layout.TreeDetails details)
    {
        var parts = new List<string>();
        // When both partners share one link, one unprefixed label is enough; a shared birth link
        // adds nothing.
        if (child.FromPartner1 is { } v && child.FromPartner2 is { } w && v == w)
        {
            if (v != Pedigree.Birth) parts.Add(Capitalize(PersonText.LinkLabel(v, false)));
        }
        else foreach (var (pedigree, guid) in new[] { (child.FromPartner1, family.Partner1Id), (child.FromPartner2, family.Partner2Id) })
            if (pedigree is { } p and not Pedigree.Birth && guid is { } id)
                parts.Add(Texts.Family.LinkOfPartner(Capitalize(PersonText.LinkLabel(p, false)), PersonText.Name(details.Person(id).Name)));
        if (child.IsUncertain) parts.Add(Texts.Family.UncertainLink);
        // The flag is returned as well as the text, so uncertainty can be shown even when no other
        // label exists.
        return (parts.Count > 0 ? string.Join(" · ", parts) : null, child.IsUncertain);
    }

    /// <summary>
    /// A parentage line has no couple, so it gets a parent role by sex; a couple gets a partner
    /// label, upper-cased.
    /// </summary>
    private static string Role(FamilyUnit family, Sex sex, Sex partnerSex, bool married, bool former) =>
        family.CoupleId is null
            ? sex switch { Sex.Male => Texts.Family.RoleFather, Sex.Female => Texts.Family.RoleMother, _ => Texts.Family.RoleParent }
            : PersonText.PartnerLabel(sex, partnerSex, married, former).ToUpperInvariant();

    /// <summary>The opposite sex; unknown stays unknown.</summary>
    private static Sex Opposite(Sex sex) => sex switch { Sex.Male => Sex.Female, Sex.Female => Sex.Male, _ => Sex.Unknown };

    private static NameParts? Parts(TreeDetails details, Guid? id) => id is { } g ? details.Person(g).Name : null;

    /// <summary>Upper-cases the first letter, for a role that leads a line.</summary>
    private static string Capitalize(string text) => text.Length == 0 ? text : char.ToUpperInvariant(text[0]) + text[1..];

    private void Show(Page page)
    {
        _family = page.Family;
        _record = page.Record;
        Key = page.Family.Key;
        Title = page.Title;
        Detail = page.Detail;
        Partner1 = page.Partner1;
        Partner2 = page.Partner2;
        RelatedFamilies = page.Related;
        Map.Invalidate();
        _ownEvents = page.Events;
        _nationalEvents = page.NationalEvents;
        _globalEvents = page.GlobalEvents;
        _ownHistory = page.OwnHistory;
        OwnHistoricalEventCount = page.OwnHistory.Count;
        NationalEventCount = page.NationalEvents.Count;
        GlobalEventCount = page.GlobalEvents.Count;
        // Counts are taken before the image and description settings are applied and the events
        // refreshed, which may read them.
        EventImageCount = page.Events.Sum(e => e.Row.Images?.Count ?? 0);
        EventDescriptionCount = page.Events.Count(e => e.Row.Description is { });
        ApplyEventImages();
        ApplyEventDescriptions();
        RefreshEvents();
        Notes = page.Notes;
        Children = page.Children;
        ChildOrder = page.ChildOrder;
        IsCouple = page.Record is not null;
        // Notes and the couple can be edited only when a dialog is available and the record exists
        // and is not locked; a parentage line has no record, so it is never editable.
        CanEditNotes = _showDialog is { } && page.Record is { Locked: false };
        CanEditCouple = CanEditNotes;
        CanAddChild = _showDialog is { };
        Notice = null;
        HasRecord = true;
        List.SetCurrent(page.Family.Key);
        ShowMedia(page);
        // The pane's family is set only when it differs, so an unchanged page does not reassign
        // it.
        if (_pane.Family != page.Family.Key)
            _pane.Family = page.Family.Key;
        // The recorded person is kept when it is still a partner of this family, with only its
        // title refreshed if needed; otherwise the pane moves to partner 1.
        if (_pane.RecordId is not { } recorded || !page.Family.HasPartner(recorded))
            _pane.ShowRecord(page.Family.Partner1Id, page.Title);
        else if (_pane.RecordTitle != page.Title)
            _pane.ShowRecord(recorded, page.Title);
    }

    private void Clear(string? notice = null)
    {
        _family = null;
        _record = null;
        Key = null;
        Title = "";
        Detail = null;
        Partner1 = Partner2 = null;
        RelatedFamilies = [];
        // Own history is emptied here but its count is not reset.
        _ownEvents = _nationalEvents = _globalEvents = _ownHistory = [];
        NationalEventCount = GlobalEventCount = EventImageCount = EventDescriptionCount = 0;
        Events = [];
        Notes = [];
        Children = [];
        ChildOrder = null;
        IsCouple = CanEditNotes = CanEditCouple = CanAddChild = false;
        Notice = notice;
        HasRecord = false;
        List.SetCurrent(null);
        Media.Clear();
    }

    /// <summary>
    /// Shows the couple's linked media with the couple's events, partners and children as link
    /// targets; a parentage line has no couple target.
    /// </summary>
    private void ShowMedia(Page page)
    {
        // Only a couple is a link target itself; a parentage line passes null.
        var couple = page.Family.CoupleId is { } id ? new MediaLinkTarget("couple", id) : null;
        Media.Show(
            couple,
            page.Title,
            [
                .. (page.Record?.Events ?? []).Select(e => new MediaLinkTarget("event", e.EventId)),
                .. page.Family.Partners.Concat(page.Family.Children.Select(c => c.PersonId)).Distinct()
                    .Select(p => new MediaLinkTarget("person", p))
            ],
            page.Record is { Locked: false });
    }

    private string NameOf(Guid id) =>
        _people.Find(id)?.Parts is { } name ? PersonText.Name(name) : Texts.Family.ThisPerson;
}
