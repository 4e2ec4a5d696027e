using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Records;
using Solnolio.Core.Settings;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The right-hand panel of the online-search screen: a search chooser, which of the
/// person's facts to send, and the filled-in lines.</summary>
public sealed partial class OnlineSearchPanelViewModel : ViewModelBase
{
    private readonly IDatabaseService _database;
    private readonly PersonPageSettings _settings;
    private readonly Func<DateOnly> _today;
    private readonly DateFormatter _dates;
    private readonly Func<string, Task<bool>> _note;
    private readonly Action _manage;
    private readonly Dictionary<OnlineSearchFactKind, int> _chosen = new();
    private Guid? _personId;
    private OnlineSearchPerson? _person;
    private bool _living;
    private bool _private;
    private bool _ticking;

    public OnlineSearchPanelViewModel(
        IDatabaseService database,
        PersonPageSettings settings,
        Func<DateOnly> today,
        DateFormatter dates,
        Func<string, Task<bool>> note,
        Action manage)
    {
        _database = database;
        _settings = settings;
        _today = today;
        _dates = dates;
        _note = note;
        _manage = manage;
    }

    /// <summary>The searches offered in the menu.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasSearches))]
    public partial IReadOnlyList<OnlineSearch> Searches { get; private set; } = Array.Empty<OnlineSearch>();

    /// <summary>Whether there is anything to pick from.</summary>
    public bool HasSearches => Searches.Count > 0;

    /// <summary>The chosen search.</summary>
    [ObservableProperty]
    public partial OnlineSearch? SelectedSearch { get; set; }

    /// <summary>The kinds of fact the person has more than one of, to choose among.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasChoices))]
    public partial IReadOnlyList<OnlineSearchChoiceGroup> Choices { get; private set; } = Array.Empty<OnlineSearchChoiceGroup>();

    /// <summary>Whether there is a choice to make.</summary>
    public bool HasChoices => Choices.Count > 0;

    /// <summary>The blanks the template asks for, one row per blank.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<OnlineSearchValueRow> Rows { get; private set; } = Array.Empty<OnlineSearchValueRow>();

    /// <summary>Why this search does not suit this person, when it does not.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasWarning))]
    public partial string? Warning { get; private set; }

    /// <summary>Whether there is a warning to show.</summary>
    public bool HasWarning => Warning != null;

    /// <summary>Whether the search opens a web address and at least one of the person's
    /// facts is being sent.</summary>
    public bool CanSearch => SelectedSearch is { } search
        && OnlineSearchTemplate.IsWebAddress(search.Template)
        && Rows.Any(r => r.IsPersonFact && !string.IsNullOrWhiteSpace(r.Sent));

    /// <summary>The line last opened, offered for the log.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNoteOffer))]
    public partial OnlineSearchNoteOffer? NoteOffer { get; private set; }

    /// <summary>Whether there is a line to offer for the log.</summary>
    public bool HasNoteOffer => NoteOffer != null;

    /// <summary>Open for a person. Another person starts over; the same person keeps their
    /// choices and the line offered for the log.</summary>
    public void Show(Guid personId, OnlineSearchPerson person, bool living, bool isPrivate)
    {
        // The choices are positions into this person's facts, so they mean nothing for someone
        // else and are dropped.
        if (_personId != personId)
        {
            _chosen.Clear();
            NoteOffer = null;
            Rows = Array.Empty<OnlineSearchValueRow>();
        }
        _personId = personId;
        _person = person;
        _living = living;
        _private = isPrivate;
        Rebuild();
    }

    /// <summary>Nothing open on it — returning to this person later should show them again
    /// rather than a stale line.</summary>
    public void Clear()
    {
        _personId = null;
        _person = null;
        _chosen.Clear();
        NoteOffer = null;
        Choices = Array.Empty<OnlineSearchChoiceGroup>();
        Rows = Array.Empty<OnlineSearchValueRow>();
        Warning = null;
        OnPropertyChanged(nameof(CanSearch));
    }

    /// <summary>Fetches the saved searches. Failing to read them leaves the list as it was.</summary>
    public async Task LoadSearchesAsync()
    {
        IReadOnlyList<OnlineSearch> all;
        try
        {
            all = await _database.ReadOnlineSearchesAsync();
        }
        catch (Exception exception) when (exception is InvalidOperationException or System.IO.IOException)
        {
            return;
        }
        // Prefer what is selected now and fall back to the last search saved in settings. If
        // neither is still on the menu, take the first entry, or null when the menu is empty.
        var previous = SelectedSearch?.Key ?? _settings.LastOnlineSearch;
        Searches = OnlineSearchRules.ForMenu(all, _settings.LastOnlineSearch);
        // Setting this runs OnSelectedSearchChanged, which saves the key and rebuilds the rows.
        SelectedSearch = Searches.FirstOrDefault(s => s.Key == previous) ?? Searches.FirstOrDefault();
    }

