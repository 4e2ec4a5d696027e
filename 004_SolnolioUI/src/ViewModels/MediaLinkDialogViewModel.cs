using System.Collections.ObjectModel;
using System.Globalization;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.Graph.Layout;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Picks the persons, events, sources and citations that media items get linked
/// to.</summary>
public sealed partial class MediaLinkDialogViewModel : DialogViewModel
{
    private readonly IDatabaseService _database;
    private readonly Action<Action> _onUiThread;
    private readonly DateFormatter _dates;

    // The catalogue sources, filtered locally once loaded.
    private IReadOnlyList<SourceListEntry>? _sources;
    // The picked person's events, each with its kind.
    private IReadOnlyList<(string Type, MediaLinkChoice Choice)> _allEvents = Array.Empty<(string, MediaLinkChoice)>();

    private bool _linkedPersonPicked;
    /// <summary>
    /// One counter serves both event loads and citation loads. Picking a person or a source bumps
    /// it, so a slower earlier load finds its number stale and drops its result.
    /// </summary>
    private int _version;

    public MediaLinkDialogViewModel(
        IDatabaseService database,
        Action<Action> onUiThread,
        int count,
        DateFormatter? dates = null,
        IReadOnlyList<Guid>? mediaIds = null)
    {
        _database = database;
        _onUiThread = onUiThread;
        _dates = dates ?? new DateFormatter();
        Count = count;
        PersonSearch = new PersonSearchViewModel(database, onUiThread, person => ChoosePerson(person));
        SelectedKind = Kinds[0];
        Chosen.CollectionChanged += (_, _) =>
        {
            OnPropertyChanged(nameof(HasChosen));
            ConfirmCommand.NotifyCanExecuteChanged();
        };
        // Without media ids there are no already-linked persons to offer. The load is started
        // without being awaited.
        if (mediaIds is { Count: > 0 })
        {
            _ = LoadLinkedPersonsAsync(mediaIds);
        }
    }

    public int Count { get; }
    public override bool IsResizable => true;
    public IReadOnlyList<MediaChoice> Kinds { get; } =
    [
        new("person", Texts.Common.Person),
        new("event", Texts.Common.Event),
        new("source", Texts.Common.Source),
        new("citation", Texts.Common.Citation),
    ];
    /// <summary>Searches for the person to link to, or for the person whose event to link
    /// to.</summary>
    public PersonSearchViewModel PersonSearch { get; }
    public ObservableCollection<MediaLinkChosen> Chosen { get; } = new();

    [ObservableProperty, NotifyPropertyChangedFor(
        nameof(IsPerson), nameof(IsEvent), nameof(IsSource), nameof(IsCitation),
        nameof(NeedsPerson), nameof(NeedsSource),
        nameof(ShowsPersonPicker), nameof(ShowsPerson), nameof(ShowsSourcePicker), nameof(ShowsSource),
        nameof(ShowsLinkedPersons), nameof(ShowsEventTypes))]
    public partial MediaChoice SelectedKind { get; set; }

    public bool IsPerson => SelectedKind.Id == "person";
    public bool IsEvent => SelectedKind.Id == "event";
    public bool IsSource => SelectedKind.Id == "source";
    public bool IsCitation => SelectedKind.Id == "citation";
    public bool NeedsPerson => IsPerson || IsEvent;
    public bool NeedsSource => IsSource || IsCitation;
    public bool HasChosen => Chosen.Count > 0;

    public IReadOnlyList<MediaLinkTarget> Targets => [.. Chosen.Select(c => c.Target)];

    public string TargetText
    {
        get
        {
            var names = Chosen.Select(c => c.Text).ToList();
            // Up to 3 names are all listed, the last joined by "and". With 5 names, the first 2
            // are shown and then "3 others".
            return names.Count switch
            {
                0 => "",
                1 => names[0],
                <= 3 => Texts.MediaDialogs.TargetsAnd(
                    string.Join(", ", names[..^1]), names[^1]),
                _ => Texts.MediaDialogs.TargetsAndOthers(
                    string.Join(", ", names[..2]), names.Count - 2),
            };
        }
    }

