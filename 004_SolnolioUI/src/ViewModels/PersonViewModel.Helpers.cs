using Solnolio.Core;
using Solnolio.Core.Records;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Places;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Avalonia.Media;
using System.ComponentModel;
using System.Net.Http;
using System.CodeDom.Compiler;
using System.Text.Json;
using Solnolio.Core.Dates;
using Solnolio.Core.History;
using Avalonia;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel
{
    /// <summary>This person's own life events that occurred and carry a readable,
    /// sortable date, oldest first — the timeline's points, each matched to its
    /// event row.</summary>
    private List<LifeTimelineEntry> LifeTimelineOf(
        PersonRecord record, List<PersonEventRow> rows)
    {
        // Indexing rows by the event's position assumes rows hold one row per event of
        // record.Events, in the same order. The pairing is made before filtering so each point
        // keeps its own row.
        var points = record.Events
            .Select((e, i) => (Event: e, Row: rows[i]))
            .Where(p => p.Event.IsPrincipal && p.Event.Occurred
                     && OverviewEvents.LifeTimelineTypes.Contains(p.Event.Type)
                     && p.Event.DateSort is not null && DateWords.IsReadable(p.Event.DateValue))
            .OrderBy(p => p.Event.DateSort)
            .ToList();
        // First and last are judged on the sorted, filtered list. With one point, that entry is
        // both first and last. With none, the timeline is empty.
        return points.Select((p, i) => new LifeTimelineEntry(
            p.Row,
            _dates.FormatYear(p.Event.DateValue, null) ?? "?",
            p.Event.TypeName,
            Join(p.Row.Date, p.Row.Place),
            i == 0, i == points.Count - 1)).ToList();
    }
    private static string CoupleWord(string type) => PersonFacts.CoupleWord(type);

    /// <summary>The people of an event as links, each after the first led in by "and";
    /// none when there are no people or more than two.</summary>
    private static IReadOnlyList<EventPersonLink> Links(IReadOnlyList<RecordPerson> people)
    {
        // Two people read as "A and B"; three or more would need a list form, so the event shows
        // no links at all.
        if (people.Count is > 2 or 0) return [];
        var links = new List<EventPersonLink>();
        links.AddRange(people.Select((p, i) => new EventPersonLink(
            p.Id, PersonText.Name(p.Name), i == 0 ? null : Person.LeadAnd)));
        return links;
    }

    private PersonEventRow HistoricalRow(LivedHistoricalEvent lived)
    {
        var item = lived.Event;
        // Every historical event is shown as either national or global; any scope other than
        // National counts as global.
        var national = item.Scope == HistoricalScope.National;
        // The date must be present, since .Value throws on an event with no date. The place, extra
        // text and all flags are left empty or false for a historical row.
        return new PersonEventRow(
            HistoricalText.RowId(item),
            item.Title,
            item.Description,
            _dates.Format(item.Date.Value, null),
            null,
            null,
            false,
            false,
            false,
            false,
            false)
        {
            IsNational = national,
            IsGlobal = !national,
            ScopeText = HistoricalText.Scope(lived, _places?.Style.Language ?? PlaceLanguage.Own),
            AgeText = HistoricalText.Age(lived)
        };
    }

    /// <summary>Recomputes <see cref="LifeAgeText"/> from the current record, when the
    /// layout shows ages.</summary>
    private void RefreshLifeAge() =>
        LifeAgeText = _record is { } record && _layout.ShowsAge
            ? PersonFacts.LifeAge(record, _today()) : null;

    /// <summary>A member's age at an event's date, when the date can be lived at all.
    /// <see langword="null"/> when the date is too vague to place the person in time.</summary>
    private static string? AgeAt(PersonRecord record, string? dateValue, string? datePhrase) =>
        PersonFacts.AgeAt(record, dateValue, datePhrase);

    /// <summary>The citation count as text.</summary>
    private static string Cited(int count, bool own) => PersonFacts.Cited(count, own);

    private RelativeRow Relative(TreeDetails details, Guid personId, string label, bool warning)
    {
        var info = details.Person(personId);
        return new RelativeRow(personId, PersonText.Name(info.Name), PersonText.Initials(info.Name),
            _text.Life(info), label, warning, info.Name,
            AvatarOf(details, personId, 64));
    }

    /// <summary>The parents' names together: one word or two joined by "and", three or more with
    /// a comma between all but the last — "Alpha, Beta and Gamma", not two "and"s.</summary>
    private static string FamilyText(TreeDetails details, IReadOnlyList<Guid> parents)
    {
        var names = parents.Select(p => PersonText.Name(details.Person(p).Name)).ToList();
        // One name is returned as is, none as an empty string. Four parents give "A, B, C" joined
        // to "D" by ListAnd, so there is only one "and".
        return names.Count <= 1
            ? string.Concat(names)
            : Person.ListAnd(string.Join(", ", names.Slice(0, names.Count - 1)), names[^1]);
    }

    private static string? SiblingLabel(FamilySibling sibling) => PersonFacts.SiblingLabel(sibling);

    /// <summary>The label for a parent's link, from its pedigree, status and citation count.</summary>
    private static string LinkLabel(Pedigree pedigree, LinkStatus status, int cited, bool parent) =>
        PersonFacts.LinkLabel(pedigree, status, cited, parent);

    /// <summary>How many citations back the link between this person and the given parent.</summary>
    private static int ParentLinkCitations(PersonRecord record, Guid parentId) =>
        PersonFacts.ParentLinkCitations(record, parentId);

    /// <summary>The task (or tasks) a research note answers, as one line.</summary>
    private static string? NoteTasks(PersonRecord record, NoteRecord note) =>
        (note.TaskIds.Select(id => record.Tasks.FirstOrDefault(t => t.Id == id)?.Title)
            .OfType<string>().ToList()) is { Count: > 0 } task
            ? Person.NoteForTasks(string.Join(" · ", task)) : null;

    private static string Join(params string?[] parts) => PersonFacts.Join(parts);

    /// <summary>A new pending token for a probe, cancelling the one it replaces.</summary>
    private static CancellationTokenSource Replace(ref CancellationTokenSource? current)
    {
        Cancel(ref current);
        // Assigns through the ref so the caller's field holds the new source. The one it replaces
        // has already been cancelled and dropped.
        return current = new CancellationTokenSource();
    }

    /// <summary>Stops whatever is in flight, for a probe about to be replaced or abandoned.</summary>
    private static void Cancel(ref CancellationTokenSource? current)
    {
        // Only signals cancellation; the source is not disposed here. The field is nulled so a
        // later Cancel or Replace does nothing to it again.
        current?.Cancel();
        current = null;
    }

    /// <summary>The online search panel, made on first use; it can start a research note
    /// and open the online searches section.</summary>
    public OnlineSearchPanelViewModel OnlineSearch => _onlineSearch ??= new OnlineSearchPanelViewModel(
        _database, _settings, _today, _datePreferences.Formatter,
        text => EditNoteAsync(null, new NotePrefill(text, "research", OnlineSearches.NoteTitle)),
        () => _pane.Section = AppSection.OnlineSearches);

    /// <summary>
    /// Sets the tab's own filter values with _settingTab raised, so the Show*Changed handlers can
    /// tell tab loading from a user change. It refreshes once at the end rather than once per flag.
    /// The event view is chosen before the rows are rebuilt, from whichever saved view belongs to
    /// this tab.
    /// </summary>
    partial void OnTabChanged(TreeChoice<PersonTab> value)
    {
        _pane.PersonTab = value.Value;
        EventView = SavedEventView == "timeline" ? EventViews[1] : EventViews[0];
        RefreshRows();
        _settingTab = true;
        ShowFamilyEvents = IsOverview ? _settings.OverviewShowsFamilyEvents : _settings.ShowFamilyEvents;
        ShowNationalEvents = IsOverview ? _settings.OverviewShowsNationalEvents : _settings.ShowNationalEvents;
        ShowGlobalEvents = IsOverview ? _settings.OverviewShowsGlobalEvents : _settings.ShowGlobalEvents;
        ShowOwnHistoricalEvents = IsOverview ? _settings.OverviewShowsOwnHistoricalEvents : _settings.ShowOwnHistoricalEvents;
        ShowEventImages = IsOverview ? _settings.OverviewShowsEventImages : _settings.ShowEventImages;
        ShowEventDescriptions = IsOverview ? _settings.OverviewShowsEventDescriptions : _settings.ShowEventDescriptions;
        _settingTab = false;
        RefreshEvents();
    }

    partial void OnEventViewChanged(EventViewChoice value)
    {
        var view = value.Value == PersonEventView.Timeline ? "timeline" : "table";
        // Skips the write when the value already matches the stored setting, as happens when
        // OnTabChanged restores the saved view.
        if (view == SavedEventView) return;
        if (IsOverview)
            _settings.OverviewEventView = view;
        else
            _settings.EventView = view;
    }

    partial void OnShowRelationshipsChanged(bool value)
    {
        // Before the panels are read from settings, setting these properties would overwrite the
        // stored choice with a default. So nothing is saved until then.
        if (_panelsRead)
        {
            _settings.ShowRelationships = value;
            _pane.RememberPanel(PagePanel.Right, value);
        }
    }

    /// <summary>
    /// A change to narrow or wide layout closes the overlay, so it never stays open across a layout
    /// switch.
    /// </summary>
    partial void OnIsNarrowChanged(bool value) => IsRelationshipsOverlayOpen = false;

    partial void OnIsRelationshipsOverlayOpenChanged(bool value)
    {
        // Only one overlay can be open at a time; opening this one closes the people overlay.
        if (value) IsPeopleOverlayOpen = false;
    }

    partial void OnShowPeopleChanged(bool value)
    {
        if (_panelsRead)
        {
            _settings.ShowPeople = value;
            _pane.RememberPanel(PagePanel.Left, value);
        }
    }

    partial void OnIsPeopleNarrowChanged(bool value) => IsPeopleOverlayOpen = false;

    partial void OnIsPeopleOverlayOpenChanged(bool value)
    {
        // This mirrors the rule for the relationships overlay: opening the people overlay closes
        // it.
        if (value) IsRelationshipsOverlayOpen = false;
    }

    partial void OnPeopleWidthChanged(double value) => _settings.PeopleWidth = value;

    partial void OnRelationshipsWidthChanged(double value) => _settings.RelationshipsWidth = value;

    /// <summary>
    /// Overview and the other tabs keep separate filter settings, picked by IsOverview at the time
    /// of the change.
    /// </summary>
    partial void OnShowFamilyEventsChanged(bool value)
    {
        if (IsOverview)
            _settings.OverviewShowsFamilyEvents = value;
        else
            _settings.ShowFamilyEvents = value;
        // This runs on every change, including each flag set while a tab loads.
        RefreshEvents();
    }

    partial void OnShowNationalEventsChanged(bool value)
    {
        if (IsOverview)
            _settings.OverviewShowsNationalEvents = value;
        else
            _settings.ShowNationalEvents = value;
        RefreshEvents();
    }

    partial void OnShowGlobalEventsChanged(bool value)
    {
        if (IsOverview)
            _settings.OverviewShowsGlobalEvents = value;
        else
            _settings.ShowGlobalEvents = value;
        RefreshEvents();
    }

    partial void OnShowOwnHistoricalEventsChanged(bool value)
    {
        if (IsOverview)
            _settings.OverviewShowsOwnHistoricalEvents = value;
        else
            _settings.ShowOwnHistoricalEvents = value;
        RefreshEvents();
    }

    partial void OnShowEventImagesChanged(bool value)
    {
        if (IsOverview)
            _settings.OverviewShowsEventImages = value;
        else
            _settings.ShowEventImages = value;
        // Images are only shown or hidden here, not rebuilt, so the event list is not refreshed.
        ApplyEventImages();
    }

    partial void OnShowEventDescriptionsChanged(bool value)
    {
        if (IsOverview)
            _settings.OverviewShowsEventDescriptions = value;
        else
            _settings.ShowEventDescriptions = value;
        ApplyEventDescriptions();
    }

    partial void OnShowSuggestionsChanged(bool value) => _settings.ShowResearchSuggestions = value;

    partial void OnShowOthersEventsOnOverviewChanged(bool value)
    {
        // A single setting, used only on the overview, with no per-tab variant.
        _settings.OverviewShowsOthersEvents = value;
        RefreshEvents();
    }
}