    /// <summary>The line to open: the template with the blanks filled, which is also offered
    /// for the log. Null when there is nothing to search with or the filled line is not a
    /// web address.</summary>
    public string? Address()
    {
        if (!CanSearch || SelectedSearch is not { } selected)
        {
            return null;
        }
        var template = selected.Template;
        var line = OnlineSearchTemplate.Fill(template,
            [.. Rows.Select(r => r.Sent)], selected.Encoding);
        // The template passed IsWebAddress, but the filled-in text can still fail to parse, and
        // then nothing is opened or offered.
        if (WebLinks.WebAddress(line) == null)
        {
            return null;
        }
        // Only blanks that actually sent something are listed in the note.
        var details = OnlineSearchText.Details(
            Rows.Where(r => !string.IsNullOrEmpty(r.Sent))
                .Select(r => new OnlineSearchSent(r.Blank.Label, r.Sent)));
        // The offer is replaced on every opening, so the log always describes the last line
        // opened.
        NoteOffer = new OnlineSearchNoteOffer(selected.Name, PersonName(), details, line);
        return line;
    }

    [RelayCommand]
    private void Manage() => _manage();

    /// <summary>Closes the note box without anything reaching the log.</summary>
    [RelayCommand]
    private void DismissNote() => NoteOffer = null;

    [RelayCommand]
    private Task NothingFound() => NoteAsync(found: false);

    [RelayCommand]
    private Task Found() => NoteAsync(found: true);