    // -------- the things to link to --------
    private readonly PersonText _text = new();

    private void Toggle(MediaLinkTarget target, string text, NameParts? parts = null)
    {
        var existing = Chosen.FirstOrDefault(c => c.Target == target);
        if (existing is not null)
        {
            Chosen.Remove(existing);
        }
        else
        {
            // Every target's EntityType has to be one of the ids in Kinds, or First throws.
            var row = new MediaLinkChosen(target, Kinds.First(k => k.Id == target.EntityType).Name, text, parts);
            // A row can remove itself, for example through its own remove button. The marks are
            // then refreshed, because Toggle is not involved.
            row.Removed += (_, _) =>
            {
                Chosen.Remove(row);
                MarkChosen();
            };
            Chosen.Add(row);
        }
        MarkChosen();
    }

    private void MarkChosen()
    {
        // Chosen marks come from the targets, not from the rows. A choice rebuilt after a reload
        // is still marked when its target was picked earlier.
        var chosen = Chosen.Select(c => c.Target).ToHashSet();
        // Chosen persons have no choice list here; only events, sources and citations are marked.
        foreach (var choice in _allEvents.Select(e => e.Choice)
            .Concat(Sources).Concat(Citations))
        {
            choice.IsChosen = chosen.Contains(choice.Target);
        }
    }

    /// <summary>
    /// Confirm is possible only once at least one target has been chosen. The handler on Chosen
    /// re-evaluates this on every change.
    /// </summary>
    protected override bool CanConfirm() => Chosen.Count > 0;