    /// <summary>Writes the line into the log with today's date. The offer is cleared only
    /// once it is saved, so a write that fails leaves it standing to be tried again.</summary>
    private async Task NoteAsync(bool found)
    {
        if (NoteOffer is not { } offer)
        {
            return;
        }
        // Build a date the formatter can read, such as a 3 March date becoming "3 MAR 2025" in any
        // culture. If the formatter returns null, the raw text is shown.
        var date = _today().ToString("d MMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant();
        var shown = _dates.Format(date, null) ?? date;
        var text = found
            ? Texts.OnlineSearches.NoteFound(offer.Site, shown, offer.Person, offer.Sent, offer.Address)
            : Texts.OnlineSearches.NoteNothingFound(offer.Site, shown, offer.Person, offer.Sent, offer.Address);
        // The offer is kept whenever the note callback reports false.
        if (await _note(text))
        {
            NoteOffer = null;
        }
    }

    /// <summary>Recomputes the blanks the template wants, the choices among repeated facts
    /// and the warning. Called whenever the search, the person or a choice changes.</summary>
    private void Rebuild()
    {
        // Detach from the old groups and rows before new ones are built. Otherwise a stale row or
        // group could still fire and call Rebuild against lists that are no longer shown.
        foreach (var group in Choices)
        {
            group.Changed -= OnChoiceChanged;
        }
        foreach (var row in Rows)
        {
            row.Changed -= OnRowChanged;
        }
        if (SelectedSearch is not { } selected || _person == null)
        {
            Choices = Array.Empty<OnlineSearchChoiceGroup>();
            Rows = Array.Empty<OnlineSearchValueRow>();
            Warning = null;
            OnPropertyChanged(nameof(CanSearch));
            return;
        }
        var person = _person;
        var blanks = OnlineSearchTemplate.Blanks(selected.Template,
            Facts(person), selected.YearMargin, selected.Encoding);

        // One chooser per kind of fact the template asks for that the person has more
        // than one of.
        var kinds = blanks.Select(b => OnlineSearchFields.KindOf(b.Token.Key))
            .OfType<OnlineSearchFactKind>().Distinct().Order().ToList();
        // Groups exist only for kinds with two or more facts. A kind never chosen reads as 0 from
        // _chosen, the first of that kind.
        Choices = [.. kinds.Where(k => person.Count(k) > 1)
            .Select(k => new OnlineSearchChoiceGroup(k, Options(person, k), _chosen.GetValueOrDefault(k)))];
        foreach (var group in Choices)
        {
            group.Changed += OnChoiceChanged;
        }

        // Blanks left out of this search before start unticked.
        var leftOut = _settings.OnlineSearchLeftOut.GetValueOrDefault(selected.Key) ?? new List<string>();
        // Keep the outgoing rows so their typed values can be compared before Rows is replaced.
        var rows = Rows;
        var lines = blanks.Select(b => new OnlineSearchValueRow(b, !leftOut.Contains(b.Token.Key))).ToList();

        // The same blanks as before keep what was typed into them.
        if (rows.Count == lines.Count)
        {
            for (var i = 0; i < lines.Count; i++)
            {
                if (rows[i].Blank.Token.ToString() == lines[i].Blank.Token.ToString()
                    && rows[i].Blank.Value == lines[i].Blank.Value)
                {
                    lines[i].Value = rows[i].Value;
                }
            }
        }
        foreach (var row in lines)
        {
            row.Changed += OnRowChanged;
        }
        Rows = lines;

        var name = PersonName();
        // A living person's warning takes precedence over the private one.
        Warning = _living ? Texts.OnlineSearches.LivingWarning(name, selected.Name)
            : _private ? Texts.OnlineSearches.PrivateWarning(name, selected.Name)
            : null;
        OnPropertyChanged(nameof(CanSearch));
    }

    /// <summary>The person as the facts are read, with every repeated one at its chosen value.</summary>
    private OnlineSearchFacts Facts(OnlineSearchPerson person) => person.Facts(_chosen);

    /// <summary>The name to be about, out of the facts as read.</summary>
    private string PersonName()
    {
        if (_person is not { } person)
        {
            // With no person open, the name is empty.
            return "";
        }
        return PersonText.Name(Facts(person).Name);
    }

    /// <summary>A group changed its option: remember it and refill.</summary>
    private void OnChoiceChanged(object? sender, EventArgs e)
    {
        if (sender is OnlineSearchChoiceGroup group)
        {
            // Store the position before rebuilding, since Rebuild reads the facts through _chosen.
            _chosen[group.Kind] = group.Selected.Value;
            Rebuild();
        }
    }

    /// <summary>A row changed: a moved tick is remembered for this search and the same
    /// blank elsewhere follows it.</summary>
    private void OnRowChanged(object? sender, EventArgs e)
    {
        // Rows without a tick have no left-out state, but their typed value can still change
        // CanSearch.
        if (sender is not OnlineSearchValueRow row || !row.CanTick)
        {
            OnPropertyChanged(nameof(CanSearch));
            return;
        }
        var selected = SelectedSearch;
        // Twin rows being synced by this handler only refresh CanSearch.
        if (selected == null || _ticking)
        {
            OnPropertyChanged(nameof(CanSearch));
            return;
        }
        var leftOut = _settings.OnlineSearchLeftOut.GetValueOrDefault(selected.Key) ?? new List<string>();
        // An unticked blank is remembered as left out of this search; ticking it again
        // forgets that.
        var key = row.Blank.Token.Key;
        // "cleared" means the left-out list actually changes. When ticking, that is true only if
        // the key was in the list. When unticking, it is true only if the key was not already
        // there, so it is never added twice.
        var cleared = row.IsChecked ? leftOut.Remove(key) : !leftOut.Contains(key);
        if (!row.IsChecked & cleared)
        {
            leftOut.Add(key);
        }
        // Settings and the twin rows are touched only on a real change. A repeated event with the
        // same tick leaves them alone.
        if (cleared)
        {
            // An empty list is dropped rather than stored, so a search with nothing left out has
            // no entry in the settings.
            if (leftOut.Count == 0)
            {
                _settings.OnlineSearchLeftOut.Remove(selected.Key);
            }
            else
            {
                _settings.OnlineSearchLeftOut[selected.Key] = leftOut;
            }
            // The flag stops the loop below from re-entering this handler. Each ticked twin raises
            // Changed, and without the flag it would touch the left-out list again and cascade
            // across rows.
            _ticking = true;
            foreach (var other in Rows.Where(r => !ReferenceEquals(r, row) && r.CanTick && r.Blank.Token.Key == key))
            {
                other.IsChecked = row.IsChecked;
            }
            _ticking = false;
        }
        OnPropertyChanged(nameof(CanSearch));
    }

    /// <summary>The text for each of the person's facts of a kind — events by what, when
    /// and where, people and names by their printed form.</summary>
    private IReadOnlyList<TreeChoice<int>> Options(OnlineSearchPerson person, OnlineSearchFactKind kind)
    {
        IEnumerable<string> texts = kind switch
        {
            OnlineSearchFactKind.Name => person.Names.Select(n =>
                PersonText.Name(n.Parts) is { Length: > 0 } display ? display : n.Text ?? ""),
            OnlineSearchFactKind.Birth => person.Births.Select(EventText),
            OnlineSearchFactKind.Death => person.Deaths.Select(EventText),
            OnlineSearchFactKind.Marriage => person.Marriages.Select(EventText),
            OnlineSearchFactKind.Father => person.Fathers.Select(p => PersonText.Name(p.Name)),
            OnlineSearchFactKind.Mother => person.Mothers.Select(p => PersonText.Name(p.Name)),
            _ => person.Partners.Select(p => PersonText.Name(p.Name)),
        };
        // The option value is the fact's position within its kind. _chosen stores this position
        // and person.Facts reads it, so the order here must match the person's lists.
        return [.. texts.Select((text, i) => new TreeChoice<int>(i, text))];
    }

    /// <summary>One event as "what · when · where".</summary>
    private string EventText(PersonEventRecord e) =>
        string.Join(" · ", new[] { PersonFacts.EventTitle(e), _dates.Format(e.DateValue, e.DatePhrase), e.Place ?? e.PlaceRecorded }
            .Where(p => !string.IsNullOrWhiteSpace(p)));

    /// <summary>Remembers the choice and refills the rows.</summary>
    partial void OnSelectedSearchChanged(OnlineSearch? value)
    {
        // A null selection is not saved, so the last real choice survives an empty menu.
        if (value != null)
        {
            _settings.LastOnlineSearch = value.Key;
        }
        Rebuild();
    }
}