    // -------- a person to link an event to --------
    /// <summary>The person whose events are listed; their events load once one is
    /// picked.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(
        nameof(HasPerson), nameof(ShowsPersonPicker), nameof(ShowsPerson), nameof(ShowsLinkedPersons),
        nameof(ShowsEventTypes))]
    public partial PersonOption? Person { get; private set; }

    public bool HasPerson => Person is not null;

    /// <summary>Shown for persons, and for events until their person is picked.</summary>
    public bool ShowsPersonPicker => IsPerson || (IsEvent && !HasPerson);
    public bool ShowsPerson => IsEvent && HasPerson;

    [RelayCommand]
    private void PickLinkedPerson(PersonOption person)
    {
        if (person is not null)
        {
            ChoosePerson(person);
        }
    }

    [RelayCommand]
    private void ChangePerson()
    {
        Person = null;
        SetEvents([]);
        EventsNotice = null;
    }

    /// <summary>A person got picked, either from those the media is already linked to or by
    /// searching for one.</summary>
    private void ChoosePerson(PersonOption person)
    {
        // linking to persons: the pick is a target itself
        if (IsPerson)
        {
            Toggle(new MediaLinkTarget("person", person.Id), person.Name, person.Parts);
        }
        // Picking the person already shown keeps their loaded events and the kind shown. In person
        // mode the toggle above still ran first, so a second pick of the same person unchooses
        // them.
        if (Person?.Id == person.Id)
        {
            return;
        }
        Person = person;
        SetEvents([]);
        EventsNotice = null;
        var id = person.Id;
        // The version is taken before the load starts. A reply that arrives after another pick
        // then finds it stale.
        var version = ++_version;
        _ = LoadEventsAsync(id, version);
    }

    /// <summary>The persons the media is already linked to, the most often linked first;
    /// offered when picking whose event to link to.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsLinkedPersons))]
    public partial IReadOnlyList<PersonOption> LinkedPersons { get; private set; } = [];

    public bool ShowsLinkedPersons => IsEvent && !HasPerson && LinkedPersons.Count > 0;
    public string LinkedPersonsHeading => Texts.MediaDialogs.AlreadyLinkedTo(Count);

    [ObservableProperty]
    public partial IReadOnlyList<MediaLinkChoice> Events { get; private set; } = [];

    /// <summary>The kinds of event the picked person has, to narrow their events by; the first
    /// shows them all.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsEventTypes))]
    public partial IReadOnlyList<MediaChoice> EventTypes { get; private set; } = [];

    /// <summary>The kind shown; the first of the list, with an empty id, shows everything.</summary>
    [ObservableProperty]
    public partial MediaChoice SelectedEventType { get; set; }

    /// <summary>Only here, and only where there is more than one kind to pick between: a person
    /// with a single kind of event has nothing to narrow.</summary>
    public bool ShowsEventTypes => ShowsPerson && EventTypes.Count > 2;

    [ObservableProperty]
    public partial string? EventsNotice { get; private set; }

    private void SetEvents(
        IReadOnlyList<(string Type, MediaLinkChoice Choice)> events,
        IReadOnlyList<MediaChoice>? types = null)
    {
        _allEvents = events;
        var kept = SelectedEventType?.Id;
        // The list of kinds is empty when there are no events, and otherwise starts with the "all"
        // entry. For example, a person with a birth and a death gets 3 entries.
        EventTypes = events.Count == 0
            ? []
            :
            [
                new("", Texts.MediaDialogs.AllEventTypes),
                .. types ?? [],
            ];
        // The kind shown is kept when the new person has it too; otherwise everything shows.
        var type = EventTypes.FirstOrDefault(t => t.Id == kept && t.Id.Length > 0)
            ?? EventTypes.FirstOrDefault();
        // Setting an equal value raises no change, so OnSelectedEventTypeChanged would not run.
        if (type == SelectedEventType)
        {
            // an unchanged value raises no change, so the list is filtered here
            FilterEvents();
        }
        else
        {
            SelectedEventType = type;
        }
    }

    private void FilterEvents()
    {
        var type = SelectedEventType?.Id;
        Events = [.. _allEvents.Where(e => string.IsNullOrEmpty(type) || e.Type == type).Select(e => e.Choice)];
        // Events, Sources and Citations build fresh choice objects each time, so their chosen
        // marks are set again after every rebuild.
        MarkChosen();
    }

    /// <summary>With a single person the media is already linked to, that person is picked for
    /// an event at once, the first time only.</summary>
    private void PickOnlyLinkedPerson()
    {
        if (IsEvent && !HasPerson && !_linkedPersonPicked)
        {
            var persons = LinkedPersons;
            if (persons is { Count: 1 })
            {
                // The flag is set before picking. A later ChangePerson back to no person therefore
                // does not pick the same person again when the dialog returns to events.
                _linkedPersonPicked = true;
                ChoosePerson(persons[0]);
            }
        }
    }

    private async Task LoadLinkedPersonsAsync(IReadOnlyList<Guid> mediaIds)
    {
        try
        {
            // Who is tagged in these items; a person tagged in more of them goes first.
            var counts = new Dictionary<Guid, int>();
            // Only the first 20 items are read, so a larger selection costs at most 20 reads. A
            // person tagged only in later items is not offered.
            foreach (var id in mediaIds.Take(20))
            {
                foreach (var person in (await _database.ReadMediaItemAsync(id).ConfigureAwait(false))?.Links
                    .Where(l => l.EntityType is "person" or "event" or "couple")
                    .SelectMany(l => l.Persons ?? [])
                    .Distinct() ?? [])
                {
                    counts[person] = counts.GetValueOrDefault(person) + 1;
                }
            }
            // With nobody tagged, LinkedPersons stays empty and the linked-persons list is not
            // shown.
            if (counts.Count == 0)
            {
                return;
            }
            // Persons are ordered by how many of the first 20 items tag them, most first. Ties
            // keep the order in which each person was first met in those items.
            var ids = counts.Select((c, i) => (c.Key, c.Value, i))
                .OrderByDescending(c => c.Value).ThenBy(c => c.i).Select(c => c.Key).ToList();
            var details = await _database.ReadTreeDetailsAsync(new TreeDetailsRequest(ids, [])).ConfigureAwait(false);
            var graph = _database.Graph;
            var options = ids.Select(id => (id, details.Person(id))).Select(p => new PersonOption(
                p.id, PersonText.Name(p.Item2.Name), _text.Life(p.Item2),
                PersonText.SexCode(graph?.SexOf(p.id)),
                p.Item2.Name)).ToList();
            // Both the list and the automatic pick are set on the UI thread, where the rest of the
            // dialog state lives.
            _onUiThread(() =>
            {
                LinkedPersons = options;
                // The linked persons may arrive while the event kind is already selected. In that
                // case the only one is picked here; otherwise OnSelectedKindChanged does it later.
                PickOnlyLinkedPerson();
            });
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            // without them the search still works
        }
    }

    [RelayCommand]
    private void PickEvent(MediaLinkChoice choice)
    {
        if (choice is not null)
        {
            Toggle(choice.Target, choice.Name ?? choice.Text);
        }
    }

    /// <summary>The principal events of one person, dated ones first by date, then by kind; and
    /// the kinds among them.</summary>
    private async Task LoadEventsAsync(Guid personId, int version)
    {
        try
        {
            var detail = await _database.ReadPersonAsync(personId).ConfigureAwait(false);
            var events = detail.Events
                .Where(e => e.IsPrincipal)
                .OrderBy(e => !e.DateSort.HasValue).ThenBy(e => e.DateSort)
                .ThenBy(e => e.TypeOrder)
                .ToList();
            var personName = PersonText.Name(detail.PreferredName?.Parts ?? new NameParts());
            var choices = events
                .Select(e => (e.Type, new MediaLinkChoice(
                    "event", e.Id, EventText(e), e.Place, EventName(e, personName))))
                .ToList();
            // each kind once, in the kinds' own order
            var types = events.OrderBy(e => e.TypeOrder)
                .ThenBy(e => e.TypeName, StringComparer.CurrentCultureIgnoreCase)
                .DistinctBy(e => e.Type)
                .Select(e => new MediaChoice(e.Type, e.TypeName))
                .ToList();
            _onUiThread(() =>
            {
                // A newer person or source was picked while this load ran, so this result belongs
                // to an earlier pick and is dropped.
                if (version != _version)
                {
                    return;
                }
                SetEvents(choices, types);
                // A notice is shown when the person has no principal events, and cleared after a
                // load that found some.
                EventsNotice = events.Count == 0 ? Texts.MediaDialogs.NoEvents : null;
            });
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version == _version)
                {
                    EventsNotice = ex.Message;
                }
            });
        }
    }

    /// <summary>The event named by its kind and whose it is, with the partner's name where there
    /// is one.</summary>
    private static string EventName(PersonEventRecord e, string person) =>
        Texts.Sources.FactEventOf(e.TypeName, e.Partner is { } partner
            ? Texts.Sources.NamesAnd(person, PersonText.Name(partner.Name))
            : person);

    /// <summary>What the event reads as: its date, or, with none, who it was with, falling
    /// back to the bare kind.</summary>
    private string EventText(PersonEventRecord e)
    {
        var date = _dates.Format(e.DateValue, e.DatePhrase);
        // A partner's name comes before the bare date. A dated partner event shows both; an
        // undated one shows only the partner.
        return e.Partner is { } partner && date is not null
            ? Texts.MediaDialogs.EventWithDate(e.TypeName, PersonText.Name(partner.Name), date)
            : e.Partner is { } partner2 ? Texts.MediaDialogs.EventWith(e.TypeName, PersonText.Name(partner2.Name))
            : date is not null ? Texts.MediaDialogs.EventDate(e.TypeName, date)
            : e.TypeName;
    }

    // -------- a source to link to --------
    [ObservableProperty]
    public partial string SourceText { get; set; } = "";

    [ObservableProperty]
    public partial IReadOnlyList<MediaLinkChoice> Sources { get; private set; } = [];

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSource), nameof(ShowsSourcePicker), nameof(ShowsSource))]
    public partial MediaLinkChoice? Source { get; private set; }

    public bool HasSource => Source is not null;

    public bool ShowsSourcePicker => IsSource || (IsCitation && !HasSource);
    public bool ShowsSource => IsCitation && HasSource;

    [ObservableProperty]
    public partial IReadOnlyList<MediaLinkChoice> Citations { get; private set; } = [];

    [ObservableProperty]
    public partial string? SourcesNotice { get; private set; }

    [RelayCommand]
    private void PickSource(MediaLinkChoice choice)
    {
        if (choice is null)
        {
            return;
        }
        // In citation mode, picking a source only opens its citations, and it is not a target
        // itself. In source mode, the pick toggles the source as a target.
        if (IsCitation)
        {
            Source = choice;
        }
        else
        {
            Toggle(choice.Target, choice.Text);
        }
    }

    [RelayCommand]
    private void PickCitation(MediaLinkChoice choice)
    {
        if (choice is not null)
        {
            // A citation's display name includes its source's title, taken from the source open at
            // the time of the pick.
            Toggle(choice.Target, Texts.Sources.CitationName(Source?.Text, choice.Text));
        }
    }

    [RelayCommand]
    private void ChangeSource() => Source = null;

    /// <summary>The catalogue once, filtered locally.</summary>
    private async Task LoadSourcesAsync()
    {
        try
        {
            var catalog = await _database.ReadSourcesAsync().ConfigureAwait(false);
            _onUiThread(() =>
            {
                _sources = catalog.Sources;
                FilterSources();
            });
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() => SourcesNotice = ex.Message);
        }
    }

    private void FilterSources()
    {
        if (_sources is null)
        {
            return;
        }
        // Every word has to turn up in the title, the abbreviation or the author.
        var words = SourceText.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // Matching ignores case and diacritics in the current culture. At most 100 sources are
        // listed, ordered by title.
        Sources = [.. _sources.Where(s => words.All(w => new[] { s.Title, s.Abbreviation, s.Author }
            .Any(f => f is not null && CultureInfo.CurrentCulture.CompareInfo.IndexOf(
                f, w, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0)))
            .OrderBy(s => s.Title, StringComparer.CurrentCultureIgnoreCase)
            .Take(100)
            .Select(s => new MediaLinkChoice("source", s.Id, s.Title, s.Author))];
        MarkChosen();
        // An empty catalogue and a search with no match give different notices.
        SourcesNotice = _sources.Count == 0
            ? Texts.MediaDialogs.NoSourcesYet
            : Sources.Count == 0 ? Texts.MediaDialogs.NoSourceMatches : null;
    }

    private async Task LoadCitationsAsync(Guid sourceId, int version)
    {
        try
        {
            var citations = await _database.ReadSourceCitationsAsync(sourceId).ConfigureAwait(false);
            var choices = citations.Select(c => new MediaLinkChoice(
                "citation", c.Id,
                c.Page ?? Texts.MediaDialogs.NoPage,
                _dates.Format(c.DateValue, c.DatePhrase)))
                .ToList();
            _onUiThread(() =>
            {
                // A newer person or source was picked while these citations loaded, so they are
                // dropped.
                if (version != _version)
                {
                    return;
                }
                Citations = choices;
                MarkChosen();
            });
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            _onUiThread(() =>
            {
                if (version == _version)
                {
                    SourcesNotice = ex.Message;
                }
            });
        }
    }

    partial void OnSelectedKindChanged(MediaChoice value)
    {
        // The catalogue is loaded only once, the first time a source or citation kind is chosen,
        // and then filtered locally on each keystroke.
        if (NeedsSource && _sources is null)
        {
            _ = LoadSourcesAsync();
        }
        PersonSearch.Placeholder = IsEvent
            ? Texts.MediaDialogs.WhoseEvent : Texts.MediaDialogs.TypeAName;
        PickOnlyLinkedPerson();
    }

    partial void OnSelectedEventTypeChanged(MediaChoice value) => FilterEvents();

    partial void OnSourceTextChanged(string value) => FilterSources();

    partial void OnSourceChanged(MediaLinkChoice? value)
    {
        // The previous source's citations are cleared at once, so they never show under the newly
        // picked source.
        Citations = [];
        if (value is not null)
        {
            var id = value.Id;
            var version = ++_version;
            _ = LoadCitationsAsync(id, version);
        }
    }
}
